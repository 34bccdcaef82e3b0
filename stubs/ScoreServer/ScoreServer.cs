// Stand-in for the game's web server: a small HTTP server on loopback that answers the requests
// that the game sends (MessageWebServer.Type, in the "type" form field). It counts game sessions,
// stores the statistics posted to it, and answers a player's best score and time on a layout, the
// world's best and the player's rank in both, computed from what it stored. A request of another
// type gets an error answer (400). Each request is printed with its type and its answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class ScoreServer
{
	private const string TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT = "11";
	private const string TYPE_ADD_A_GAME_STATISTICS = "18";
	private const string TYPE_ADD_GAME_SESSION = "19";

	/// <summary>
	/// A stored game: the fields of the posted entry (mode, state, difficulty, theme, layout, crc,
	/// date, time, score, random), with the player.
	/// </summary>
	private class Game
	{
		public string player;
		public string[] fields;
	}

	private readonly HttpListener listener = new HttpListener();
	private readonly List<Game> games = new List<Game>();
	private int gameSessionCount;

	public int GameSessionCount
	{
		get { lock (games) { return gameSessionCount; } }
	}

	public ScoreServer(int p_port)
	{
		listener.Prefixes.Add("http://127.0.0.1:" + p_port + "/");
		listener.Prefixes.Add("http://localhost:" + p_port + "/");
	}

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	public static void Main(string[] p_args)
	{
		int l_port = p_args.Length > 0 ? int.Parse(p_args[0]) : 8085;
		ScoreServer l_server = new ScoreServer(l_port);
		l_server.Start();
		Console.WriteLine("Score server on http://localhost:" + l_port + "/ (Ctrl+C to stop)");
		Thread.Sleep(Timeout.Infinite);
	}

	private void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext l_context;
			try
			{
				l_context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string l_body = new StreamReader(l_context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			System.Collections.Specialized.NameValueCollection l_form = HttpUtility.ParseQueryString(l_body);
			string l_answer = Answer(l_form);
			Console.WriteLine("type " + l_form["type"] + ": " + (l_answer ?? "unknown type, error 400"));
			byte[] l_bytes = Encoding.UTF8.GetBytes(l_answer ?? string.Empty);
			l_context.Response.StatusCode = l_answer == null ? 400 : 200;
			l_context.Response.ContentType = "text/xml";
			l_context.Response.OutputStream.Write(l_bytes, 0, l_bytes.Length);
			l_context.Response.Close();
		}
	}

	private string Answer(System.Collections.Specialized.NameValueCollection p_form)
	{
		lock (games)
		{
			switch (p_form["type"])
			{
				case TYPE_ADD_GAME_SESSION:
					gameSessionCount++;
					return "<result status=\"ok\"/>";
				case TYPE_ADD_A_GAME_STATISTICS:
					string[] l_fields = (p_form["entry"] ?? string.Empty).Split('$');
					if (string.IsNullOrEmpty(p_form["player"]) || l_fields.Length != 10)
					{
						return "<result status=\"player_not_created\"/>";
					}
					games.Add(new Game { player = p_form["player"], fields = l_fields });
					return "<result status=\"ok\"/>";
				case TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT:
					return BestAndRank(p_form["player"], p_form["difficulty"], p_form["theme"], p_form["layout"]);
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// Over the single-player won games of the layout: each player's best score (highest) and best
	/// time (lowest); the rank is 1 plus the count of players who did better; -1 where none.
	/// </summary>
	private string BestAndRank(string p_player, string p_difficulty, string p_theme, string p_layout)
	{
		var l_players = games.Where(g => g.fields[0] == "0" && g.fields[1] == "0" && g.fields[2] == p_difficulty
				&& g.fields[3] == p_theme && g.fields[4] == p_layout)
			.GroupBy(g => g.player)
			.ToDictionary(p => p.Key, p => new int[] { p.Max(g => int.Parse(g.fields[8])), p.Min(g => int.Parse(g.fields[7])) });
		int[] l_mine;
		bool l_played = l_players.TryGetValue(p_player ?? string.Empty, out l_mine);
		StringBuilder l_xml = new StringBuilder("<result status=\"ok\">");
		Append(l_xml, "playerScore", l_played ? l_mine[0] : -1);
		Append(l_xml, "bestScore", l_players.Count > 0 ? l_players.Values.Max(v => v[0]) : -1);
		Append(l_xml, "rankScore", l_played ? 1 + l_players.Values.Count(v => v[0] > l_mine[0]) : -1);
		Append(l_xml, "playerTime", l_played ? l_mine[1] : -1);
		Append(l_xml, "bestTime", l_players.Count > 0 ? l_players.Values.Min(v => v[1]) : -1);
		Append(l_xml, "rankTime", l_played ? 1 + l_players.Values.Count(v => v[1] < l_mine[1]) : -1);
		return l_xml.Append("</result>").ToString();
	}

	private static void Append(StringBuilder p_xml, string p_name, int p_value)
	{
		p_xml.Append('<').Append(p_name).Append('>').Append(p_value).Append("</").Append(p_name).Append('>');
	}
}
