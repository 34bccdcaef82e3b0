/*
 * Carries one AudioClip; Create stores it in a single shared static instance, replacing the
 * previous clip.
 */
using UnityEngine;

/// <summary>
/// To play background music.
/// </summary>
public class MessagePlayAudioMusic : IMessage {
	
	public AudioClip audioClip;

	private MessagePlayAudioMusic() 
	{
	}
	
	private static MessagePlayAudioMusic instance = new MessagePlayAudioMusic();
	public static MessagePlayAudioMusic Create(AudioClip p_audioClip)
	{
		instance.audioClip = p_audioClip;
		return instance;
	}

}
