// Stand-in for the engine's PlayerPrefs: the keys are kept in a file under persistentDataPath,
// read again whenever that path changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private static string loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, string> Values()
		{
			// Unlike Unity, whose prefs do not depend on persistentDataPath, a change of that path
			// here drops every unsaved value and reads the file under the new path.
			if (loadedFrom != FilePath)
			{
				loadedFrom = FilePath;
				values.Clear();
				if (File.Exists(loadedFrom))
				{
					foreach (string l_line in File.ReadAllLines(loadedFrom))
					{
						int l_tab = l_line.IndexOf('\t');
						if (l_tab > 0)
						{
							values[l_line.Substring(0, l_tab)] = l_line.Substring(l_tab + 1);
						}
					}
				}
			}
			return values;
		}

		public static bool HasKey(string p_key)
		{
			return Values().ContainsKey(p_key);
		}

		public static string GetString(string p_key, string p_default)
		{
			string l_value;
			return Values().TryGetValue(p_key, out l_value) ? l_value : p_default;
		}

		public static int GetInt(string p_key, int p_default)
		{
			int l_value;
			return int.TryParse(GetString(p_key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out l_value) ? l_value : p_default;
		}

		public static float GetFloat(string p_key, float p_default)
		{
			float l_value;
			return float.TryParse(GetString(p_key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out l_value) ? l_value : p_default;
		}

		public static void SetString(string p_key, string p_value)
		{
			Values()[p_key] = p_value;
		}

		public static void SetInt(string p_key, int p_value)
		{
			SetString(p_key, p_value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string p_key, float p_value)
		{
			SetString(p_key, p_value.ToString(CultureInfo.InvariantCulture));
		}

		public static void Save()
		{
			List<string> l_lines = new List<string>();
			foreach (KeyValuePair<string, string> l_kv in Values())
			{
				l_lines.Add(l_kv.Key + "\t" + l_kv.Value);
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, l_lines);
		}
	}
}
