/*
 * Loads a player's statistics file into a PlayerStatistics object and hands it to up to two
 * callbacks. The constructor reads the file and passes each line to AddAStringEntry, and
 * OnThreadRun does nothing. OnTaskDone calls the player-keyed callback first, then the plain one.
 */
using UnityEngine;
using System.IO;
using System;

public class AsyncTaskReadPlayerStatistics : AsyncTask {

	string absFilePath;
	string playerID;
	Action<string, PlayerStatistics> onStatisticsReadyForPlayer;
	Action<PlayerStatistics> onStatisticsReady;
	PlayerStatistics readPlayerStatistics;

	public AsyncTaskReadPlayerStatistics(string p_absFilePath, string p_playerID, Action<string, PlayerStatistics> p_onStatisticsReadyForPlayer, Action<PlayerStatistics> p_onStatisticsReady){
		absFilePath = p_absFilePath;
		playerID = p_playerID;
		onStatisticsReadyForPlayer = p_onStatisticsReadyForPlayer;
		onStatisticsReady = p_onStatisticsReady;

		bool success = false;
		if(File.Exists(absFilePath)){
			try{
				string[] playerStatisticsLines = File.ReadAllLines(absFilePath);
				
				foreach(string line in playerStatisticsLines){
					if(readPlayerStatistics == null){
						readPlayerStatistics = new PlayerStatistics();
					}
					
					readPlayerStatistics.AddAStringEntry(line);
				}
				// An existing empty file also counts as success.
				success = true;
			}catch (Exception e) {
				Debug.LogWarning("Error while reading player statistics: " + e.ToString());
			}
		}

		// Ensures that both callbacks get an object, which is empty when the file is missing or
		// unreadable.
		if(readPlayerStatistics == null){
			readPlayerStatistics = new PlayerStatistics();
		}

		SetTaskDone(success);
	}

	public override void OnThreadRun(){
	}

	public override void OnTaskDone(){
		if(onStatisticsReadyForPlayer != null){
			onStatisticsReadyForPlayer(playerID, readPlayerStatistics);
		}

		if(onStatisticsReady != null){
			onStatisticsReady(readPlayerStatistics);
		}
	}
}
