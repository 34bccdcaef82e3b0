using System;
using UnityEngine;

/// <summary>
/// To send requests to the web server, isConnectionToTheServerWorked must be 
/// set to true (else, default values are used). Parameters are not in the right order because a function is
/// used to create the request, so you don't need to know how is made the request and what parameters are required.
/// 
/// The functions to create the requests are private constructor. So, it is not
/// possible to do something like MessageWebServer msg = new MessageWebServer(MessageWebServer.Type.TYPE_PING, onSucces);
/// you must use functions like CreatePing.
/// 
/// The web server returns a full XML document. It is parsed by WebServerRequest or WebServerRequestCacheable. PHP layer
/// can create BAD XML (accent), so we use TinyString() function from WWWUtils to strip bad caracters. I tried the opposite with
/// HTMLUtils.Decode(); function, but some characters are not accepted by the XML parser (i used the c# xmldocument). We don't want
/// too much requests to the server, so we cache the result of the web server (by default). There is also a class 
/// CacheForWebServerRequest that should be used when the web server result must never be cache (tracking, ranking for example).
/// 
/// To create a new request process:
///  - Add a message to parse (add function to create request with required parameters)
///  - Add a WebServerRequest for this new message
///  - Little change to ComputeRequest in WebServerManager.cs. 
/// </summary>
public class MessageWebServer : IMessage {

    /// <summary>
    /// Explicit numeric values with gaps. Keep them unchanged if other code matches on these
    /// numbers.
    /// </summary>
    public enum Type
    {
        // World ranking
        TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES = 3,

        // Get results with params
        TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT = 11,
        TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUTS_OF_GIVEN_MEDAL = 12,
        TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME = 15,

        // Creates or updates a player
        TYPE_CREATE_PLAYER = 16,
        TYPE_UPDATE_PLAYER = 17,

        // Saves game session
        TYPE_ADD_A_GAME_STATISTICS = 18,
        TYPE_ADD_GAME_SESSION = 19,

        // Only for update player that can be very long. No another thing can be done with the player until it is down. 
        // This is why we can abort the connexion.
        ABORT_UPDATE_PLAYER_WORLD_RANKING_FROM_SERVER = 20
    }

	public Type type;
    public string url;
    public WWWForm wwwForm;

    public Action<MessageWebServer> onSuccess;
    public Action<MessageWebServer> onFailure;

    /// <summary>
    /// Not set by the constructor. It is filled in later, along with isConnectionToTheServerWorked,
    /// before the callbacks run.
    /// </summary>
    public string result;
	public bool isConnectionToTheServerWorked;

    /// <summary>
    /// Unlike the other messages, each request is a new object, so several can be in flight at once
    /// without sharing state.
    /// </summary>
    protected MessageWebServer(Type p_type, string p_url, WWWForm p_wwwForm, Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        type = p_type;
        url = p_url;
        wwwForm = p_wwwForm;

        onSuccess = p_onSuccess;
        onFailure = p_onFailure;
    }

    private static MessageWebServer Create(Type p_type, string[] p_fields, Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        WWWForm l_form = new WWWForm();
        l_form.AddField("type", (int)p_type);
        for (int l_i = 0; l_i < p_fields.Length; l_i += 2)
        {
            l_form.AddField(p_fields[l_i], p_fields[l_i + 1]);
        }
        return new MessageWebServer(p_type, GlobalUtils.SCORE_SERVER_ADDRESS, l_form, p_onSuccess, p_onFailure);
    }

    public static MessageWebServer CreateAddGameSession(string p_uniqueIdentifier, Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        return Create(Type.TYPE_ADD_GAME_SESSION, new string[] { "uid", p_uniqueIdentifier }, p_onSuccess, p_onFailure);
    }

    public static MessageWebServer CreateAddAGameStatistics(string p_playerID, StatisticEntry p_entry, Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        return Create(Type.TYPE_ADD_A_GAME_STATISTICS, new string[] { "player", p_playerID, "entry", p_entry.ToString() }, p_onSuccess, p_onFailure);
    }

    public static MessageWebServer CreatePlayerBestAndRankScoreAndTimeForLayout(string p_playerID, StatisticEntry.Difficulty p_difficulty, string p_theme, string p_layout,
        Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        return Create(Type.TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT,
            new string[] { "player", p_playerID, "difficulty", ((int)p_difficulty).ToString(), "theme", p_theme, "layout", p_layout }, p_onSuccess, p_onFailure);
    }
}
