/*
 * Carries a WWWIP download, success and failure callbacks and a list of asset bundle file names;
 * Create fills one shared static instance, so each call overwrites the fields of the message
 * returned before.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageDownloadAssetBundle : IMessage
{
	public WWWIP www;
	public Action<WWWIP> actionOnSuccess;
	public Action<WWWIP> actionOnFailed;
	public List<string> assetBundleFiles;

	private MessageDownloadAssetBundle()
	{
	}

	private static MessageDownloadAssetBundle instance = new MessageDownloadAssetBundle();
	public static MessageDownloadAssetBundle Create(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed, List<string> p_files)
	{
		instance.www = p_www;
		instance.actionOnSuccess = p_actionOnSuccess;
		instance.actionOnFailed = p_actionOnFailed;
		instance.assetBundleFiles = p_files;

		return instance;
	}
}
