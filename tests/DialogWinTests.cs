/*
 * Tests the end-of-game dialog from the win or loss through local saving, posting to the test
 * server, queueing while that server is down, and the labels shown. TestWorld supplies the folders
 * and an optional server, Start builds the game scene and waits until the player statistics
 * evaluator is ready, and Win sets score and time on MahjongManager before calling the dialog's
 * win handler. Results are read from the UILabel texts, the player's statistics file, the queue
 * file and direct requests to the server.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DialogWinTests : System.IDisposable
{
	private readonly TestWorld world = new TestWorld();
	private Scene scene;
	private DialogWin dialog;

	public void Dispose()
	{
		world.Dispose();
	}

	/// <summary>
	/// xUnit builds a new instance for each test, so world, scene and dialog belong to one test
	/// only; waiting for the evaluator keeps wins from coming before the player's statistics are
	/// read.
	/// </summary>
	private void Start(bool p_withServer)
	{
		if (p_withServer)
		{
			world.StartServer();
		}
		scene = world.StartGame();
		dialog = scene.Find("DialogWin").GetComponent<DialogWin>();
		Assert.True(Scene.RunUntil(() => scene.Find("PlayerStatisticsEvaluator").GetComponent<PlayerStatisticsEvaluator>().IsReady(), 10));
	}

	private string Label(string p_name)
	{
		return scene.Find(p_name).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Builds a won, normal-difficulty entry on asian with the given layout, score and time, used
	/// to seed the server, the queue file or the local statistics.
	/// </summary>
	private static StatisticEntry Won(string p_layout, int p_score, int p_time)
	{
		StatisticEntry l_entry = new StatisticEntry();
		l_entry.SetState(StatisticEntry.State.STATE_WON);
		l_entry.SetDifficulty(StatisticEntry.Difficulty.DIFFICULTY_NORMAL);
		l_entry.SetThemeName("asian");
		l_entry.SetLayoutName(p_layout);
		l_entry.SetScore(p_score);
		l_entry.SetTime(p_time);
		return l_entry;
	}

	private void Win(int p_score, float p_time)
	{
		MahjongManager.Instance.currentScore = p_score;
		MahjongManager.Instance.currentTime = p_time;
		dialog.OnGameIsWon();
	}

	[Fact]
	public void AWonGameIsSavedPostedAndShownWithTheServersBestsAndRanks()
	{
		Start(true);
		WebServerStatsUsingPlayer.State? l_other = null;
		// Another player's 5000 in 100 seconds is posted first, so the server holds a better score
		// and a better time than the win below.
		new WebServerStatsADD_A_GAME_STATISTICS(Won("turtle", 5000, 100), "another player", s => l_other = s).DoUpdate();
		Assert.True(Scene.RunUntil(() => l_other == WebServerStatsUsingPlayer.State.OK_FROM_SERVER, 10));

		// A score of 500 at 400.4 seconds gives a time bonus of 500 and a total of 1,000. The time
		// is saved as 400, shown as 6:40, and both ranks of 2 come from the other player's better
		// result.
		Win(500, 400.4f);
		Assert.Equal("You won on turtle! Score 500, time bonus 500, total 1,000.", Label("RecapText"));
		Assert.True(Scene.RunUntil(() => Label("BottomLabel") == "The scores have been received from the server.", 10));
		Assert.Equal(new[] { "1,000", "6:40", "5,000", "1:40", "2", "2" }, new[] { Label("PlayerScore"), Label("PlayerTime"),
			Label("WorldwideScore"), Label("WorldwideTime"), Label("RankScore"), Label("RankTime") });

		// The player's file holds only this one line, and every field is checked, including the
		// layout CRC, today's date and the grid's seed.
		string l_file = StatisticsManager.GetPlayerStatisticsPath(UserPreferences.GetCurrentPlayerID());
		StatisticEntry l_saved = StatisticEntry.CreateFromString(Assert.Single(File.ReadAllLines(l_file)));
		Assert.Equal(new object[] { StatisticEntry.State.STATE_WON, StatisticEntry.Difficulty.DIFFICULTY_NORMAL, "asian", "turtle", 400, 1000,
			UserPreferences.GetLastLayoutPlayedCRC(), GlobalUtils.GetTodayAsYYYYMMDD(), MahjongManager.Instance.mahjongGrid.getSeed() },
			new object[] { l_saved.GetState(), l_saved.GetDifficulty(), l_saved.GetThemeName(), l_saved.GetLayoutName(), l_saved.GetTime(), l_saved.GetScore(),
			l_saved.GetLayoutDescriptionCRC(), l_saved.GetDate(), l_saved.GetRandom() });
		Assert.NotEqual(0, l_saved.GetLayoutDescriptionCRC());
		Assert.True(Scene.RunUntil(() => Label("BottomLabel") == string.Empty, 5));

		// The best-results request fails after this answer: the labels come from the kept one.
		world.server.Stop();
		// Setting these labels to old shows that the values that come back, rank 2 and 1:40, are
		// written from the kept answer.
		dialog.rankScore.text = dialog.worldwideTime.text = "old";
		typeof(DialogWin).GetMethod("OnPlayerStatisticsPostedToWebsite", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(dialog, new object[] { WebServerStatsUsingPlayer.State.OK_FROM_SERVER });
		Assert.True(Scene.RunUntil(() => Label("BottomLabel") == "The scores shown are the last ones received.", 10));
		Assert.Equal(new[] { "2", "1:40" }, new[] { Label("RankScore"), Label("WorldwideTime") });
	}

	[Fact]
	public void AWonGameWithTheServerDownIsQueuedAndShownFromLocalStatistics()
	{
		Start(false);
		Win(700, 100);
		// With no server the post fails, and the flag and the queue file are each waited for
		// separately.
		Assert.True(Scene.RunUntil(() => WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData, 10));
		Assert.True(Scene.RunUntil(() => File.Exists(GlobalUtils.GetStatisticsToSendLatterOnPath()), 10));
		string l_queued = File.ReadAllText(GlobalUtils.GetStatisticsToSendLatterOnPath());
		// The queued line is the player ID followed by the entry; 700 points at 100 seconds ends
		// as time 100, total 2100 and then the seed.
		Assert.StartsWith(UserPreferences.GetCurrentPlayerID() + "$0$0$1$asian$turtle$", l_queued);
		Assert.EndsWith("$100$2100$" + MahjongManager.Instance.mahjongGrid.getSeed() + "\n", l_queued);
		Assert.Equal("No connection: your result will be sent later on.", Label("BottomLabel"));
		// Only the player's own values come from the local statistics, and every server value
		// shows a dash.
		Assert.Equal(new[] { "2,100", "1:40", "-", "-", "-", "-" }, new[] { Label("PlayerScore"), Label("PlayerTime"),
			Label("WorldwideScore"), Label("WorldwideTime"), Label("RankScore"), Label("RankTime") });
	}

	[Fact]
	public void AWinBeforeThePlayersStatisticsAreReadIsKeptWithTheNextOne()
	{
		Recorder<MessageAsyncAction> l_reads = new Recorder<MessageAsyncAction>(m => m.asyncAction is AsyncTaskReadPlayerStatistics);
		scene = world.StartGame();
		dialog = scene.Find("DialogWin").GetComponent<DialogWin>();
		PlayerStatisticsEvaluator l_evaluator = scene.Find("PlayerStatisticsEvaluator").GetComponent<PlayerStatisticsEvaluator>();
		// This waits only for the read to be posted and then checks that the evaluator is not
		// ready yet, so the win below arrives before the statistics are read.
		Assert.True(Scene.RunUntil(() => l_reads.seen.Contains(true), 1));
		Assert.False(l_evaluator.IsReady());
		Win(700, 100);
		string l_file = StatisticsManager.GetPlayerStatisticsPath(UserPreferences.GetCurrentPlayerID());
		// The first win is written once the evaluator is ready and the second adds a second line;
		// the bests combine both, with 2100 and 100 seconds coming from the first win.
		Assert.True(Scene.RunUntil(() => l_evaluator.IsReady() && File.Exists(l_file) && File.ReadAllLines(l_file).Length == 1, 10));
		Win(10, 900);
		Assert.True(Scene.RunUntil(() => File.Exists(l_file) && File.ReadAllLines(l_file).Length == 2, 10));
		Assert.Equal(new[] { 2100, 100 }, new[] {
			l_evaluator.GetLayoutBestScore("asian", "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, StatisticEntry.Difficulty.DIFFICULTY_NORMAL),
			l_evaluator.GetLayoutBestTime("asian", "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, StatisticEntry.Difficulty.DIFFICULTY_NORMAL) });
	}

	/// <summary>
	/// Asks the server directly for a player's best and rank on asian and turtle at normal
	/// difficulty, waits for the OK and returns the parsed answer.
	/// </summary>
	private WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT.ReadTask ServerBests(string p_player)
	{
		WebServerStatsUsingPlayer.State? l_state = null;
		WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT l_request = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(
			StatisticEntry.Difficulty.DIFFICULTY_NORMAL, "asian", "turtle", p_player, s => l_state = s);
		l_request.DoUpdate();
		Assert.True(Scene.RunUntil(() => l_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER, 10));
		return l_request.readTask;
	}

	[Fact]
	public void WinsQueuedWhileTheServerIsDownAreUploadedOnceItAnswersAtTheNextStart()
	{
		Start(false);
		string l_queue = GlobalUtils.GetStatisticsToSendLatterOnPath();
		Win(700, 100);
		Assert.True(Scene.RunUntil(() => File.Exists(l_queue) && File.ReadAllLines(l_queue).Length == 1, 10));
		Win(10, 900);
		Assert.True(Scene.RunUntil(() => File.ReadAllLines(l_queue).Length == 2, 10));

		// The server now runs, and the dispatcher and engine are reset so that StartGame acts as
		// the program's next start, while the queue file is kept.
		world.StartServer();
		MessageDispatcher.Instance.Destroy();
		EngineLoop.Reset();
		Recorder<MessageSendingOfflineScoreToServer> l_progress = new Recorder<MessageSendingOfflineScoreToServer>(m => m.current + "/" + m.total);
		world.StartGame();
		Assert.True(Scene.RunUntil(() => l_progress.seen.Count == 2, 10));
		// There is one progress message for each queued line, in order, and afterwards the queue
		// file is emptied rather than deleted and the flag is cleared.
		Assert.Equal(new object[] { "1/2", "2/2" }, l_progress.seen);
		Assert.Equal(string.Empty, File.ReadAllText(l_queue));
		Assert.False(WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData);
		WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT.ReadTask l_bests = ServerBests(UserPreferences.GetCurrentPlayerID());
		Assert.Equal(new[] { 2100, 100 }, new[] { l_bests.playerScore, l_bests.playerTime });
	}

	[Fact]
	public void AQueuedLineThatTheServerRefusesStaysQueued()
	{
		// Each line is a player ID, a $ and the entry's string form; the second line has an empty
		// ID, and it is the one expected to stay queued.
		string l_taken = "player 1$" + Won("turtle", 300, 200);
		string l_refused = "$" + Won("turtle", 400, 300);
		// The file is written before Start so that the queued lines are uploaded at start, with
		// the server up.
		File.WriteAllText(GlobalUtils.GetStatisticsToSendLatterOnPath(), l_taken + "\n" + l_refused + "\n");
		Start(true);
		Assert.True(Scene.RunUntil(() => File.ReadAllText(GlobalUtils.GetStatisticsToSendLatterOnPath()) == l_refused + "\n", 10));
		Assert.True(WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData);
		// The accepted line reached the server under player 1.
		Assert.Equal(300, ServerBests("player 1").playerScore);
	}

	[Fact]
	public void ALostGameShowsLocalStatisticsAndSavesNothing()
	{
		Start(false);
		string l_player = UserPreferences.GetCurrentPlayerID();
		// This entry is seeded straight into the local statistics: 4200 in 65 seconds shows as
		// 4,200 and 1:05.
		StatisticsManager.Instance.AddPlayerStatisticEntry(l_player, Won("turtle", 4200, 65));
		MahjongManager.Instance.currentScore = 300;
		dialog.OnGameIsLost();
		// A condition that is never true makes RunUntil run for its whole limit, giving any saving
		// time to happen; the result is ignored.
		Scene.RunUntil(() => false, 1);
		Assert.Equal("You lost on turtle.", Label("RecapText"));
		Assert.Equal(new[] { "4,200", "1:05", "-", "-", "-", "-" }, new[] { Label("PlayerScore"), Label("PlayerTime"),
			Label("WorldwideScore"), Label("WorldwideTime"), Label("RankScore"), Label("RankTime") });
		Assert.False(File.Exists(StatisticsManager.GetPlayerStatisticsPath(l_player)));
		Assert.False(File.Exists(GlobalUtils.GetStatisticsToSendLatterOnPath()));
	}

	/// <summary>
	/// At 100 seconds a score of 100 gets a bonus of 200, and at 1000 seconds the bonus is 0.
	/// </summary>
	[Theory]
	[InlineData(100, 100, "You won on turtle! Score 100, time bonus 200, total 300.")]
	[InlineData(100, 1000, "You won on turtle! Score 100, time bonus 0, total 100.")]
	public void AGameUnder1000SecondsGetsATimeBonus(int p_score, float p_time, string p_recap)
	{
		Start(false);
		Win(p_score, p_time);
		Assert.Equal(p_recap, Label("RecapText"));
	}

	[Fact]
	public void TheButtonsDealTheSameLayoutOpenTheLayoutsOrLoadTheFirstNotWon()
	{
		Start(false);
		MahjongGrid l_grid = MahjongManager.Instance.mahjongGrid;
		// Play same deals a new grid on the same layout without opening the theme dialog.
		dialog.OnButtonPlaySame();
		Assert.False(scene.Find("ChangeThemeDialog").activeSelf);
		Assert.NotSame(l_grid, MahjongManager.Instance.mahjongGrid);
		Assert.Equal("turtle", UserPreferences.GetLastLayoutPlayedName());

		dialog.OnButtonPlayNext();
		Assert.True(scene.Find("ChangeLayoutDialog").activeSelf);

		// Winning turtle first makes fortress, at index 1, the first layout not yet won.
		Win(10, 10);
		dialog.OnButtonPlayNextAuto();
		Assert.Equal("fortress", UserPreferences.GetLastLayoutPlayedName());
		Assert.Equal(1, UserPreferences.GetLastLayoutPlayedIndex());

		foreach (string l_layout in new[] { "fortress", "bridge", "pyramid" })
		{
			StatisticsManager.Instance.AddPlayerStatisticEntry(UserPreferences.GetCurrentPlayerID(), Won(l_layout, 1, 1));
		}
		// The caches are cleared so the entries added straight to StatisticsManager are seen; with
		// fortress, bridge and pyramid also won, the next automatic play loads nothing and the
		// grid stays the same object.
		scene.Find("PlayerStatisticsEvaluator").GetComponent<PlayerStatisticsEvaluator>().ClearCaches();
		l_grid = MahjongManager.Instance.mahjongGrid;
		dialog.OnButtonPlayNextAuto();
		Assert.Same(l_grid, MahjongManager.Instance.mahjongGrid);
		Assert.Equal("fortress", UserPreferences.GetLastLayoutPlayedName());
	}
}
