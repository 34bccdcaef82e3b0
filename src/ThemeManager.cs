/*
 * Finds the installed themes, picks one to load, and then supplies its textures, objects, audio,
 * layouts and tuned values to the rest of the game. loadAvailableThemes starts a chain of
 * asynchronous steps through MessageDispatcher: a folder listing, then a description-file listing,
 * then synchronizeThemeLists, which keeps only the names found in both lists. Until the first load
 * is marked done, synchronizeThemeLists also calls LoadTheme. Loading downloads the description
 * JSON, validates it as a ThemeStructure, then downloads the asset bundle into a pending cache
 * that replaces the active one only on success. Each outcome is announced with MessageThemeLoaded,
 * and the getters read the active cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;

public sealed class ThemeManager : MonoBehaviour
{ 
    /// <summary>
    /// Size of one symbol cell in texture coordinates; ComputeUVForTile passes these through
    /// unchanged as the z and w of its result.
    /// </summary>
    public const float UV_SYMBOLS_U_INC = 	0.107421875f;
    public const float UV_SYMBOLS_V_INC = 	0.14648438f;
    /// <summary>
    /// Base U and V for each symbol row, indexed by p_type, so the valid types are 0 to 7. Types 5
    /// and 7 start partway along a row and share their V with types 4 and 6.
    /// </summary>
    public static readonly float[] UV_SYMBOLS_U = { 0f, 0f, 0f, 0f, 0f, 0.5371094f, 0f, 0.5371094f };
    public static readonly float[] UV_SYMBOLS_V = { 0f, 0.8535156f, 0.70703125f, 0.5605469f, 0.4140625f, 0.4140625f, 0.26757812f, 0.26757812f };

    /// <summary>
    /// Value 1 sits at the row's base U, and each higher value moves one cell right. For type 5 and
    /// value 3, u = 0.5371094 + 0.107421875 × 2 = 0.7519531 and v = 0.4140625. A p_type outside 0
    /// to 7 throws IndexOutOfRangeException; p_value is not range-checked.
    /// </summary>
    public static Vector4 ComputeUVForTile (int p_type, int p_value)
    {
		float l_u = UV_SYMBOLS_U[p_type] + (UV_SYMBOLS_U_INC * (p_value - 1));
		float l_v = UV_SYMBOLS_V [p_type];
		return new Vector4 (l_u, l_v, UV_SYMBOLS_U_INC,  UV_SYMBOLS_V_INC);
	}

    public Texture dummyTexture { get; private set; }
    public Texture whiteTexture { get; private set; }
    public Texture errorLoadingTexture { get; private set; }
    public Texture playerDefaultAvatarTexture { get; private set; }
    public bool isThemeLoaded { get; private set; }
    private ThemeStructureCache themeCache;
    private ThemeStructureCache loadingThemeCache;
    private Dictionary<string, string> existingThemeFolders = new Dictionary<string, string>();
    private Dictionary<string, string> existingThemeDescriptionFiles = new Dictionary<string, string>();
    private List<string> availableThemes = new List<string>();
    private bool _isFirstLoadingDone = false;

    /// <summary>
    /// Needs a theme to be active, because themeCache is dereferenced without a null check, as it
    /// is in GetThemeIdentifier.
    /// </summary>
    public string GetThemeName()
    {
        return themeCache.themeIdentifier;
    }

    public void loadDefaultTextures()
    {
        dummyTexture = (Texture)Resources.Load("common/textures/dummy", typeof(Texture));
        whiteTexture = (Texture)Resources.Load("common/textures/white", typeof(Texture));
        errorLoadingTexture = (Texture)Resources.Load("common/textures/errorloading", typeof(Texture));
        playerDefaultAvatarTexture = (Texture)Resources.Load("common/textures/playerdefaultavatar", typeof(Texture));
    }

    /// <summary>
    /// The listing arrives later in OnListOfExistingThemeFolderFound, so the theme lists are not
    /// yet refreshed when this method returns.
    /// </summary>
    public void loadAvailableThemes()
    {
        Debug.Log("Reload list of available themes");
        MessageDispatcher.Instance.postMessage(MessageAsyncAction.Create(new AsyncTaskDirectoryListing(AsyncTaskDirectoryListing.TypeOfSearch.LIST_OF_DOWNLOADED_THEMES, new System.Action<List<string>>(OnListOfExistingThemeFolderFound))));
    }

    private void OnListOfExistingThemeFolderFound(List<string> p_themeList)
    {
        // The coroutine is started by its method name as a string, so that string must match the
        // method name exactly.
        StartCoroutine("DoOnListOfExistingThemeFolderFound", p_themeList);
    }

    private void DoOnListOfExistingThemeFolderFound(List<string> p_themeList)
    {
        // The dictionary is rebuilt on each refresh. Keys are lower-cased folder names and values
        // are the full listed paths; when two folders differ only in case, the first one listed
        // keeps the entry.
        existingThemeFolders.Clear();
        if (p_themeList.Count > 0)
        {
            foreach (string l_s in p_themeList)
            {
                string l_themeName = Path.GetFileName(l_s);
                Debug.Log("OnListOfExistingThemeFolderFound:" + l_themeName);
                if (l_themeName != null)
                {
                    l_themeName = l_themeName.ToLower();
                    if (!existingThemeFolders.ContainsKey(l_themeName))
                    {
						existingThemeFolders.Add(l_themeName, l_s);
                    }
                }
            }
        }
        
        // "asian" is always registered, with an empty path when it has no folder, so it can pass
        // the folder half of IsThemeListedInListOfExisting.
        if(!existingThemeFolders.ContainsKey("asian"))
        {
            existingThemeFolders.Add("asian", string.Empty);
        }

		if (existingThemeFolders.Count > 0) 
		{
			// The description listing starts only after the folders are known, so
			// synchronizeThemeLists compares two lists from the same refresh.
			MessageDispatcher.Instance.postMessage (MessageAsyncAction.Create (new AsyncTaskDirectoryListing (AsyncTaskDirectoryListing.TypeOfSearch.LIST_OF_THEME_DESCRIPTION_FILES, new System.Action<List<string>> (OnListOfExistingThemeDescriptionFilesFound))));
		} else {
			Debug.LogError ("There are no fully loaded out game theme folders. Can't start the game!!!");
			Application.Quit ();
		}
    }

    private void OnListOfExistingThemeDescriptionFilesFound(List<string> p_themeList)
    {
        StartCoroutine("DoOnListOfExistingThemeDescriptionFilesFound", p_themeList);
    }

    private IEnumerator DoOnListOfExistingThemeDescriptionFilesFound(List<string> p_themeList)
    {
        yield return 0;
        existingThemeDescriptionFiles.Clear();
        if (p_themeList.Count > 0)
        {
            foreach (string l_s in p_themeList)
            {
                string l_fileName = Path.GetFileName(l_s);
                Debug.Log("OnListOfExistingThemeDescriptionFilesFound:" + l_fileName);
                // Group 1 of the pattern is the theme name. A file name that does not match is
                // logged and ignored.
                Match l_m = GlobalUtils.REGEX_THEME_DESCRIPTION_FILES.Match(l_fileName);
                if (l_m.Success)
                {
                    string l_themeName = l_m.Groups[1].Value;
                    l_themeName = l_themeName.ToLower();
                    // As with the folders, the first file listed for a theme name wins.
                    if (!existingThemeDescriptionFiles.ContainsKey(l_themeName))
                    {
                        existingThemeDescriptionFiles.Add(l_themeName, l_s);
                    }
                }
                else
                {
                    Debug.LogError("OnListOfExistingThemeDescriptionFilesFound, the Regex should correspond for file: " + l_fileName);
                }
            }
            synchronizeThemeLists();
        }
        else
        {
            // With no description files listed, six built-in names are registered with bare file
            // names. LoadThemeStructureFile uses only the file-name part anyway.
            existingThemeDescriptionFiles.Add("asian", "theme_asian_description.json");
            existingThemeDescriptionFiles.Add("halloween", "theme_halloween_description.json");
            existingThemeDescriptionFiles.Add("easter", "theme_easter_description.json");
            existingThemeDescriptionFiles.Add("future", "theme_future_description.json");
            existingThemeDescriptionFiles.Add("wonderland", "theme_wonderland_description.json");
            existingThemeDescriptionFiles.Add("christmas", "theme_christmas_description.json");
            synchronizeThemeLists();
       
        }

       
    }

    public void SetIsFirstLoadingDone()
    {
        _isFirstLoadingDone = true;
    }

    public bool IsFirstLoadingDone()
    {
        return _isFirstLoadingDone;
    }

    /// <summary>
    /// availableThemes becomes the folder names that also have a description, in the folder
    /// dictionary's enumeration order. Until SetIsFirstLoadingDone is called, this method also
    /// loads the saved preference if it is listed. Otherwise it loads availableThemes[0] and saves
    /// it as the new preference. For example, with a preference of "Easter", only asian and future
    /// folders, and all six descriptions, whichever of the two enumerates first is loaded. If
    /// nothing is available, the preference is tried as is, and the load reports failure when no
    /// description is known for it.
    /// </summary>
    private void synchronizeThemeLists()
    {
        availableThemes.Clear();
        foreach (KeyValuePair<string, string> l_kv in existingThemeFolders)
        {
            if (existingThemeDescriptionFiles.ContainsKey(l_kv.Key))
            {
                availableThemes.Add(l_kv.Key);
            }
        }

        MessageDispatcher.Instance.postMessage(MessageListOfAvailableThemesUpdated.Create());

        if(!_isFirstLoadingDone)
        {
			string l_themeToLoad = UserPreferences.GetCurrentTheme().ToLower();
			if(!IsThemeListedInListOfExisting(l_themeToLoad)&&availableThemes.Count>0)
            {
                l_themeToLoad = availableThemes[0];
                if (IsThemeListedInListOfExisting(l_themeToLoad))
                {
                    UserPreferences.SetCurrentTheme(l_themeToLoad);
                }
                else
                {
			        Debug.LogError("There are no theme to load, this is a grave error that make the game unable to start.");
                }
            }
            
            
			LoadTheme (l_themeToLoad);
        }
    }

    /// <summary>
    /// Keys are lower case, so callers must lower-case the name first. The null checks make this
    /// return false, rather than throw, after FreeMemory has nulled both dictionaries.
    /// </summary>
    public bool IsThemeListedInListOfExisting(string p_themeNameLowerCase)
    {
        return ((existingThemeFolders != null) &&
                (existingThemeFolders.ContainsKey(p_themeNameLowerCase)) &&
                (existingThemeDescriptionFiles != null) &&
                (existingThemeDescriptionFiles.ContainsKey(p_themeNameLowerCase)));

    }

    /// <summary>
    /// Returns the path passed to FilesUtils.DeleteFolder, or null when the theme is not listed.
    /// The dictionaries are left unchanged, so the theme stays listed until the next
    /// loadAvailableThemes refresh.
    /// </summary>
    public string DeleteThemeFromDisk(string p_themeNameLowerCase)
    {
        string l_path = null;
        if (IsThemeListedInListOfExisting(p_themeNameLowerCase))
        {
            l_path = existingThemeFolders[p_themeNameLowerCase];
            FilesUtils.DeleteFolder(l_path);
        }
        return l_path;
    }

    /// <summary>
    /// Only the description dictionary is consulted, not the folders. The download is requested by
    /// file name, with the theme name as identifier; the Done handler later reuses that identifier.
    /// An unknown name calls p_onFailure at once with null, which the failure handler allows for.
    /// </summary>
    public void LoadThemeStructureFile(string p_themeNameLowerCase, Action<WWWIP> p_onSuccess, Action<WWWIP> p_onFailure)
    {
        string l_themePath = null;
        if (existingThemeDescriptionFiles.TryGetValue(p_themeNameLowerCase, out l_themePath))
        {
            string l_name = Path.GetFileName(l_themePath);
            MessageDispatcher.Instance.postMessage(MessageDownloadFile.Create(new WWWIP(WWWIP.Type.TypeThemeDescriptionFile, l_name, p_themeNameLowerCase), p_onSuccess, p_onFailure));
        }
        else
        {
            if (p_onFailure != null)
            {
                p_onFailure(null);
            }
        }
    }

    /// <summary>
    /// Validity is not checked here; OnLoadThemeStructureFileDone calls IsValid on the result.
    /// </summary>
    public ThemeStructure BuildThemeStructureFromFile(WWWIP p_www)
    {
        JSONObject l_json = new JSONObject();
        l_json.BuildFromString(p_www.www.text);
        return new ThemeStructure(p_www.www.url, l_json);
    }

    public void LoadTheme(string p_themeNameLowerCase)
    {
        LoadThemeStructureFile(p_themeNameLowerCase, OnLoadThemeStructureFileDone, OnLoadThemeStructureFileFailed);
    }

    private void OnLoadThemeStructureFileFailed(WWWIP p_www)
    {
		Debug.LogError("Failed to download important file: " + ((p_www != null) ? p_www.AjustedResourcePath : string.Empty));
        MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(false));
    }

	private void OnAssetBundleLoadingFailed(WWWIP p_www)
	{
        Debug.LogError("Failed to download important file: " + ((p_www != null) ? p_www.AjustedResourcePath : string.Empty));
        MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(false));
    }

    /// <summary>
    /// This is the only place the pending cache becomes active. The previous theme keeps serving
    /// the getters during the download, and a failed load leaves it in place.
    /// </summary>
    private void OnAssetBundleLoaded(WWWIP p_www)
    {
        loadingThemeCache.SetAssetBundle(p_www.www.assetBundle);
        themeCache = loadingThemeCache;
        isThemeLoaded = true;
        MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(true));
    }

    /// <summary>
    /// Afterwards the null-guarded getters return null, false or -1. GetThemeName,
    /// GetThemeIdentifier and the layout name getters need a new load before they are called again.
    /// </summary>
    public void FreeMemory()
    {
        if (themeCache != null)
        {
            themeCache.FreeMemory();
            themeCache = null;
        }

        dummyTexture = null;
        whiteTexture = null;
        errorLoadingTexture = null;

        if (existingThemeFolders != null)
        {
            existingThemeFolders.Clear();
            existingThemeFolders = null;
        }

        if (existingThemeDescriptionFiles != null)
        {
            existingThemeDescriptionFiles.Clear();
            existingThemeDescriptionFiles = null;
        }

        if (availableThemes != null)
        {
            availableThemes.Clear();
            availableThemes = null;
        }
    }

	/// <summary>
	/// An invalid structure takes the same failure path as a failed download. The asset bundle
	/// request receives a new list copied from the file paths, not the structure's own dictionary.
	/// </summary>
	private void OnLoadThemeStructureFileDone(WWWIP p_www)
	{
		GC.Collect ();
		ThemeStructure l_t = BuildThemeStructureFromFile (p_www);
		if (!l_t.IsValid ())
		{
			OnLoadThemeStructureFileFailed (p_www);
			return;
		}
		loadingThemeCache = new ThemeStructureCache (l_t, p_www.identifier);
		MessageDispatcher.Instance.postMessage (MessageDownloadAssetBundle.Create (new WWWIP (WWWIP.Type.TypeAssetBundle, l_t.GetAssetBundle (), p_www.identifier),
			OnAssetBundleLoaded, OnAssetBundleLoadingFailed, new List<string> (l_t.GetFilesDictionary ().Values)));
	}

    /// <summary>
    /// The instance is kept in a weak reference, so Instance returns null once this object has been
    /// collected. Instance throws if no ThemeManager has been constructed yet, because instance is
    /// still null then.
    /// </summary>
    private ThemeManager()
    {
        instance = new WeakReference(this);		
    }    

    public Texture GetThemeTexture(string p_identifier)
    {
        Texture l_t = null;
        if(themeCache!=null)
        {
            l_t = themeCache.GetTexture(p_identifier);
        }
        return l_t;
    }

    public UnityEngine.Object GetThemeObject(string p_identifier)
    {
        UnityEngine.Object l_o = null;
        if (themeCache != null)
        {
            l_o = themeCache.GetObject(p_identifier);
        }
        return l_o;
    }

    /// <summary>
    /// A linear search by name that returns the zero-based position, or -1 when no theme is active
    /// or the name is absent.
    /// </summary>
    public int GetThemeLayoutIndex (string p_layoutName)
    {
        int l_index = -1;
        if(this.themeCache != null)		//On essaye d'avoir le layout du theme en cours S'il y en a un de chargé (c'est peut etre le premier lancement)
        {
			List<Pair<string, string>> l_layoutList = this.themeCache.GetLayouts ();
			int l_size = l_layoutList.Count;
			for(int l_i = 0; l_i < l_size; ++l_i)
			{
				if (l_layoutList [l_i].First == p_layoutName)
				{
					l_index = l_i;
					break;
				}
			}
        }

        return l_index;
    }

	/// <summary>
	/// Takes an index such as one from GetThemeLayoutIndex. It throws without an active theme or
	/// with an index out of range.
	/// </summary>
	public string GetThemeLayoutName (int p_index_0)
	{
		return this.themeCache.GetLayouts () [p_index_0].First;
	}

    public string GetThemeLayoutDescription(int p_index_0)
    {
        return themeCache.GetLayouts()[p_index_0].Second;
    }

    public AudioClip GetThemeMusic(string p_identifier)
    {
        AudioClip l_ac = null;
        if (themeCache != null)
        {
            l_ac = themeCache.GetMusic(p_identifier);
        }
        return l_ac;
    }

    public AudioClip GetThemeFx(string p_identifier)
    {
        AudioClip l_ac = null;
        if (themeCache != null)
        {
            l_ac = themeCache.GetFx(p_identifier);
        }
        return l_ac;
    }

    public string GetThemeIdentifier()
    {
        return themeCache.themeIdentifier;
    }
    
    /// <summary>
    /// p_value is zeroed first, so a caller with no active theme gets 0 and false.
    /// </summary>
    public bool GetIntValue(string p_identifier, out int p_value)
    {
        bool l_b = false;
        p_value = 0;

        if (themeCache != null)
        {
            l_b = themeCache.GetIntValue(p_identifier, out p_value);
        }
        return l_b;
    }

    public bool GetFloatValue(string p_identifier, out float p_value)
    {
        bool l_b = false;
        p_value = 0.0f;

        if (themeCache != null)
        {
            l_b = themeCache.GetFloatValue(p_identifier, out p_value);
        }
        return l_b;
    }

    /* -----------------------------  SINGLETON REFERENCING CODE ----------------------------- */
    private static WeakReference instance;
    public static ThemeManager Instance
    {
        get 
		{
			return instance.Target as ThemeManager;
		}
    }
    /* ----------------------------- */
}
