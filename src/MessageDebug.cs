/*
 * Builds debug messages that also log their text to the Unity console the moment they are created.
 * Each factory method logs, then writes the type and text into one shared static instance and
 * returns it, so a later call overwrites what an earlier caller still holds.
 */
using UnityEngine;

/// <summary>
/// Debug messages, can be fatal, error, warning or verbose messages. They will appear in the output host console
/// of Unity3D.
/// </summary>
public class MessageDebug : IMessage 
{
	public enum DebugType 
	{
		FATAL, 
		ERROR,
		WARNING,
		VERBOSE,
		REMOVE_ALL,
		REMOVE_ALL_FATAL,
		REMOVE_ALL_ERROR,
		REMOVE_ALL_WARNING,
		REMOVE_ALL_VERBOSE,
		REMOVE_FATAL,
		REMOVE_ERROR,
		REMOVE_WARNING,
		REMOVE_VERBOSE
	}
	
	public DebugType type;
	public string text;
	
	private MessageDebug() 
	{
	}

	public DebugType GetDebugType() 
	{
		return type;
	}
	
	private static MessageDebug instance = new MessageDebug();
	public static MessageDebug CreateFatal(string p_text) 
	{
		// Fatal and error go through Debug.LogError, while warning and verbose go through
		// Debug.Log.
		Debug.LogError(p_text);
		return Create(DebugType.FATAL, p_text);
	}
	
	public static MessageDebug CreateError(string p_text) 
	{
		Debug.LogError(p_text);
		return Create(DebugType.ERROR, p_text);
	}

	public static MessageDebug CreateWarning(string p_text) 
	{
		Debug.Log(p_text);
		return Create(DebugType.WARNING, p_text);
	}
	
	public static MessageDebug CreateVerbose(string p_text) 
	{
		Debug.Log(p_text);
		return Create(DebugType.VERBOSE, p_text);
	}
	
	private static MessageDebug Create(DebugType p_type, string p_text) 
	{
		instance.type = p_type;
		instance.text = p_text;
		
		return instance;
	}
}
