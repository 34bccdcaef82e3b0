using UnityEngine;
using System;

public class AsyncTaskAppendLinesToFile : AsyncTask {

	string[] lines;
	string absFilePath;
	Action<bool> actionOnFinishTask;

	public AsyncTaskAppendLinesToFile(string[] p_lines, string p_absFilePath, Action<bool> p_actionOnFinishTask){
		lines = p_lines;
		absFilePath = p_absFilePath;
		actionOnFinishTask = p_actionOnFinishTask;
	}

	/// <summary>
	/// Held while lines are appended, so that a rewrite of the file holding it keeps them.
	/// </summary>
	public static readonly object fileLock = new object();

	public override void OnThreadRun(){
		bool success;
		lock(fileLock){
			success = FilesUtils.AppendAllTextToFile(lines, absFilePath);
		}
		SetTaskDone(success);
	}

	public override void OnTaskDone(){
		if(actionOnFinishTask != null){
			actionOnFinishTask(IsSuccess());
		}
	}
}
