/*
 * Reads a theme description JSON into typed fields and lookup tables, then judges whether it is
 * complete enough to load. The constructor walks the "theme description" object with the
 * JSONBuilder helpers. It reads scalar fields, a per-language list of names and descriptions, the
 * asset bundle's file list, and the integer and float values. Malformed entries are skipped and
 * duplicates are logged, which leaves OnIsValid to reject incomplete data. ThemeManager builds one
 * per downloaded description and sends the file paths with its bundle request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Passes "ThemeDescription" and the source URL to JSONBuilder, which supplies the get helpers and
/// logParseError used below.
/// </summary>
public class ThemeStructure : JSONBuilder
{
    //FIELDS
    private float version;
    private string authorName;
    private string authorEmail;
    private string httpFilesRoot;
    private string preview;
    private string icon;
    private int approxSizeInKb;
    private string assetBundle;
    /// <summary>
    /// Maps a language code to a name and description pair; either part may be null when the entry
    /// lacks it.
    /// </summary>
    private Dictionary<string, KeyValuePair<string, string>> infos = new Dictionary<string, KeyValuePair<string, string>>();
    /// <summary>
    /// Maps a file id to its path inside the asset bundle, holding only files that pass the
    /// platform audio filter.
    /// </summary>
    private Dictionary<string, string> files = new Dictionary<string, string>();
    private Dictionary<string, int> intValues = new Dictionary<string, int>();
    private Dictionary<string, float> floatValues = new Dictionary<string, float>();

    /// <summary>
    /// Key strings for lookups elsewhere. The constructor stores whatever keys the JSON holds and
    /// never compares them with these.
    /// </summary>
    public static readonly string BACKGROUND_IMAGES_COUNT = "BACKGROUND_IMAGES_COUNT";
    public static readonly string ARRIVAL_CURVES_COUNT = "ARRIVAL_CURVES_COUNT";
    public static readonly string BACKGROUND_FX_COUNT = "BACKGROUND_FX_COUNT";
    public static readonly string BACKGROUND_MUSIC_COUNT = "BACKGROUND_MUSIC_COUNT";

    public static readonly string TILES_LIGHT_INTENSITY = "TILES_LIGHT_INTENSITY";
    public static readonly string SYMBOLS_LIGHT_INTENSITY = "SYMBOLS_LIGHT_INTENSITY";
    public static readonly string SYMBOLS_LIGHT_BUMP_RX = "SYMBOLS_LIGHT_BUMP_RX";
    public static readonly string SYMBOLS_LIGHT_BUMP_RY = "SYMBOLS_LIGHT_BUMP_RY";
    public static readonly string SYMBOLS_LIGHT_BUMP_DELTA = "SYMBOLS_LIGHT_BUMP_DELTA";

    public static readonly string GAMEEVENT_FX_GAME_IS_LOST = "GAMEEVENT_FX_GAME_IS_LOST";
    public static readonly string GAMEEVENT_FX_GAME_IS_WON = "GAMEEVENT_FX_GAME_IS_WON";
    public static readonly string GAMEEVENT_FX_HIGH_SELECTION = "GAMEEVENT_FX_HIGH_SELECTION";
    public static readonly string GAMEEVENT_FX_TILE_MOUSE_OVER = "GAMEEVENT_FX_TILE_MOUSE_OVER";
    public static readonly string GAMEEVENT_FX_TILES_ASSOCIATION = "GAMEEVENT_FX_TILES_ASSOCIATION";
    public static readonly string GAMEEVENT_FX_TILES_COMBO = "GAMEEVENT_FX_TILES_COMBO";
    public static readonly string GAMEEVENT_FX_WRONG_ACTION = "GAMEEVENT_FX_WRONG_ACTION";

    public static readonly string BACKGROUND_FX_PREFIX = "BACKGROUND_FX_";
    public static readonly string BACKGROUND_MUSIC_PREFIX = "BACKGROUND_MUSIC_";
    public static readonly string BACKGROUND_IMAGE_PREFIX = "BACKGROUND_IMAGE_";
    public static readonly string LAYOUT_IDENTIFIER_PREFIX = "LAYOUT_";
    public static readonly string ARRIVAL_CURVE_IDENTIFIER_PREFIX = "ARRIVAL_CURVE_";
    public static readonly string TILES_DIFFUSE = "TILES_DIFFUSE";
    public static readonly string TILES_BUMP = "TILES_BUMP";
    public static readonly string TILES_BACKGROUND_DIFFUSE = "TILES_BACKGROUND_DIFFUSE";
    public static readonly string TILES_BACKGROUND_BUMP = "TILES_BACKGROUND_BUMP";
    public static readonly string UI_ATLAS = "UI_ATLAS";

    /// <summary>
    /// Expected values of the "preview" and "icon" fields. A different value is only logged,
    /// because OnIsValid just requires them to be non-empty.
    /// </summary>
    public static readonly string PREVIEW_IMAGE_NAME = "preview.jpg";
    public static readonly string ICON_IMAGE_NAME = "icon.png";

    //CONSTRUCTORS
    public ThemeStructure(string p_url, JSONObject p_o)
        : base("ThemeDescription", p_url)
    {
        // If p_o is null or has no "theme description" child, nothing is read: version stays 0 and
        // infos and files stay empty, so OnIsValid returns false.
        JSONObject l_child;

        if ((p_o != null) && (getChild(p_o, "theme description", out l_child)))
        {
            // The helpers' return values are ignored for scalar fields; OnIsValid checks the
            // required ones afterwards.
            getChildFloat(l_child, "version", out this.version);

            //INFOS
            JSONObject l_infos;
            if (getChild(l_child, "infos", out l_infos))
            {   
                ArrayList l_infosArray;
                // The list sits under a second "infos" key inside the "infos" object. By contrast,
                // the files, intvalues and floatvalues children are read as arrays directly.
                if ((getArray(l_infos, "infos", out l_infosArray)) && (l_infosArray != null))
                {
                    for (int l_i = 0, l_size = l_infosArray.Count; l_i < l_size; ++l_i)
                    {
                        JSONObject l_jo = l_infosArray[l_i] as JSONObject;
                        string l_lang;
                        getChildString(l_jo, "lang", out l_lang);

                        string l_name;
                        getChildString(l_jo, "name", out l_name);

                        string l_desc;
                        getChildString(l_jo, "desc", out l_desc);
                        // Entries without a language are dropped. As in the other lists, the first
                        // entry of a language wins.
                        if ((l_lang != null) && !infos.ContainsKey(l_lang))
                        {
                            infos.Add(l_lang, new KeyValuePair<string, string>(l_name, l_desc));    
                        }
                    }
                }
            }

            getChildString(l_child, "author_name", out this.authorName);
            getChildString(l_child, "author_mail", out this.authorEmail);
            getChildString(l_child, "http_files_root", out this.httpFilesRoot);
            getChildString(l_child, "preview", out this.preview);
            // A wrong name such as "thumb.png" logs a parse error but is still stored and still
            // passes OnIsValid.
            if (this.preview != PREVIEW_IMAGE_NAME)
            {
                logParseError("preview should be: " + PREVIEW_IMAGE_NAME);
            }
            getChildInt(l_child, "approx_size_in_kb", out this.approxSizeInKb);
            getChildString(l_child, "icon", out this.icon);
            if (this.icon != ICON_IMAGE_NAME)
            {
                logParseError("icon should be: " + ICON_IMAGE_NAME);
            }
            // OnIsValid does not check this field; ThemeManager passes it unchanged as the bundle
            // to download.
            getChildString(l_child, "asset_bundle", out this.assetBundle);
            
            //FILES in AssetBundle
            JSONObject l_filesJo;
            if (getChild(l_child, "files", out l_filesJo))
            {
                ArrayList l_filesArray;
                if ((l_filesJo.getArray(out l_filesArray)) && (l_filesArray != null))
                {
                    for (int l_i = 0, l_size = l_filesArray.Count; l_i < l_size; ++l_i)
                    {
                        JSONObject l_io = l_filesArray[l_i] as JSONObject;
                        string l_path;
                        if (getChildString(l_io, "path", out l_path))
                        {
                            // Non-audio files are always kept, and audio files only when the
                            // platform accepts them. Entries without a path or an id are skipped.
                            // A repeated id logs an error and keeps the first path.
                            bool l_audioFile = GlobalUtils.isAudioFile(l_path);

                            if (!l_audioFile || GlobalUtils.isAudioFileCompatibleWithPlateform(l_path))
                            {
                                string l_id;
                                getChildString(l_io, "id", out l_id);                                
                                if (l_id != null)
                                {
                                    if (files.ContainsKey(l_id))
                                    {
                                        logParseError("Duplicated file ID: " + l_id);
                                    }
                                    else
                                    {
                                        files.Add(l_id, l_path);
                                    }
                                }
                            }
                        }                                 
                    }
                }
            }

            //INTVALUES
            JSONObject l_intvaluesJo;
            if (getChild(l_child, "intvalues", out l_intvaluesJo))
            {
                ArrayList l_intvaluesArray;
                if ((l_intvaluesJo.getArray(out l_intvaluesArray)) && (l_intvaluesArray != null))
                {
                    for (int l_i = 0, l_size = l_intvaluesArray.Count; l_i < l_size; ++l_i)
                    {
                        JSONObject l_io = l_intvaluesArray[l_i] as JSONObject;
                        string l_key;
                        int l_value;
                        // An entry needs both a string "k" and an integer "v", or it is skipped
                        // without a log. A repeated key keeps its first value and logs an error.
                        if (getChildString(l_io, "k", out l_key) && getChildInt(l_io, "v", out l_value))
                        {
                            if (intValues.ContainsKey(l_key))
                            {
                                logParseError("Duplicated file ID: " + l_key);
                            }
                            else
                            {
                                intValues.Add(l_key, l_value);
                            }
                        }
                    }
                }
            }

            //FLOATVALUES
            JSONObject l_floatvaluesJo;
            if (getChild(l_child, "floatvalues", out l_floatvaluesJo))
            {
                ArrayList l_floatvaluesArray;
                if ((l_floatvaluesJo.getArray(out l_floatvaluesArray)) && (l_floatvaluesArray != null))
                {
                    for (int l_i = 0, l_size = l_floatvaluesArray.Count; l_i < l_size; ++l_i)
                    {
                        JSONObject l_io = l_floatvaluesArray[l_i] as JSONObject;
                        string l_key;
                        float l_value;
                        // Same rules as the integer values, but with a float "v".
                        if (getChildString(l_io, "k", out l_key) && getChildFloat(l_io, "v", out l_value))
                        {
                            if (floatValues.ContainsKey(l_key))
                            {
                                logParseError("Duplicated file ID: " + l_key);
                            }
                            else
                            {
                                floatValues.Add(l_key, l_value);
                            }
                        }
                    }
                }
            }
        }
    }

    //FUNCTIONS
    protected override bool OnIsValid()
    {
        // Every check runs and can only clear the flag, so one failure is enough to return false.
        // The asset bundle name and the int and float tables are not required.
        bool l_b = true;

        if (this.version <= 0.0f)
        {
            l_b = false;
        }

        if (infos.Count <= 0)
        {
            l_b = false;
        }

        if ((authorName == null) || (authorName.Length < 1))
        {
            l_b = false;	
        }

        // Only the presence of "@" is tested, so "a@b" passes and "name" fails.
        if ((authorEmail == null) || (!authorEmail.Contains("@")))
        {
            l_b = false;	
        }
        
        if ((httpFilesRoot == null) || (httpFilesRoot.Length < 1))
        {
            l_b = false;	
        }
        
        if ((preview == null) || (preview.Length < 1))
        {
            l_b = false;	
        }
        
        if ((icon == null) || (icon.Length < 1))
        {
            l_b = false;	
        }

        if (approxSizeInKb <= 0)
        {
            l_b = false;
        }

        // The filtering in the constructor counts here. A theme whose listed files are all audio
        // the platform rejects ends with an empty table and fails.
        if (files.Count == 0)
        {
            l_b = false;
        }

        return l_b;
    }

    public int GetApproxSizeInKb()
    {
        return approxSizeInKb;
    }

    public string GetAssetBundle()
    {
        return assetBundle;
    }

    public string GetAuthorEmail()
    {
        return authorEmail;
    }

    public string GetAuthorName()
    {
        return authorName;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy; ThemeManager copies its values into a new list
    /// before requesting the bundle.
    /// </summary>
    public Dictionary<string, string> GetFilesDictionary()
    {
        return files;
    }

    /// <summary>
    /// Also a live dictionary, so changes made by callers show up in this structure.
    /// </summary>
    public Dictionary<string, int> GetIntValuesDictionary()
    {
        return intValues;
    }

    public Dictionary<string, float> GetFloatValuesDictionary()
    {
        return floatValues;
    }

    public string GetHttpFilesRoot()
    {
        return httpFilesRoot;
    }

    public string GetIcon()
    {
        return icon;
    }

    /// <summary>
    /// Keyed by language code exactly as written in the JSON, without any case folding.
    /// </summary>
    public Dictionary<string, KeyValuePair<string, string>> GetInfos()
    {
        return infos;
    }

    public string GetPreview()
    {
        return preview;
    }

    public float GetVersion()
    {
        return version;
    }
    
}
