/*
 * Carries whether a theme load succeeded; Create overwrites one shared static instance and returns
 * it.
 */
using UnityEngine;

public class MessageThemeLoaded : IMessage 
{
    public bool isSuccess;

	private MessageThemeLoaded()
	{
	}

	private static MessageThemeLoaded instance = new MessageThemeLoaded();
	public static MessageThemeLoaded Create(bool p_isSuccess)
	{
        instance.isSuccess = p_isSuccess;

		return instance;
	}
}
