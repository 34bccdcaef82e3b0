/*
 * Collects absolute paths of either downloaded theme folders or theme description files by
 * scanning one relative folder under two roots. OnThreadRun takes its settings from the search
 * type, runs SearchIntoFolder on the persistent data root and then the application data root, and
 * marks the task done. OnTaskDone then hands the collected list to the callback. Both scans append
 * to the same list, so entries from the persistent data root come first.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class AsyncTaskDirectoryListing : AsyncTask
{
	public enum TypeOfSearch{
		LIST_OF_DOWNLOADED_THEMES,
		LIST_OF_THEME_DESCRIPTION_FILES
	}

	TypeOfSearch typeOfSearch;
	Action<List<string>> onListingReady;
	/// <summary>
	/// Both scans fill this one list, and the same instance is passed to the callback.
	/// </summary>
	List<string> result = new List<string>();

	public AsyncTaskDirectoryListing(TypeOfSearch p_typeOfSearch, Action<List<string>> p_onListingReady){
		typeOfSearch = p_typeOfSearch;
		onListingReady = p_onListingReady;
	}

	public override void OnThreadRun(){

		bool isFolderSearch = false;
		bool isAvoidInProgressFile = false;
		string pathOffset = null;

		if(typeOfSearch == TypeOfSearch.LIST_OF_DOWNLOADED_THEMES){
			pathOffset = GlobalUtils.FOLDER_OFFSET_PATH_FOR_THEMES;
			isFolderSearch = true;
			isAvoidInProgressFile = true;
		} else if(typeOfSearch == TypeOfSearch.LIST_OF_THEME_DESCRIPTION_FILES){
			isFolderSearch = false;
			pathOffset = GlobalUtils.FOLDER_OFFSET_PATH_FOR_DESCRIPTIONS;
		}

		SearchIntoFolder(GlobalUtils.APPLICATION_PERSISTENT_DATA_PATH + pathOffset, isFolderSearch, isAvoidInProgressFile);
		SearchIntoFolder(GlobalUtils.APPLICATION_DATA_PATH + pathOffset, isFolderSearch, isAvoidInProgressFile);

		SetTaskDone(true);
	}

	void SearchIntoFolder(string p_path, bool p_isFolderSearch, bool p_isAvoidInProgressFile){
		try{
			Debug.Log("Searching into: " + p_path);
			DirectoryInfo level1 = new DirectoryInfo(p_path);
			
			if(level1 != null && level1.Exists){
				if(p_isFolderSearch){
					DirectoryInfo[] fld = level1.GetDirectories();
					foreach(DirectoryInfo dir in fld){
						if(dir != null){
							if(dir.Name != "." && dir.Name != ".."){
								if(!p_isAvoidInProgressFile){
									result.Add(dir.FullName);
								} else {
									// A theme folder that still holds the download-progress marker
									// file is skipped, so it stays off the list until that marker
									// is gone.
									string progressFile = dir.FullName + Path.DirectorySeparatorChar + GlobalUtils.NAME_OF_FILE_INDICATING_THEME_DOWNLOAD_PROGRESS;
									if(!File.Exists(progressFile)){
										result.Add(dir.FullName);
									}		
								}
							}
						}
					}
				} else {
					FileInfo[] fls = level1.GetFiles();
					foreach(FileInfo file in fls){
						if(typeOfSearch == TypeOfSearch.LIST_OF_THEME_DESCRIPTION_FILES){
							if(file != null){
								// The pattern is tested against the bare file name, but the full
								// path is what gets stored.
								if(GlobalUtils.REGEX_THEME_DESCRIPTION_FILES.IsMatch(file.Name)){
									result.Add(file.FullName);
								}
							}
						}
					}
				}
			}
		} catch(Exception){
			// An exception ends the scan of this folder only: entries added before it stay in the
			// list, and the second root is still searched.
			Debug.LogWarning("StartDirectoryListing(): Exception in folder search: " + p_path);
		}
	}

	public override void OnTaskDone(){
		if(onListingReady != null){
			onListingReady(result);
		}
	}
}
