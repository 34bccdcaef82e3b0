/*
 * Runs the file and folder tasks of the async task system through the stub engine loop and checks
 * their results on disk and through their callbacks. Run starts each case from a fresh message
 * dispatcher and engine, adds the GlobalAsyncActions behaviour, which is awoken at once because
 * its object is active, posts each task in a MessageAsyncAction and runs frames until all of them
 * are started and done. TestWorld provides the persistent folder that the paths are built under,
 * and it is disposed at the end of each using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class AsyncFileTests
{
	/// <summary>
	/// Posts the tasks to a GlobalAsyncActions and runs frames until they are done and handled.
	/// </summary>
	private static void Run(params AsyncTask[] p_tasks)
	{
		// Both are reset before every run because a test can call Run several times, and the
		// dispatcher instance and the engine's behaviour list outlive a single run.
		MessageDispatcher.Instance.Destroy();
		EngineLoop.Reset();
		new GameObject("GlobalAsyncActions").AddComponent<GlobalAsyncActions>();
		foreach (AsyncTask l_task in p_tasks)
		{
			MessageDispatcher.Instance.postMessage(MessageAsyncAction.Create(l_task));
		}
		// Array.TrueForAll needs every task to be both started and done, and a false result from
		// RunUntil fails the test.
		Assert.True(Scene.RunUntil(() => Array.TrueForAll(p_tasks, t => t.IsDone() && t.IsStarted()), 10));
		// One more frame runs after the wait, so tasks that became done after that frame's
		// handling are handled before the test reads their results.
		EngineLoop.Frame(0.01f);
	}

	/// <summary>
	/// Waits to be released; once handled, releases the next one and waits until it is done.
	/// </summary>
	private class Step : AsyncTask
	{
		public readonly ManualResetEventSlim release = new ManualResetEventSlim();
		public Step next;
		public int doneCount;

		public override void OnThreadRun()
		{
			release.Wait();
			SetTaskDone(true);
		}

		public override void OnTaskDone()
		{
			++doneCount;
			if (next != null)
			{
				next.release.Set();
				// This spins until next reports done, so next becomes done while the current frame
				// is still handling the done tasks, which is the case the first test checks.
				SpinWait.SpinUntil(next.IsDone);
			}
		}
	}

	[Fact]
	public void ATaskDoneWhileTheFrameHandlesTheDoneOnesIsHandledOnceInTheNextFrame()
	{
		// l_first is released before the run, so it finishes first, and l_late is released only
		// from l_first's OnTaskDone; counts of 1 show that l_late was neither missed nor handled
		// twice.
		Step l_late = new Step();
		Step l_first = new Step { next = l_late };
		l_first.release.Set();
		// l_late comes first in the list, so it is found not done before l_first's OnTaskDone ends it.
		Run(l_late, l_first);
		Assert.Equal(1, l_first.doneCount);
		Assert.Equal(1, l_late.doneCount);
	}

	[Fact]
	public void ThemeFoldersAreListedPersistentFirstWithoutTheOnesBeingDownloaded()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.AddTheme("forest");
			l_world.AddTheme("winter", true, true);
			// The data path is set under the persistent folder, and asian is created only there,
			// as a bare themes folder.
			Application.dataPath = Path.Combine(l_world.persistent, "data");
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "themes", "asian"));
			List<string> l_found = null;
			Run(new AsyncTaskDirectoryListing(AsyncTaskDirectoryListing.TypeOfSearch.LIST_OF_DOWNLOADED_THEMES, l => l_found = l));
			// Forest comes first and asian second, while winter, added with both flags true, is
			// not listed.
			Assert.Equal(new[] { "forest", "asian" }, l_found.ConvertAll(Path.GetFileName));
		}
	}

	[Fact]
	public void DescriptionFilesAreListedWhenTheRegexTakesTheirName()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.AddTheme("forest");
			File.WriteAllText(Path.Combine(l_world.persistent, "themes_descriptions", "notes.json"), "{}");
			// Neither notes.json nor a name with two words between theme_ and _description is
			// expected; the asian file is not written here, so it comes from what TestWorld or
			// AddTheme set up.
			File.WriteAllText(Path.Combine(l_world.persistent, "themes_descriptions", "theme_two_words_description.json"), "{}");
			List<string> l_found = null;
			Run(new AsyncTaskDirectoryListing(AsyncTaskDirectoryListing.TypeOfSearch.LIST_OF_THEME_DESCRIPTION_FILES, l => l_found = l));
			Assert.Equal(new[] { "theme_forest_description.json", "theme_asian_description.json" }, l_found.ConvertAll(Path.GetFileName));
		}
	}

	[Fact]
	public void LinesAndBytesAreWrittenToANewNestedPathAndLinesAppended()
	{
		using (TestWorld l_world = new TestWorld())
		{
			string l_lines = Path.Combine(l_world.persistent, "a", "b", "lines.txt");
			string l_bytes = Path.Combine(l_world.persistent, "c", "d", "bytes.bin");
			bool l_linesOk = false, l_bytesOk = false;
			// Each target sits in folders that do not exist yet, so both tasks must create them.
			Run(new AsyncTaskWriteLinesToFile(new[] { "one", "two" }, l_lines, ok => l_linesOk = ok));
			Run(new AsyncTaskWriteBytesToFile(new byte[] { 1, 2, 3 }, l_bytes, ok => l_bytesOk = ok));
			Assert.True(l_linesOk && l_bytesOk);
			Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(l_lines));
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(l_bytes));
			// A bare file name is a file in the working folder.
			Run(new AsyncTaskWriteLinesToFile(new[] { "three" }, "lines-bare.txt", ok => l_linesOk = ok));
			Assert.True(l_linesOk && File.Exists("lines-bare.txt"));
			File.Delete("lines-bare.txt");

			string l_appended = Path.Combine(l_world.persistent, "e", "queue.txt");
			// Each string carries its own newline and the file ends up as exactly the two strings
			// joined, so appending adds no line break of its own and keeps the earlier content.
			Run(new AsyncTaskAppendLinesToFile(new[] { "first\n" }, l_appended, null));
			Run(new AsyncTaskAppendLinesToFile(new[] { "second\n" }, l_appended, null));
			Assert.Equal("first\nsecond\n", File.ReadAllText(l_appended));
		}
	}

	[Fact]
	public void PlayerStatisticsAreReadBackAndAMissingFileGivesEmptyStatistics()
	{
		using (TestWorld l_world = new TestWorld())
		{
			PlayerStatistics l_written = new PlayerStatistics();
			l_written.InitializeAsDummyForTests(1);
			string l_path = Path.Combine(l_world.persistent, "stats", "p1.txt");
			// A null callback is accepted, and the lines written are the dummy statistics' own
			// string form.
			Run(new AsyncTaskWriteLinesToFile(l_written.ConvertToStrings(), l_path, null));

			string l_player = null;
			PlayerStatistics l_read = null;
			Run(new AsyncTaskReadPlayerStatistics(l_path, "p1", (id, s) => l_player = id, s => l_read = s));
			Assert.Equal("p1", l_player);
			Assert.Equal(l_written.ConvertToStrings(), l_read.ConvertToStrings());

			// No player callback is given, yet the statistics callback still receives an empty set
			// for the missing file, while IsSuccess reports false.
			AsyncTaskReadPlayerStatistics l_missing = new AsyncTaskReadPlayerStatistics(l_path + ".none", "p2", null, s => l_read = s);
			Run(l_missing);
			Assert.Empty(l_read.statistics);
			Assert.False(l_missing.IsSuccess());
		}
	}

	private class LineReader : AsyncTaskReadFromFile
	{
		public readonly List<string> lines = new List<string>();

		public LineReader(string p_path) : base(p_path, null)
		{
		}

		public override bool OnLineRead(string p_line)
		{
			lines.Add(p_line);
			return true;
		}
	}

	[Fact]
	public void AReaderGetsEachLineAndFailsForAMissingFile()
	{
		using (TestWorld l_world = new TestWorld())
		{
			string l_path = Path.Combine(l_world.persistent, "read.txt");
			// The trailing newline gives no empty third line: only alpha and beta are expected.
			File.WriteAllText(l_path, "alpha\nbeta\n");
			LineReader l_reader = new LineReader(l_path);
			Run(l_reader);
			Assert.True(l_reader.IsSuccess());
			Assert.Equal(new[] { "alpha", "beta" }, l_reader.lines);

			LineReader l_missing = new LineReader(l_path + ".none");
			Run(l_missing);
			Assert.False(l_missing.IsSuccess());
		}
	}
}
