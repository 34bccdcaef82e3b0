/*
 * Carries no data; Create always returns the same static instance, so observers see only its type.
 */
using UnityEngine;

public class MessageLightingOffsetForBumpChanged : IMessage {

	private MessageLightingOffsetForBumpChanged()
	{
	}

	private static MessageLightingOffsetForBumpChanged instance = new MessageLightingOffsetForBumpChanged();
	public static MessageLightingOffsetForBumpChanged Create()
	{
		return instance;
	}
}
