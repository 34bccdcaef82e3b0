using UnityEngine;
using System;
using System.Xml;

/// <summary>
/// A request to the score server made for a player. DoUpdate posts it; the callback gets how it
/// went once the server answered.
/// </summary>
public abstract class WebServerStatsUsingPlayer
{
	public enum State
	{
		OK_FROM_SERVER,
		OK_FROM_CACHE,
		NOK_NO_INTERNET,
		NOK_PLAYER_NOT_CREATED
	}

	private Action<State> onStateReady;

	protected WebServerStatsUsingPlayer(Action<State> p_onStateReady)
	{
		onStateReady = p_onStateReady;
	}

	public void DoUpdate()
	{
		MessageDispatcher.Instance.postMessage(CreateRequest(OnRequestSucceeded, OnRequestFailed));
	}

	protected abstract MessageWebServer CreateRequest(Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure);

	/// <summary>
	/// Reads the answer's document; the root's status attribute says whether the player exists.
	/// </summary>
	protected virtual State OnAnswer(XmlElement p_root)
	{
		return State.OK_FROM_SERVER;
	}

	protected virtual State OnNoAnswer()
	{
		return State.NOK_NO_INTERNET;
	}

	private void OnRequestSucceeded(MessageWebServer p_msg)
	{
		State l_state;
		try
		{
			XmlDocument l_document = new XmlDocument();
			l_document.LoadXml(p_msg.result);
			l_state = (l_document.DocumentElement.GetAttribute("status") == "player_not_created")
				? State.NOK_PLAYER_NOT_CREATED : OnAnswer(l_document.DocumentElement);
		}
		catch (XmlException e)
		{
			Debug.LogWarning("Bad answer from the web server: " + e.Message);
			l_state = OnNoAnswer();
		}
		Answer(l_state);
	}

	private void OnRequestFailed(MessageWebServer p_msg)
	{
		Answer(OnNoAnswer());
	}

	private void Answer(State p_state)
	{
		if (onStateReady != null)
		{
			onStateReady(p_state);
		}
	}
}
