/*
 * Asks the score server for one player's best score and time on a layout, with the world's best
 * and the player's ranks, through WebServerStatsUsingPlayer. CreateRequest builds the message, and
 * OnAnswer copies six integer elements of the answer's root into readTask. OnNoAnswer runs when
 * the request fails or the answer is not valid XML, and falls back on the last answer kept for the
 * same player, difficulty, theme and layout.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The player's best score and time on a layout, the world's best and the player's rank in each,
/// -1 where there is none. The last answer for the same request is kept: when the server cannot be
/// reached, it is read back with OK_FROM_CACHE.
/// </summary>
public class WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT : WebServerStatsUsingPlayer
{
	public class ReadTask
	{
		public int playerScore = -1;
		public int bestScore = -1;
		public int rankScore = -1;
		public int playerTime = -1;
		public int bestTime = -1;
		public int rankTime = -1;
	}

	/// <summary>
	/// Filled only by OnAnswer; it holds the ReadTask object itself, not a copy of it.
	/// </summary>
	private static Dictionary<string, ReadTask> lastAnswers = new Dictionary<string, ReadTask>();

	public ReadTask readTask { get; private set; }
	private StatisticEntry.Difficulty difficulty;
	private string theme;
	private string layout;
	private string playerID;

	public WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(StatisticEntry.Difficulty p_difficulty, string p_theme, string p_layout, string p_playerID,
		Action<State> p_onStateReady) : base(p_onStateReady)
	{
		difficulty = p_difficulty;
		theme = p_theme;
		layout = p_layout;
		playerID = p_playerID;
		// A new ReadTask keeps all six values at -1 until an answer or the cache replaces it.
		readTask = new ReadTask();
	}

	private string CacheKey
	{
		// Two requests share a cached answer only when the player, the difficulty's number, the
		// theme and the layout all match.
		get { return playerID + GlobalUtils.INNER_STRING_SEPARATOR + (int)difficulty + GlobalUtils.INNER_STRING_SEPARATOR + theme + GlobalUtils.INNER_STRING_SEPARATOR + layout; }
	}

	protected override MessageWebServer CreateRequest(Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
	{
		return MessageWebServer.CreatePlayerBestAndRankScoreAndTimeForLayout(playerID, difficulty, theme, layout, p_onSuccess, p_onFailure);
	}

	protected override State OnAnswer(XmlElement p_root)
	{
		readTask.playerScore = ReadInt(p_root, "playerScore");
		readTask.bestScore = ReadInt(p_root, "bestScore");
		readTask.rankScore = ReadInt(p_root, "rankScore");
		readTask.playerTime = ReadInt(p_root, "playerTime");
		readTask.bestTime = ReadInt(p_root, "bestTime");
		readTask.rankTime = ReadInt(p_root, "rankTime");
		lastAnswers[CacheKey] = readTask;
		return State.OK_FROM_SERVER;
	}

	protected override State OnNoAnswer()
	{
		ReadTask l_cached;
		if (lastAnswers.TryGetValue(CacheKey, out l_cached))
		{
			readTask = l_cached;
			return State.OK_FROM_CACHE;
		}
		return State.NOK_NO_INTERNET;
	}

	private static int ReadInt(XmlElement p_root, string p_name)
	{
		int l_value;
		XmlElement l_element = p_root[p_name];
		// A missing element or text that is not an integer gives -1, the same value as "none".
		return (l_element != null && int.TryParse(l_element.InnerText, out l_value)) ? l_value : -1;
	}
}
