using UnityEngine;
using System.IO;

/// <summary>
/// A file to load for a theme, and once loaded, its WWW.
/// </summary>
public class WWWIP
{
	public enum Type
	{
		TypeThemeDescriptionFile,
		TypeAssetBundle
	}

	public Type type;
	public string name;
	public string identifier;
	public WWW www;

	public WWWIP(Type p_type, string p_name, string p_identifier)
	{
		type = p_type;
		name = p_name;
		identifier = p_identifier;
	}

	/// <summary>
	/// The file:// address of the file, taken from the persistent data path when it is there,
	/// else from the application data path. A bundle lies in its theme's folder.
	/// </summary>
	public string AjustedResourcePath
	{
		get
		{
			string l_offset = (type == Type.TypeAssetBundle)
				? GlobalUtils.FOLDER_OFFSET_PATH_FOR_THEMES + "/" + identifier + "/" + name
				: GlobalUtils.FOLDER_OFFSET_PATH_FOR_DESCRIPTIONS + "/" + name;
			string l_path = GlobalUtils.APPLICATION_PERSISTENT_DATA_PATH + l_offset;
			if (!File.Exists(l_path))
			{
				l_path = GlobalUtils.APPLICATION_DATA_PATH + l_offset;
			}
			return "file://" + Path.GetFullPath(l_path);
		}
	}
}
