using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The loaded theme: its description's values and the assets of its bundle, found by file id.
/// </summary>
public class ThemeStructureCache
{
	public string themeIdentifier { get; private set; }
	private ThemeStructure structure;
	private AssetBundle assetBundle;
	private Dictionary<string, Object> loadedObjects = new Dictionary<string, Object>();
	private List<Pair<string, string>> layouts;

	public ThemeStructureCache(ThemeStructure p_structure, string p_themeIdentifier)
	{
		structure = p_structure;
		themeIdentifier = p_themeIdentifier;
	}

	public void SetAssetBundle(AssetBundle p_assetBundle)
	{
		assetBundle = p_assetBundle;
	}

	/// <summary>
	/// Null for an id that the description does not list or that the bundle does not hold; an
	/// asset is loaded once.
	/// </summary>
	public Object GetObject(string p_identifier)
	{
		Object l_o = null;
		string l_path;
		if (!loadedObjects.TryGetValue(p_identifier, out l_o) && (assetBundle != null)
			&& structure.GetFilesDictionary().TryGetValue(p_identifier, out l_path))
		{
			l_o = assetBundle.Load(l_path);
			loadedObjects[p_identifier] = l_o;
		}
		return l_o;
	}

	public Texture GetTexture(string p_identifier)
	{
		return GetObject(p_identifier) as Texture;
	}

	public AudioClip GetMusic(string p_identifier)
	{
		return GetObject(p_identifier) as AudioClip;
	}

	public AudioClip GetFx(string p_identifier)
	{
		return GetObject(p_identifier) as AudioClip;
	}

	public bool GetIntValue(string p_identifier, out int p_value)
	{
		return structure.GetIntValuesDictionary().TryGetValue(p_identifier, out p_value);
	}

	public bool GetFloatValue(string p_identifier, out float p_value)
	{
		return structure.GetFloatValuesDictionary().TryGetValue(p_identifier, out p_value);
	}

	/// <summary>
	/// The theme's layouts in the description's order: the layout's name, then its file's text.
	/// </summary>
	public List<Pair<string, string>> GetLayouts()
	{
		if (layouts == null)
		{
			layouts = new List<Pair<string, string>>();
			foreach (KeyValuePair<string, string> l_kv in structure.GetFilesDictionary())
			{
				if (l_kv.Key.StartsWith(ThemeStructure.LAYOUT_IDENTIFIER_PREFIX))
				{
					TextAsset l_file = GetObject(l_kv.Key) as TextAsset;
					layouts.Add(new Pair<string, string>(FilesUtils.ExtractLayoutNameFromPath(l_kv.Value), (l_file != null) ? l_file.text : null));
				}
			}
		}
		return layouts;
	}

	public void FreeMemory()
	{
		if (assetBundle != null)
		{
			assetBundle.Unload(true);
			assetBundle = null;
		}
		loadedObjects.Clear();
		layouts = null;
	}
}
