using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Constants and small helpers shared by the scripts.
/// </summary>
public static class GlobalUtils
{
	public static string APPLICATION_DATA_PATH { get { return Application.dataPath; } }
	public static string APPLICATION_PERSISTENT_DATA_PATH { get { return Application.persistentDataPath; } }

	public const string FOLDER_OFFSET_PATH_FOR_THEMES = "/themes";
	public const string FOLDER_OFFSET_PATH_FOR_DESCRIPTIONS = "/themes_descriptions";
	public const string NAME_OF_FILE_INDICATING_THEME_DOWNLOAD_PROGRESS = "download_in_progress";
	/// <summary>
	/// Group 1 is the theme name: theme_asian_description.json gives "asian".
	/// </summary>
	public static readonly Regex REGEX_THEME_DESCRIPTION_FILES = new Regex("^theme_([A-Za-z0-9]+)_description\\.json$");

	public const string INNER_STRING_SEPARATOR = "$";
	public static readonly char[] LINE_SEPARATOR_ARRAY = { '\n' };

	public const string STRING_WAITING_FOR_DATA_AVAILABLE = "...";
	public const string STRING_NO_DATA_AVAILABLE = "-";

	public const int LAYOUT_COUNT_PER_THEME = 4;

	public const string WEBSITE_ADDRESS_FOR_INFORMATIONS = "https://example.com/informations";
	/// <summary>
	/// Address of the score server; the host and the tests point it at this machine.
	/// </summary>
	public static string SCORE_SERVER_ADDRESS = "http://localhost:8085/";

	private static readonly System.Random random = new System.Random();

	public static string GetPersistentThemeFolder(){
		return APPLICATION_PERSISTENT_DATA_PATH + FOLDER_OFFSET_PATH_FOR_THEMES;
	}

	public static string GetStatisticsToSendLatterOnPath(){
		return APPLICATION_PERSISTENT_DATA_PATH + "/statistics_to_send.txt";
	}

	/// <summary>
	/// From p_min to p_max - 1.
	/// </summary>
	public static int GetRandom(int p_min, int p_max){
		lock(random){
			return random.Next(p_min, p_max);
		}
	}

	/// <summary>
	/// One of the theme's numbered objects, from 0 to the count that the theme gives under
	/// p_countIdentifier: BACKGROUND_MUSIC_ and a count of 2 give BACKGROUND_MUSIC_0 or _1.
	/// </summary>
	public static string GetRandomThemeObjectIdentifier(string p_prefix, string p_countIdentifier){
		int l_count;
		ThemeManager.Instance.GetIntValue(p_countIdentifier, out l_count);
		return p_prefix + GetRandom(0, l_count);
	}

	public static string GetLayoutAtlasIdentifier(int p_layoutIndex){
		return "layout_" + p_layoutIndex;
	}

	public static int GetTodayAsYYYYMMDD(){
		DateTime l_now = DateTime.Now;
		return l_now.Year * 10000 + l_now.Month * 100 + l_now.Day;
	}

	public static string ConvertScore(int p_score){
		return p_score.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string ConvertToMinutesSeconds(int p_seconds){
		return (p_seconds / 60) + ":" + (p_seconds % 60).ToString("00");
	}

	public static int floatToRawIntBits(float p_value){
		return BitConverter.SingleToInt32Bits(p_value);
	}

	public static bool isAudioFile(string p_path){
		string l_extension = Path.GetExtension(p_path).ToLowerInvariant();
		return l_extension == ".ogg" || l_extension == ".wav" || l_extension == ".mp3";
	}

	/// <summary>
	/// The desktop player plays ogg and wav; mp3 is for the mobile ones.
	/// </summary>
	public static bool isAudioFileCompatibleWithPlateform(string p_path){
		return isAudioFile(p_path) && Path.GetExtension(p_path).ToLowerInvariant() != ".mp3";
	}
}
