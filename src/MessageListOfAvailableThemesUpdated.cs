/*
 * No fields: every Create returns one shared static instance, and observers act on its type alone.
 */
using UnityEngine;

public class MessageListOfAvailableThemesUpdated : IMessage {

	private MessageListOfAvailableThemesUpdated()
	{
	}

	private static MessageListOfAvailableThemesUpdated instance = new MessageListOfAvailableThemesUpdated();
	public static MessageListOfAvailableThemesUpdated Create()
	{
		return instance;
	}
}
