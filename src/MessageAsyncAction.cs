/*
 * Wraps an AsyncTask as a message; Create overwrites and returns one shared static instance on
 * each call.
 */
using UnityEngine;

public class MessageAsyncAction : IMessage {

    public AsyncTask asyncAction;

    private MessageAsyncAction()
	{
	}

	private static MessageAsyncAction instance = new MessageAsyncAction();
	public static MessageAsyncAction Create(AsyncTask p_action)
	{
		instance.asyncAction = p_action;
		return instance;
	}

}
