/*
 * Carries current and total counts; Create writes both into one shared static instance and returns
 * it, taking total first among its arguments.
 */
using UnityEngine;

public class MessageSendingOfflineScoreToServer : IMessage
{
    public int total;
    public int current;

	private MessageSendingOfflineScoreToServer()
	{
	}
	
	private static MessageSendingOfflineScoreToServer instance = new MessageSendingOfflineScoreToServer();
	public static MessageSendingOfflineScoreToServer Create(int p_total, int p_current)
	{
        instance.current = p_current;
        instance.total = p_total;
		return instance;
	}
}
