/*
 * Tests game starts on a fresh or reused persistent path: first-launch setup, keeping player and
 * theme on a second launch, fallbacks when the saved theme is gone or fails, clearing downloaded
 * themes on a version change, quitting, and the host's line-by-line command input.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Swaps Console.Out for a synchronized StringWriter while the action runs and restores the
	/// previous writer in finally, so an exception inside still leaves the console as it was.
	/// </summary>
	private static string Capture(Action p_action)
	{
		TextWriter l_console = Console.Out;
		StringWriter l_output = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(l_output));
		try
		{
			p_action();
		}
		finally
		{
			Console.SetOut(l_console);
		}
		return l_output.ToString();
	}

	[Fact]
	public void AFirstLaunchMakesThePlayersLoadsTheThemeOpensTheDialogAndCountsASession()
	{
		using (TestWorld l_world = new TestWorld())
		{
			ScoreServer l_server = l_world.StartServer();
			// Attached before the start so the splash message posted during it is caught.
			Recorder<MessageHideSplashScreen> l_splash = new Recorder<MessageHideSplashScreen>(m => m);
			Scene l_scene = l_world.StartGame();

			Assert.True(UserPreferences.IsFirstTimeGameLaunched());
			Assert.Equal(UserPreferences.VERSION, UserPreferences.GetVersion());
			Assert.True(UserPreferences.IsUniqueIdentifierSet());
			Assert.NotNull(UserPreferences.GetCurrentPlayerID());
			Assert.Equal("asian", ThemeManager.Instance.GetThemeName());
			Assert.True(l_scene.Find("ChangeThemeDialog").activeSelf);
			Assert.Single(l_splash.seen);
			// The session reaches the server some time after the start, so frames run until the
			// count is 1, up to the limit.
			Assert.True(Scene.RunUntil(() => l_server.GameSessionCount == 1, 10));
			Assert.Empty(l_world.errors);
		}
	}

	[Fact]
	public void ASecondLaunchKeepsThePlayerAndTheThemeAndOpensTheDialogAgain()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.AddTheme("forest");
			// Storing the current version first keeps the start off the new-version path, which
			// deletes downloaded themes.
			UserPreferences.SetVersionIntoRegistry();
			UserPreferences.SetCurrentTheme("forest");
			l_world.StartGame();
			string l_player = UserPreferences.GetCurrentPlayerID();

			// Restart keeps the persistent path and preferences but resets the dispatcher and loop
			// and builds the scene again.
			Scene l_scene = l_world.Restart();
			Assert.False(UserPreferences.IsFirstTimeGameLaunched());
			Assert.Equal(l_player, UserPreferences.GetCurrentPlayerID());
			Assert.Equal("forest", ThemeManager.Instance.GetThemeName());
			Assert.True(l_scene.Find("ChangeThemeDialog").activeSelf);
		}
	}

	[Fact]
	public void ASavedThemeThatNoLongerExistsGivesTheFirstAvailableOneSavedAsCurrent()
	{
		using (TestWorld l_world = new TestWorld())
		{
			UserPreferences.SetCurrentTheme("vanished");
			l_world.StartGame();
			Assert.Equal("asian", ThemeManager.Instance.GetThemeName());
			Assert.Equal("asian", UserPreferences.GetCurrentTheme());
		}
	}

	[Fact]
	public void AFailedFirstThemeLoadFallsBackToTheDefaultTheme()
	{
		using (TestWorld l_world = new TestWorld())
		{
			// Without a bundle the broken theme's load fails and the start then loads the built-in
			// one: first false, then true.
			l_world.AddTheme("broken", false);
			UserPreferences.SetVersionIntoRegistry();
			UserPreferences.SetCurrentTheme("broken");
			Recorder<MessageThemeLoaded> l_loaded = new Recorder<MessageThemeLoaded>(m => m.isSuccess);
			l_world.StartGame();
			Assert.Equal(new object[] { false, true }, l_loaded.seen);
			Assert.Equal("asian", ThemeManager.Instance.GetThemeName());
		}
	}

	[Fact]
	public void ANewVersionDeletesTheDownloadedThemesAndAsksForRegistrationAgain()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.AddTheme("forest");
			// A stored version unlike the current one sends the start down the new-version path.
			PlayerPrefs.SetString("version", "0.9");
			l_world.StartGame();
			Assert.False(Directory.Exists(Path.Combine(l_world.persistent, "themes")));
			Assert.False(ThemeManager.Instance.IsThemeListedInListOfExisting("forest"));
			Assert.Equal(1, PlayerPrefs.GetInt("needToSendRegistration", 0));
			Assert.Equal(UserPreferences.VERSION, UserPreferences.GetVersion());
		}
	}

	[Fact]
	public void QuittingOpensTheWebsiteOnlyWhenNotRegistered()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.StartGame();
			// The website address that quitting opens is written to the console, where Capture
			// collects it.
			Assert.Contains("open url " + GlobalUtils.WEBSITE_ADDRESS_FOR_INFORMATIONS, Capture(EngineLoop.Quit));
			PlayerPrefs.SetInt("registered", 1);
			Assert.DoesNotContain("open url", Capture(EngineLoop.Quit));
		}
	}

	[Fact]
	public void WithTheScoreServerStoppedTheStartGoesOnQuietly()
	{
		using (TestWorld l_world = new TestWorld())
		{
			// Nothing listens on the port once the server is stopped, so the start's requests
			// fail; running frames up to the limit lets them run out.
			l_world.StartServer().Stop();
			l_world.StartGame();
			Scene.RunUntil(() => false, 2);
			Assert.True(ThemeManager.Instance.IsFirstLoadingDone());
			Assert.Empty(l_world.errors);
		}
	}

	[Fact]
	public void TheHostTakesKeysSendsWaitsAndQuits()
	{
		using (TestWorld l_world = new TestWorld())
		{
			Scene l_scene = l_world.StartGame();
			MessageDispatcher.Instance.postMessage(MessageDebug.CreateVerbose("hello"));
			float l_start = Time.time;
			// Commands run one per line: keys, methods sent to a named scene object, a wait and
			// quit; window Fatals printed only once shows the F1 after quit never ran.
			string l_output = Capture(() => Program.Run(l_scene, new StringReader(
				"key F1\nsend MainToolbar OpenChangeLayoutDialog\nsend MainToolbar Nothing\nwait 0.5\nquit\nkey F1\n")));

			// The message posted before the run appears under the Verboses window; carriage
			// returns are dropped so the check holds on any line ending.
			Assert.Contains("[gui] window Verboses\n[gui]   hello\n", l_output.Replace("\r", ""));
			Assert.True(l_scene.Find("ChangeLayoutDialog").activeSelf);
			Assert.Contains("? no method Nothing on MainToolbar", l_output);
			// The wait advanced the game clock by about half a second.
			Assert.InRange(Time.time - l_start, 0.45f, 0.55f);
			// Nothing is read after quit, which ran OnApplicationQuit.
			Assert.Equal(2, l_output.Split("window Fatals").Length);
			Assert.Contains("open url", l_output);

			// The end of input quits as well.
			Assert.Contains("open url", Capture(() => Program.Run(l_scene, new StringReader("wait 0.1\n"))));
		}
	}
}
