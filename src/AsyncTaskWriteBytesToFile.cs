/*
 * Writes a byte array to a file and reports success through a callback. OnThreadRun creates
 * folders, writes the bytes and stores the result through SetTaskDone. OnTaskDone then passes
 * IsSuccess to the callback, if one was given.
 */
using UnityEngine;
using System;

public class AsyncTaskWriteBytesToFile : AsyncTask {

	byte[] bytes;
	string absFilePath;
	Action<bool> actionOnFinishTask;

	public AsyncTaskWriteBytesToFile(byte[] p_bytes, string p_absFilePath, Action<bool> p_actionOnFinishTask){
		bytes = p_bytes;
		absFilePath = p_absFilePath;
		actionOnFinishTask = p_actionOnFinishTask;
	}

	public override void OnThreadRun(){
		FilesUtils.CreateAllDirectoriesInPath(FilesUtils.ExtractFolderPathFromFilePath(absFilePath));
		bool success = FilesUtils.WriteBytesToFile(bytes, absFilePath);
		SetTaskDone(success);
	}

	public override void OnTaskDone(){
		if(actionOnFinishTask != null){
			actionOnFinishTask(IsSuccess());
		}
	}
}
