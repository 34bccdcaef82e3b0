using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps each player's statistics, read from and written to the player's file, and hands the
/// current player's to the PlayerStatisticsEvaluator.
/// </summary>
public class StatisticsManager : MonoBehaviour {
	public static StatisticsManager Instance { get; private set; }

	public PlayerStatisticsEvaluator playerStatisticsEvaluator;

	private Dictionary<string, PlayerStatistics> playersStatistics = new Dictionary<string, PlayerStatistics>();
	private string playerBeingRead;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad( this );
	}

	/// <summary>
	/// Reads the current player's statistics once the player exists (it is made at the first
	/// launch), and again when the current player changes.
	/// </summary>
	void Update() {
		string lPlayerID = UserPreferences.GetCurrentPlayerID();
		if ( lPlayerID != null && lPlayerID != playerBeingRead ) {
			playerBeingRead = lPlayerID;
			MessageDispatcher.Instance.postMessage( MessageAsyncAction.Create(
				new AsyncTaskReadPlayerStatistics( GetPlayerStatisticsPath( lPlayerID ), lPlayerID, OnPlayerStatisticsRead, null ) ) );
		}
	}

	public static string GetPlayerStatisticsPath( string p_playerID ) {
		return GlobalUtils.APPLICATION_PERSISTENT_DATA_PATH + "/statistics/" + p_playerID + ".txt";
	}

	/// <summary>
	/// Statistics already held were read when the player's first entry came, and hold every entry
	/// since: a read that ends later leaves them in place.
	/// </summary>
	private void OnPlayerStatisticsRead( string p_playerID, PlayerStatistics p_statistics ) {
		if ( !playersStatistics.ContainsKey( p_playerID ) ) {
			playersStatistics[ p_playerID ] = p_statistics;
		}
		if ( p_playerID == UserPreferences.GetCurrentPlayerID() && playerStatisticsEvaluator != null ) {
			playerStatisticsEvaluator.Initialize( playersStatistics[ p_playerID ] );
		}
	}

	/// <summary>
	/// A player's file is read at once the first time their statistics are needed, so that an entry
	/// added before the read started in Update ends joins the older ones.
	/// </summary>
	private PlayerStatistics GetPlayerStatistics( string p_playerID ) {
		if ( !playersStatistics.ContainsKey( p_playerID ) ) {
			new AsyncTaskReadPlayerStatistics( GetPlayerStatisticsPath( p_playerID ), p_playerID, OnPlayerStatisticsRead, null ).OnTaskDone();
		}
		return playersStatistics[ p_playerID ];
	}

	public void AddPlayerStatisticEntry( string p_playerID, StatisticEntry p_entry ) {
		GetPlayerStatistics( p_playerID ).AddEntry( p_entry );
	}

	public void WritePlayerStatistics( string p_playerID, Action<bool> p_onWritten ) {
		MessageDispatcher.Instance.postMessage( MessageAsyncAction.Create(
			new AsyncTaskWriteLinesToFile( GetPlayerStatistics( p_playerID ).ConvertToStrings(), GetPlayerStatisticsPath( p_playerID ), p_onWritten ) ) );
	}
}
