using System;

/// <summary>
/// Tells the score server that a game session started on this install.
/// </summary>
public class WebServerStatsADD_GAME_SESSION : WebServerStatsUsingPlayer
{
	public WebServerStatsADD_GAME_SESSION() : base(null)
	{
	}

	protected override MessageWebServer CreateRequest(Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
	{
		return MessageWebServer.CreateAddGameSession(UserPreferences.GetUniqueIdentifier(), p_onSuccess, p_onFailure);
	}
}
