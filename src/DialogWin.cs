/*
 * Shows the end-of-game dialog and fills its score and time labels from local statistics and from
 * the web server. A win or a loss first reads layout, theme, player and difficulty from user
 * preferences into the working fields and resets the six labels to a waiting text. A coroutine
 * then waits for the statistics evaluator and shows the player's local best score and time. A win
 * also saves the game locally and posts it to the server. On success, a second request fetches
 * worldwide best and rank values; on failure, the entry is appended to a file of pending
 * statistics. All label text goes through the nested LayoutDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script is attached to the DialogWin game object.
/// </summary>
public class DialogWin : MonoBehaviour {
#region unity inspector variables
	public GameObject mainToolBar;
	public GameObject dummyPositionForScoreAndTime;
	public GameObject goScoreAndTime;
	
	public UISprite layout;
	public UILabel rankScore;
	public UILabel playerScore;
	public UILabel worldwideScore;
	public UILabel rankTime;
	public UILabel playerTime;
	public UILabel worldwideTime;
	public UILabel recapText;
	
	public GameObject playerStatisticsEvaluator;
	//internal to class
	private PlayerStatisticsEvaluator _statisticsEvaluator; //valid after start of udpate of unity
	
	private MainToolbarController _mainToolBar;	// container of bottombar
	
	private int workingLayoutIndex = -1;	// depending of index, layout file is used, currently this index matches the case number
	private string workingLayoutName;
	private StatisticEntry.Difficulty workingDifficulty = StatisticEntry.Difficulty.DIFFICULTY_NORMAL;
	private string workingTheme;
	private string workingPlayerId;
	
	/// <summary>
	/// Data stored in ServerStatsPing and used to update layout fields, this is to avoid race conditions
	/// when player quit game while there is no available internet connection and then go internet after that.
	/// If we use directly webServerStatsBestPerformances.readTask.playerScore (and other similar data), this may
	/// induce field updates to be runed twice because these readTask fields get updated each time there is an
	/// internet connection available (*_FROM_CACHE case).
	/// </summary>
	private WebServerStatsADD_A_GAME_STATISTICS webServerStatsAddEntry;
	/// <summary>
	/// Set only after a successful post, and replaced by each later one;
	/// OnBestPerformancesForLayoutReady reads its readTask values once it reports back.
	/// </summary>
	private WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT webServerStatsBestPerformances;
	
	private LayoutDataManager layoutDataManager;

	public float timeForScoreAndTimeAnimation = 0.2f;
#endregion  //unity inspector variables
	
	/// <summary>
	/// The labels must be assigned in the inspector before Awake runs, because LayoutDataManager
	/// copies the label references in its constructor.
	/// </summary>
	public void Awake() {
		_statisticsEvaluator = playerStatisticsEvaluator.GetComponent<PlayerStatisticsEvaluator>();
		
		_mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
		
		layoutDataManager = new LayoutDataManager(this);
		if(layoutDataManager != null) layoutDataManager.ResetFields();
	}
	// Use this for initialization
	void Start() {
		
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	/// <summary>
	/// OnGameWonLost must run first, because it sets workingLayoutIndex, which the recap text uses.
	/// A loss is never posted, so the four web labels are set to no-data at once. Stopping the
	/// coroutine by name before starting it keeps only one copy polling.
	/// </summary>
	public void OnGameIsLost() {
		OnGameWonLost(false, MahjongManager.Instance.GetCurrentScore());
		layoutDataManager.SetWebValuesToUnpossibleToRead();

		string l_recapTextContent = Localization.instance.Get("dialog.win.titleLost");
		recapText.text = l_recapTextContent.Replace("{0}", ThemeManager.Instance.GetThemeLayoutName(workingLayoutIndex));
		StopCoroutine("UpdateStaticPlayerData");
		StartCoroutine("UpdateStaticPlayerData");
	}
	
	public void OnGameIsWon() {
		int l_score = MahjongManager.Instance.GetCurrentScore();
		float l_sec = MahjongManager.Instance.GetCurrentTime();
		// Whole seconds minus 1000, so it is negative only for games under 1000 seconds.
		int l_timeBonusSec = ((int)l_sec) - 1000;
		// The multiplier is (3 * (1000 - seconds)) / 1000 in integer division, so it ranges from 0
		// to 3. For example, 400 s gives 1800 / 1000 = 1, so the bonus equals the score; 200 s
		// gives 2; 0 s gives 3. From 667 s on, the multiplier is 0, since 999 / 1000 = 0.
		int l_bonusScore = l_score * (l_timeBonusSec < 0 ? (3 * (-l_timeBonusSec) / 1000) : 0);
		int l_scoreTotal = l_score + l_bonusScore;
		OnGameWonLost(true, l_scoreTotal);

		string l_recapTextContent = Localization.instance.Get("dialog.win.titleWin");
		recapText.text = l_recapTextContent
							.Replace("{0}", ThemeManager.Instance.GetThemeLayoutName(workingLayoutIndex))
							.Replace("{1}", GlobalUtils.ConvertScore(l_score))
							.Replace("{2}", GlobalUtils.ConvertScore(l_bonusScore))
							.Replace("{3}", GlobalUtils.ConvertScore(l_scoreTotal));
		// Waiting message shown while the post and the follow-up request run;
		// OnPlayerStatisticsPostedToWebsite or OnBestPerformancesForLayoutReady replaces it.
		_mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.gettingScoreInformationsFromServer", 6.0f, false);

		StatisticsManager l_statMgr = StatisticsManager.Instance;
		// The entry is built from the working fields set by OnGameWonLost above. Its time is the
		// same truncated whole-second value used for the bonus.
		StatisticEntry l_statEntry = new StatisticEntry();
		l_statEntry.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
		l_statEntry.SetDifficulty(workingDifficulty);
		l_statEntry.SetThemeName(workingTheme);
		l_statEntry.SetLayoutName(workingLayoutName);
		l_statEntry.SetLayoutDescriptionCRC(UserPreferences.GetLastLayoutPlayedCRC());
		l_statEntry.SetDate(GlobalUtils.GetTodayAsYYYYMMDD());
		l_statEntry.SetState(StatisticEntry.State.STATE_WON);
		l_statEntry.SetTime((int)MahjongManager.Instance.GetCurrentTime());
		l_statEntry.SetScore(l_scoreTotal);
		l_statEntry.SetRandom(MahjongManager.Instance.mahjongGrid.getSeed());
		// save new statistics locally
		l_statMgr.AddPlayerStatisticEntry(workingPlayerId, l_statEntry);
		l_statMgr.WritePlayerStatistics(workingPlayerId, this.OnPlayerStatisticsWrittenOnDisk);
		_statisticsEvaluator.ClearCaches();
		
		// Kept in a field because the offline branch of the post callback serializes its entry for
		// later sending.
		webServerStatsAddEntry = new WebServerStatsADD_A_GAME_STATISTICS(
				l_statEntry,
				workingPlayerId,
				this.OnPlayerStatisticsPostedToWebsite);
		webServerStatsAddEntry.DoUpdate();

		StopCoroutine("UpdateStaticPlayerData");
		StartCoroutine("UpdateStaticPlayerData");
	}
	
	private void OnPlayerStatisticsWrittenOnDisk(bool p_isOk) {
		if(p_isOk) { Debug.Log("Player statistics written on disk"); }
		else { Debug.LogError("Failed to write player statistics on disk"); }
	}

	/// <summary>
	/// Captures the preferences into the working fields, which the post callback, the coroutine and
	/// the auto-next button read later.
	/// </summary>
	private void OnGameWonLost(bool p_isWin, int p_score) {
		workingLayoutIndex = UserPreferences.GetLastLayoutPlayedIndex();
		workingLayoutName = UserPreferences.GetLastLayoutPlayedName();
		workingTheme = UserPreferences.GetCurrentTheme();
		workingPlayerId = UserPreferences.GetCurrentPlayerID();
		workingDifficulty = UserPreferences.GetCurrentDifficulty();
		
		layoutDataManager.ResetFields();
		
		layout.spriteName = GlobalUtils.GetLayoutAtlasIdentifier(workingLayoutIndex);
	}

	/// <summary>
	/// Called only for the post made by OnGameIsWon. OK_FROM_SERVER chains the best-and-rank
	/// request. Any other state replaces the waiting message and queues one line, made of the
	/// player ID, the separator and the entry text, to the pending file through an async message.
	/// It then marks the web labels as no-data and raises the static flag for pending uploads.
	/// </summary>
	private void OnPlayerStatisticsPostedToWebsite(WebServerStatsUsingPlayer.State p_state) {
		if(p_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER) {
			webServerStatsBestPerformances = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(
					this.workingDifficulty,
					this.workingTheme,
					this.workingLayoutName,
					this.workingPlayerId,
					this.OnBestPerformancesForLayoutReady);
			
			webServerStatsBestPerformances.DoUpdate();
		}
		else {
			// show information that statistics will be sent later on
			_mainToolBar.HideBottomInformation(this.gameObject);
			_mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.noConnectionForStatsThatWillBeSentLatterOn", 6.0f, false);
			
			Debug.Log("Statistic data being saved for further sending");
			MessageDispatcher.Instance.postMessage(
					MessageAsyncAction.Create(
							new AsyncTaskAppendLinesToFile(
									new string[]{this.workingPlayerId + GlobalUtils.INNER_STRING_SEPARATOR
												+ this.webServerStatsAddEntry.entry.ToString() + "\n"},
									GlobalUtils.GetStatisticsToSendLatterOnPath(),
									null)));
			layoutDataManager.SetWebValuesToUnpossibleToRead();
			WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData = true;
		}
	}
	
	/// <summary>
	/// Polls every 0.015 s. The counter is checked before it is incremented, so the loop breaks on
	/// the 1002nd wait, after about 15 s; the player labels then keep the waiting text.
	/// </summary>
	private IEnumerator UpdateStaticPlayerData() {
		int l_counter = 0;
		while (_statisticsEvaluator == null || !_statisticsEvaluator.IsReady()) {
			yield return new WaitForSeconds(0.015f);
			if(l_counter++ > 1000) {
				yield break;
			}
		}
		
		// The layout name comes from ThemeManager by index, not from workingLayoutName. A negative
		// best value means no won game, and UpdatePlayerScoreAndTime shows it as no-data.
		string l_layoutName = ThemeManager.Instance.GetThemeLayoutName(workingLayoutIndex);
		var l_score = _statisticsEvaluator.GetLayoutBestScore(
									workingTheme,
									l_layoutName,
									StatisticEntry.Mode.MODE_SINGLE_PLAYER,
									StatisticEntry.State.STATE_WON,
									workingDifficulty);
		var l_time = _statisticsEvaluator.GetLayoutBestTime(
									workingTheme,
									l_layoutName,
									StatisticEntry.Mode.MODE_SINGLE_PLAYER,
									StatisticEntry.State.STATE_WON,
									workingDifficulty);
		layoutDataManager.UpdatePlayerScoreAndTime(l_score, l_time);
	}
	
	/// <summary>
	/// The waiting message is always hidden first. A state other than the four handled here leaves
	/// the bar empty and the labels unchanged.
	/// </summary>
	private void OnBestPerformancesForLayoutReady(WebServerStatsUsingPlayer.State p_state) {
		_mainToolBar.HideBottomInformation(this.gameObject);
		if(p_state == WebServerStatsUsingPlayer.State.NOK_NO_INTERNET) {
			// show information to user that internet is unaccessible
			_mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.applicationFailedToConnectToServer", 4.0f, false);
		}
		else if(p_state == WebServerStatsUsingPlayer.State.NOK_PLAYER_NOT_CREATED) {
			Debug.LogError("DialogWin NOK_PLAYER_NOT_CREATED should never be...");
		}
		else if(p_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER) {
			// show information to user that internet is accessible and score informations have been updated
			_mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.scoreInformationsHaveBeenReceivedFromServer", 4.0f, false);
			// A negative player value from the server leaves the local value written by
			// UpdateStaticPlayerData in place.
			layoutDataManager.UpdateServerRelatedFields(
					webServerStatsBestPerformances.readTask.playerScore,
					webServerStatsBestPerformances.readTask.bestScore,
					webServerStatsBestPerformances.readTask.rankScore,
					webServerStatsBestPerformances.readTask.playerTime,
					webServerStatsBestPerformances.readTask.bestTime,
					webServerStatsBestPerformances.readTask.rankTime);
		}
		else if(p_state == WebServerStatsUsingPlayer.State.OK_FROM_CACHE) {
			// show information to user that score informations have been read from cache
			_mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.scoreInformationsHaveBeenReceivedFromCache", 4.0f, false);
			layoutDataManager.UpdateServerRelatedFields(
					webServerStatsBestPerformances.readTask.playerScore,
					webServerStatsBestPerformances.readTask.bestScore,
					webServerStatsBestPerformances.readTask.rankScore,
					webServerStatsBestPerformances.readTask.playerTime,
					webServerStatsBestPerformances.readTask.bestTime,
					webServerStatsBestPerformances.readTask.rankTime);
		}
	}
	
	public void OnButtonPlaySame() {
		_mainToolBar.CloseTopDialog(true);
		// A fresh random seed is passed, so the same layout is dealt differently.
		MessageDispatcher.Instance.postMessage(MessageCreateNewGameFromCurrentLayout.Create(new System.Random().Next()));
	}

	public void OnButtonPlayNext() {
		_mainToolBar.CloseTopDialog(true);
		_mainToolBar.OpenChangeLayoutDialog();
	}
	/// <summary>
	/// Layouts are scanned in index order, and the first one with a negative best won score (never
	/// won at this difficulty) is loaded. If every layout was won, or the evaluator is missing,
	/// nothing happens and the dialog stays open.
	/// </summary>
	public void OnButtonPlayNextAuto() {
		if(_statisticsEvaluator != null) {
			var l_themeMgr = ThemeManager.Instance;
			for(int i=0;i < GlobalUtils.LAYOUT_COUNT_PER_THEME;++i) {
				string l_layoutName = l_themeMgr.GetThemeLayoutName(i);
				var l_score = _statisticsEvaluator.GetLayoutBestScore(
											workingTheme,
											l_layoutName,
											StatisticEntry.Mode.MODE_SINGLE_PLAYER,
											StatisticEntry.State.STATE_WON,
											workingDifficulty);
				if(l_score < 0) {
					_mainToolBar.CloseTopDialog(true);
					string l_layoutDesc = l_themeMgr.GetThemeLayoutDescription(i);
					MessageDispatcher.Instance.postMessage(MessageLoadNewGameLayout.Create(i, l_layoutName, l_layoutDesc));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Holds copies of the parent's label references, so all label text changes go through these
	/// four methods.
	/// </summary>
	private class LayoutDataManager {
		public UILabel rankScore;
		public UILabel playerScore;
		public UILabel worldwideScore;
		public UILabel rankTime;
		public UILabel playerTime;
		public UILabel worldwideTime;
		
		public LayoutDataManager(DialogWin p_parent) {
			rankScore = p_parent.rankScore;
			playerScore = p_parent.playerScore;
			worldwideScore = p_parent.worldwideScore;
			rankTime = p_parent.rankTime;
			playerTime = p_parent.playerTime;
			worldwideTime = p_parent.worldwideTime;
		}
		
		public void ResetFields() {
			rankScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
			rankTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
			playerScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
			playerTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
			worldwideScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
			worldwideTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
		}
		/// <summary>
		/// Only the four server-fed labels are changed; the player labels keep whatever the local
		/// statistics gave.
		/// </summary>
		public void SetWebValuesToUnpossibleToRead() {
			rankScore.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
			rankTime.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
			worldwideScore.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
			worldwideTime.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
		}
		
		/// <summary>
		/// A negative value is shown as no-data instead of being formatted.
		/// </summary>
		public void UpdatePlayerScoreAndTime(int p_score, int p_time) {
			playerScore.text = (p_score >= 0 ? GlobalUtils.ConvertScore(p_score) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
			playerTime.text = (p_time >= 0 ? GlobalUtils.ConvertToMinutesSeconds(p_time) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
		}
		
		/// <summary>
		/// The rank labels show the raw number; the score and time labels are formatted. Each
		/// negative value becomes no-data, except the player values, which are skipped.
		/// </summary>
		public void UpdateServerRelatedFields(int p_playerScore, int p_bestScore, int p_rankScore,
											int p_playerTime, int p_bestTime, int p_rankTime) {
			if(p_playerScore >= 0) {
				playerScore.text = GlobalUtils.ConvertScore(p_playerScore);
			}
			if(p_playerTime >= 0) {
				playerTime.text = GlobalUtils.ConvertToMinutesSeconds(p_playerTime);
			}
			rankScore.text = (p_rankScore >= 0 ? p_rankScore.ToString() : GlobalUtils.STRING_NO_DATA_AVAILABLE);
			rankTime.text = (p_rankTime >= 0 ? p_rankTime.ToString() : GlobalUtils.STRING_NO_DATA_AVAILABLE);
			worldwideScore.text = (p_bestScore >= 0 ? GlobalUtils.ConvertScore(p_bestScore) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
			worldwideTime.text = (p_bestTime >= 0 ? GlobalUtils.ConvertToMinutesSeconds(p_bestTime) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
		}
	}
}
