/*
 * Pairs an AudioClip with a TYPE category; Create overwrites one shared static instance and
 * returns it, so the message reflects only the most recent call.
 */
using UnityEngine;

/// <summary>
/// To play fx
/// </summary>
public class MessagePlayAudioFx : IMessage 
{
	public enum TYPE
	{
		STANDARD_FX = 0,
		MOUSE_OVER_TILE_FX = 1,
		TILE_ASSOCIATION_FX = 2,
        BACKGROUND_FX = 3
	}

	public AudioClip audioClip;
	public TYPE type;

	private MessagePlayAudioFx()
	{
	}

	private static MessagePlayAudioFx instance = new MessagePlayAudioFx();
	public static MessagePlayAudioFx Create(AudioClip p_audioClip, TYPE p_type)
	{
		instance.audioClip = p_audioClip;
		instance.type = p_type;
		return instance;
	}
}
