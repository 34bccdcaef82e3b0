/*
 * Reads and writes the player's settings and ids in Unity's PlayerPrefs, each under one fixed key.
 * Each value read passes a default that comes back when its key was never written. Every setter
 * that writes PlayerPrefs calls PlayerPrefs.Save right after, so the value goes to disk at once.
 * The first-launch flag is the one value kept only in a static field.
 */
using UnityEngine;
using System;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class UserPreferences
{
	public const string VERSION = "1.0";
	public const string THEME_DEFAULT = "asian";

	/// <summary>
	/// Renaming any of these key strings makes values stored earlier unreadable, because they stay
	/// under the old keys in PlayerPrefs.
	/// </summary>
	private const string KEY_VERSION = "version";
	private const string KEY_CURRENT_THEME = "currentTheme";
	private const string KEY_UNIQUE_IDENTIFIER = "uniqueIdentifier";
	private const string KEY_CURRENT_PLAYER_ID = "currentPlayerID";
	private const string KEY_REGISTERED = "registered";
	private const string KEY_NEED_TO_SEND_REGISTRATION = "needToSendRegistration";
	private const string KEY_FX_VOLUME = "fxVolume";
	private const string KEY_MUSIC_VOLUME = "musicVolume";
	private const string KEY_LIGHTING_PREFIX = "lighting_";
	private const string KEY_DIFFICULTY = "difficulty";
	private const string KEY_LAST_LAYOUT_INDEX = "lastLayoutIndex";
	private const string KEY_LAST_LAYOUT_NAME = "lastLayoutName";
	private const string KEY_LAST_LAYOUT_CRC = "lastLayoutCRC";

	/// <summary>
	/// Not kept in PlayerPrefs, so it reads false at each start until SetIsFirstTimeGameLaunched
	/// sets it.
	/// </summary>
	private static bool isFirstTimeGameLaunched = false;

	public static string GetVersion(){
		return PlayerPrefs.GetString(KEY_VERSION, string.Empty);
	}

	public static void SetVersionIntoRegistry(){
		PlayerPrefs.SetString(KEY_VERSION, VERSION);
		PlayerPrefs.Save();
	}

	public static string GetCurrentTheme(){
		return PlayerPrefs.GetString(KEY_CURRENT_THEME, THEME_DEFAULT);
	}

	public static void SetCurrentTheme(string p_theme){
		PlayerPrefs.SetString(KEY_CURRENT_THEME, p_theme);
		PlayerPrefs.Save();
	}

	public static bool IsFirstTimeGameLaunched(){
		return isFirstTimeGameLaunched;
	}

	public static void SetIsFirstTimeGameLaunched(bool p_isFirstTime){
		isFirstTimeGameLaunched = p_isFirstTime;
	}

	public static bool IsUniqueIdentifierSet(){
		return PlayerPrefs.HasKey(KEY_UNIQUE_IDENTIFIER);
	}

	public static string GetUniqueIdentifier(){
		return PlayerPrefs.GetString(KEY_UNIQUE_IDENTIFIER, string.Empty);
	}

	/// <summary>
	/// Makes the unique identifier of this install and its player, who becomes the current one.
	/// </summary>
	public static void CreateAllPlayers(){
		// Two separate random GUIDs, each written as 32 hex digits without hyphens ("N" format);
		// calling this again replaces both ids.
		PlayerPrefs.SetString(KEY_UNIQUE_IDENTIFIER, Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetString(KEY_CURRENT_PLAYER_ID, Guid.NewGuid().ToString("N"));
		PlayerPrefs.Save();
	}

	public static string GetCurrentPlayerID(){
		// Gives null, not an empty string, when CreateAllPlayers has never run.
		return PlayerPrefs.GetString(KEY_CURRENT_PLAYER_ID, null);
	}

	public static bool IsRegistered(){
		// Only a stored 1 counts; any other int, or no key at all, means not registered.
		return PlayerPrefs.GetInt(KEY_REGISTERED, 0) == 1;
	}

	public static void SetNeedToSendRegistration(bool p_isNeeded){
		// PlayerPrefs has no bool type, so true is kept as 1 and false as 0.
		PlayerPrefs.SetInt(KEY_NEED_TO_SEND_REGISTRATION, p_isNeeded ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Volumes are 0..100.
	/// </summary>
	public static int GetLastFxVolume(){
		return PlayerPrefs.GetInt(KEY_FX_VOLUME, 100);
	}

	public static int GetLastMusicVolume(){
		return PlayerPrefs.GetInt(KEY_MUSIC_VOLUME, 100);
	}

	/// <summary>
	/// The player's offset to the theme's light intensity.
	/// </summary>
	public static float GetLightingForTheme(string p_theme){
		// One key per theme: theme "asian" reads "lighting_asian"; a theme with no stored offset
		// gives 0.
		return PlayerPrefs.GetFloat(KEY_LIGHTING_PREFIX + p_theme, 0.0f);
	}

	public static StatisticEntry.Difficulty GetCurrentDifficulty(){
		// The enum is kept as its int value and cast back; it is DIFFICULTY_NORMAL when never set.
		return (StatisticEntry.Difficulty)PlayerPrefs.GetInt(KEY_DIFFICULTY, (int)StatisticEntry.Difficulty.DIFFICULTY_NORMAL);
	}

	public static int GetLastLayoutPlayedIndex(){
		return PlayerPrefs.GetInt(KEY_LAST_LAYOUT_INDEX, 0);
	}

	public static string GetLastLayoutPlayedName(){
		return PlayerPrefs.GetString(KEY_LAST_LAYOUT_NAME, null);
	}

	public static int GetLastLayoutPlayedCRC(){
		return PlayerPrefs.GetInt(KEY_LAST_LAYOUT_CRC, 0);
	}

	public static void SetLastLayoutPlayed(int p_index, string p_name, int p_crc){
		// All three are written before the single Save, so the index, name and CRC are saved
		// together.
		PlayerPrefs.SetInt(KEY_LAST_LAYOUT_INDEX, p_index);
		PlayerPrefs.SetString(KEY_LAST_LAYOUT_NAME, p_name);
		PlayerPrefs.SetInt(KEY_LAST_LAYOUT_CRC, p_crc);
		PlayerPrefs.Save();
	}
}
