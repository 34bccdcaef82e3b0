/*
 * Base for tasks that feed a file to a subclass one line at a time and then report back.
 * OnThreadRun only marks the task done. The reading happens in OnTaskDone, which passes each line
 * to OnLineRead until it returns false or the file ends, then records the outcome and gives this
 * task to the callback.
 */
using UnityEngine;
using System.IO;
using System;

public abstract class AsyncTaskReadFromFile : AsyncTask {

	public string absFilePath{get; private set;}
	public Action<AsyncTask> onTaskDone{get; private set;}

	public AsyncTaskReadFromFile(string p_absFilePath, Action<AsyncTask> p_onTaskDone){
		absFilePath = p_absFilePath;
		onTaskDone = p_onTaskDone;
	}

	public override void OnThreadRun(){
		SetTaskDone(true);
	}

	public override void OnTaskDone(){
		// Stays false for a missing or empty file; otherwise it holds the last OnLineRead result.
		bool success = false;

		if(File.Exists(absFilePath)){
			try{
				using (StreamReader sr = new StreamReader(absFilePath)){
					if (sr != null){
						string line;
				        do { //File line by line reading
							line = sr.ReadLine();
							if (line != null){
								success = OnLineRead(line);
							}
				        }while(line != null && success);
				    }
				    sr.Close();
				    sr.Dispose();
				}
			}catch (Exception e) {
				Debug.LogWarning("Error while reading a file: " + e.ToString());
			}
		}

		SetTaskDone(success);

		if(onTaskDone != null){
			onTaskDone(this);
		}
	}

	/** 
	 * Return true for further reading, false for stopping the work of this reader.
	 **/
	public abstract bool OnLineRead(string p_line);
}
