using UnityEngine;
using System.Collections;
using System.Text.Json;

/// <summary>
/// A JSON value: an object, an array or a plain value. JSONBuilder reads its children.
/// </summary>
public class JSONObject
{
	internal JsonElement element;

	public JSONObject()
	{
	}

	internal JSONObject(JsonElement p_element)
	{
		element = p_element;
	}

	/// <summary>
	/// False, with the error logged, when the text is not JSON.
	/// </summary>
	public bool BuildFromString(string p_text)
	{
		try
		{
			using (JsonDocument l_document = JsonDocument.Parse(p_text))
			{
				element = l_document.RootElement.Clone();
			}
			return true;
		}
		catch (JsonException e)
		{
			Debug.LogWarning("JSONObject: " + e.Message);
			return false;
		}
	}

	/// <summary>
	/// The elements of an array, each a JSONObject; false when this value is no array.
	/// </summary>
	public bool getArray(out ArrayList p_array)
	{
		p_array = null;
		if (element.ValueKind != JsonValueKind.Array)
		{
			return false;
		}
		p_array = new ArrayList();
		foreach (JsonElement l_item in element.EnumerateArray())
		{
			p_array.Add(new JSONObject(l_item));
		}
		return true;
	}
}
