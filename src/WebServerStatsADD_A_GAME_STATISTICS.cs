using System;

/// <summary>
/// Posts one played game of the player to the score server.
/// </summary>
public class WebServerStatsADD_A_GAME_STATISTICS : WebServerStatsUsingPlayer
{
	public StatisticEntry entry { get; private set; }
	private string playerID;

	public WebServerStatsADD_A_GAME_STATISTICS(StatisticEntry p_entry, string p_playerID, Action<State> p_onStateReady) : base(p_onStateReady)
	{
		entry = p_entry;
		playerID = p_playerID;
	}

	protected override MessageWebServer CreateRequest(Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
	{
		return MessageWebServer.CreateAddAGameStatistics(playerID, entry, p_onSuccess, p_onFailure);
	}
}
