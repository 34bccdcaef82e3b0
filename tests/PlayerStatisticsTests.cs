/*
 * Tests writing player statistics as one string per entry and reading them back, the stop at the
 * first bad line, and how the evaluator picks best scores and times, counts medal layouts and sums
 * playing time over a list of entries, giving -1 where no entry matches.
 */
using UnityEngine;
using Xunit;

public class PlayerStatisticsTests
{
	/// <summary>
	/// Builds a single-player entry; difficulty defaults to normal, the one the evaluator queries
	/// below use.
	/// </summary>
	private static StatisticEntry Entry(string p_theme, string p_layout, StatisticEntry.State p_state, int p_score, int p_time,
		StatisticEntry.Difficulty p_difficulty = StatisticEntry.Difficulty.DIFFICULTY_NORMAL)
	{
		StatisticEntry l_entry = new StatisticEntry();
		l_entry.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
		l_entry.SetState(p_state);
		l_entry.SetDifficulty(p_difficulty);
		l_entry.SetThemeName(p_theme);
		l_entry.SetLayoutName(p_layout);
		l_entry.SetScore(p_score);
		l_entry.SetTime(p_time);
		return l_entry;
	}

	[Fact]
	public void EntriesGoToStringsAndBack()
	{
		PlayerStatistics l_written = new PlayerStatistics();
		l_written.InitializeAsDummyForTests(7);
		l_written.AddEntry(Entry("asian", "turtle", StatisticEntry.State.STATE_WON, 1500, 300));

		PlayerStatistics l_read = new PlayerStatistics();
		// Joined with newlines, the strings form the file text CreateFromFileContent reads, so
		// converting the reread list must give the same strings.
		Assert.True(l_read.CreateFromFileContent(string.Join("\n", l_written.ConvertToStrings())));
		Assert.Equal(l_written.ConvertToStrings(), l_read.ConvertToStrings());
		Assert.Equal(1500, l_read.statistics[3].GetScore());
		Assert.Equal("turtle", l_read.statistics[3].GetLayoutName());
	}

	[Fact]
	public void ABadLineStopsTheLoad()
	{
		string l_good = Entry("asian", "turtle", StatisticEntry.State.STATE_WON, 10, 20).ToString();
		PlayerStatistics l_read = new PlayerStatistics();
		// The middle line is not one an entry's ToString makes; loading returns false there and
		// never reaches the third line.
		Assert.False(l_read.CreateFromFileContent(l_good + "\n0$0$1$asian$turtle$x$0$0$0$0\n" + l_good));
		// Only the first good line was kept.
		Assert.Single(l_read.statistics);
	}

	[Fact]
	public void AnEntryStringThatToStringDidNotMakeGivesNull()
	{
		// Nine $-separated fields, then ten with a 9 in the second field, then an empty string:
		// each must give null.
		Assert.Null(StatisticEntry.CreateFromString("0$0$1$asian$turtle$0$0$0$0"));
		Assert.Null(StatisticEntry.CreateFromString("0$9$1$asian$turtle$0$0$0$0$0"));
		Assert.Null(StatisticEntry.CreateFromString(string.Empty));
	}

	[Fact]
	public void TheEvaluatorGivesBestsMedalsAndTotalTimeAndMinusOneWhereNothingMatches()
	{
		PlayerStatistics l_statistics = new PlayerStatistics();
		l_statistics.AddEntry(Entry("asian", "turtle", StatisticEntry.State.STATE_WON, 1000, 300));
		l_statistics.AddEntry(Entry("asian", "turtle", StatisticEntry.State.STATE_WON, 800, 200));
		l_statistics.AddEntry(Entry("asian", "bridge", StatisticEntry.State.STATE_WON, 1200, 500));
		l_statistics.AddEntry(Entry("asian", "bridge", StatisticEntry.State.STATE_LOST, 5000, 50));
		l_statistics.AddEntry(Entry("forest", "a", StatisticEntry.State.STATE_WON, 9000, 100, StatisticEntry.Difficulty.DIFFICULTY_NOVICE));
		PlayerStatisticsEvaluator l_evaluator = new GameObject("Evaluator").AddComponent<PlayerStatisticsEvaluator>();
		l_evaluator.Initialize(l_statistics);
		StatisticEntry.Mode l_single = StatisticEntry.Mode.MODE_SINGLE_PLAYER;
		StatisticEntry.State l_won = StatisticEntry.State.STATE_WON;
		StatisticEntry.Difficulty l_normal = StatisticEntry.Difficulty.DIFFICULTY_NORMAL;

		// Turtle has won normal entries scored 1000 and 800, so 1000 is the best; its best time is
		// the lower one, 200 against 300.
		Assert.Equal(1000, l_evaluator.GetLayoutBestScore("asian", "turtle", l_single, l_won, l_normal));
		Assert.Equal(200, l_evaluator.GetLayoutBestTime("asian", "turtle", l_single, l_won, l_normal));
		// Bridge's won 1200 beats turtle's 1000; the lost 5000 is left out by the state filter.
		Assert.Equal(1200, l_evaluator.GetThemeBestScore("asian", l_single, l_won, l_normal));
		// Turtle and bridge are the asian layouts with normal entries; the forest entry is novice.
		Assert.Equal(2, l_evaluator.GetCountOfLayoutsDoneForMedals("asian", l_normal));
		// The total adds every entry's time whatever its state or difficulty: 300 + 200 + 500 + 50
		// + 100 = 1150.
		Assert.Equal(1150, l_evaluator.GetTotalPlayingTime());
		Assert.Equal(-1, l_evaluator.GetLayoutBestScore("asian", "pyramid", l_single, l_won, l_normal));
		// Forest layout a has only a novice entry, so a normal query matches nothing.
		Assert.Equal(-1, l_evaluator.GetLayoutBestTime("forest", "a", l_single, l_won, l_normal));
		Assert.Equal(-1, l_evaluator.GetThemeBestScore("winter", l_single, l_won, l_normal));

		// An entry added later is seen once the caches are cleared.
		l_statistics.AddEntry(Entry("asian", "turtle", StatisticEntry.State.STATE_WON, 3000, 400));
		l_evaluator.ClearCaches();
		Assert.Equal(3000, l_evaluator.GetLayoutBestScore("asian", "turtle", l_single, l_won, l_normal));
		// However often the caches are cleared, a layout's result is not taken for an unknown one's.
		for (int l_i = 0; l_i < 8192; ++l_i)
		{
			l_evaluator.ClearCaches();
			Assert.Equal(-1, l_evaluator.GetLayoutBestScore("asian", "pyramid", l_single, l_won, l_normal));
			Assert.Equal(3000, l_evaluator.GetLayoutBestScore("asian", "turtle", l_single, l_won, l_normal));
		}
	}
}
