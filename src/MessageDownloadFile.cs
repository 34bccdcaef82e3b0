/*
 * Carries a WWWIP download with success and failure callbacks; Create overwrites and returns one
 * shared static instance, so only the latest call's values are held.
 */
using UnityEngine;
using System;

public class MessageDownloadFile : IMessage
{
    public WWWIP www;
    public Action<WWWIP> actionOnSuccess;
    public Action<WWWIP> actionOnFailed;

    private MessageDownloadFile()
	{
	}

	private static MessageDownloadFile instance = new MessageDownloadFile();
	public static MessageDownloadFile Create(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed)
	{
        instance.www = p_www;
        instance.actionOnSuccess = p_actionOnSuccess;
        instance.actionOnFailed = p_actionOnFailed;

		return instance;
	}
}
