/*
 * Writes an array of lines to a file and reports success to a callback. The write goes through
 * WriteAllLinesToFile, which keeps a backup copy and retries, and OnTaskDone then passes IsSuccess
 * to the callback.
 */
using UnityEngine;
using System;

public class AsyncTaskWriteLinesToFile : AsyncTask {

	string[] lines;
	string absFilePath;
	Action<bool> actionOnFinishTask;

	public AsyncTaskWriteLinesToFile(string[] p_lines, string p_absFilePath, Action<bool> p_actionOnFinishTask){
		lines = p_lines;
		absFilePath = p_absFilePath;
		actionOnFinishTask = p_actionOnFinishTask;
	}

	public override void OnThreadRun(){
		FilesUtils.CreateAllDirectoriesInPath(absFilePath);
		bool success = FilesUtils.WriteAllLinesToFile(lines, absFilePath);
		SetTaskDone(success);
	}

	public override void OnTaskDone(){
		if(actionOnFinishTask != null){
			actionOnFinishTask(IsSuccess());
		}
	}
}
