// Stand-in for the NGUI UI kit's Localization: reads the `key = value` lines of the language file
// Resources/English; an unknown key gives the key back.
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	private static readonly Localization shared = new Localization();
	private readonly Dictionary<string, string> values = new Dictionary<string, string>();
	private string loadedFrom;

	public static Localization instance
	{
		get { return shared; }
	}

	public string Get(string p_key)
	{
		if (loadedFrom != Application.dataPath)
		{
			loadedFrom = Application.dataPath;
			values.Clear();
			TextAsset l_file = Resources.Load("English", typeof(TextAsset)) as TextAsset;
			if (l_file != null)
			{
				foreach (string l_line in l_file.text.Split('\n'))
				{
					int l_equal = l_line.IndexOf('=');
					if (l_equal > 0)
					{
						values[l_line.Substring(0, l_equal).Trim()] = l_line.Substring(l_equal + 1).Trim();
					}
				}
			}
		}
		string l_value;
		return values.TryGetValue(p_key, out l_value) ? l_value : p_key;
	}
}
