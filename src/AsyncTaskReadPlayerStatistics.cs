using UnityEngine;
using System.IO;
using System;

public class AsyncTaskReadPlayerStatistics : AsyncTask {

	string absFilePath;
	string playerID;
	Action<string, PlayerStatistics> onStatisticsReady1;
	Action<PlayerStatistics> onStatisticsReady2;
	PlayerStatistics readPlayerStatistics;

	/// <summary>
	/// The file is read right here in the constructor, on the caller's thread, not in OnThreadRun.
	/// </summary>
	public AsyncTaskReadPlayerStatistics(string p_absFilePath, string p_playerID, Action<string, PlayerStatistics> p_onStatisticsReady1, Action<PlayerStatistics> p_onStatisticsReady2){
		absFilePath = p_absFilePath;
		playerID = p_playerID;
		onStatisticsReady1 = p_onStatisticsReady1;
		onStatisticsReady2 = p_onStatisticsReady2;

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
				success = true;
			}catch (Exception e) {
				Debug.LogWarning("Error while reading player statistics: " + e.ToString());
			}
		}

		// Callbacks always receive a statistics object, empty when the file is missing, empty or
		// unreadable.
		if(readPlayerStatistics == null){
			readPlayerStatistics = new PlayerStatistics();
		}

		SetTaskDone(success);
	}

	public override void OnThreadRun(){
	}

	/// <summary>
	/// Both callbacks get the same instance, even when reading failed.
	/// </summary>
	public override void OnTaskDone(){
		if(onStatisticsReady1 != null){
			onStatisticsReady1(playerID, readPlayerStatistics);
		}

		if(onStatisticsReady2 != null){
			onStatisticsReady2(readPlayerStatistics);
		}
	}
}
