/*
 * Subclasses read their document through the protected getters, each taking a parent JSONObject
 * and a key and returning whether a usable value was found; otherwise the out value stays null or
 * 0. A null parent, a non-object parent, a missing key or a value of another kind all give false,
 * so calls can be chained with && before logParseError reports the failure.
 */
using UnityEngine;
using System.Collections;
using System.Text.Json;

/// <summary>
/// Base of the classes built from a JSON document: reads typed children, logs what does not
/// parse, and lets the subclass say whether the result can be used.
/// </summary>
public abstract class JSONBuilder
{
	protected string name;
	protected string url;

	public JSONBuilder(string p_name, string p_url)
	{
		name = p_name;
		url = p_url;
	}

	public bool IsValid()
	{
		return OnIsValid();
	}

	protected abstract bool OnIsValid();

	/// <summary>
	/// A JSON null or a quoted number counts as another kind.
	/// </summary>
	private bool getValue(JSONObject p_o, string p_key, JsonValueKind p_kind, out JsonElement p_value)
	{
		p_value = default(JsonElement);
		return (p_o != null) && (p_o.element.ValueKind == JsonValueKind.Object)
			&& p_o.element.TryGetProperty(p_key, out p_value) && (p_value.ValueKind == p_kind);
	}

	/// <summary>
	/// Accepts a value of any kind, JSON null included.
	/// </summary>
	protected bool getChild(JSONObject p_o, string p_key, out JSONObject p_child)
	{
		JsonElement l_value;
		p_child = null;
		if ((p_o != null) && (p_o.element.ValueKind == JsonValueKind.Object) && p_o.element.TryGetProperty(p_key, out l_value))
		{
			p_child = new JSONObject(l_value);
		}
		return p_child != null;
	}

	protected bool getChildString(JSONObject p_o, string p_key, out string p_value)
	{
		JsonElement l_value;
		p_value = getValue(p_o, p_key, JsonValueKind.String, out l_value) ? l_value.GetString() : null;
		return p_value != null;
	}

	protected bool getChildInt(JSONObject p_o, string p_key, out int p_value)
	{
		JsonElement l_value;
		p_value = 0;
		// 3.5 is a Number but fails TryGetInt32, so it gives false with 0.
		return getValue(p_o, p_key, JsonValueKind.Number, out l_value) && l_value.TryGetInt32(out p_value);
	}

	protected bool getChildFloat(JSONObject p_o, string p_key, out float p_value)
	{
		JsonElement l_value;
		p_value = 0.0f;
		return getValue(p_o, p_key, JsonValueKind.Number, out l_value) && l_value.TryGetSingle(out p_value);
	}

	protected bool getArray(JSONObject p_o, string p_key, out ArrayList p_array)
	{
		JSONObject l_child;
		p_array = null;
		// A key holding a non-array value gives false with p_array null.
		return getChild(p_o, p_key, out l_child) && l_child.getArray(out p_array);
	}

	protected void logParseError(string p_text)
	{
		Debug.LogWarning(name + " (" + url + "): " + p_text);
	}
}
