using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the engine for one test: the repository's Assets as data path, an empty
/// persistent path, no observers, and the score server's address on a free loopback port.
/// </summary>
public sealed class TestWorld : IDisposable
{
	public readonly string persistent = Path.Combine(Path.GetTempPath(), "tilegame-tests-" + Guid.NewGuid().ToString("N"));
	public readonly int serverPort;
	public ScoreServer server;
	public readonly List<string> errors = new List<string>();

	public TestWorld()
	{
		MessageDispatcher.Instance.Destroy();
		EngineLoop.Reset();
		WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData = false;
		Application.dataPath = Program.FindAssets();
		Application.persistentDataPath = persistent;
		Directory.CreateDirectory(persistent);
		TcpListener l_free = new TcpListener(IPAddress.Loopback, 0);
		l_free.Start();
		serverPort = ((IPEndPoint)l_free.LocalEndpoint).Port;
		l_free.Stop();
		GlobalUtils.SCORE_SERVER_ADDRESS = "http://localhost:" + serverPort + "/";
		Application.logMessageReceived += OnLog;
	}

	private void OnLog(string p_text, string p_stack, LogType p_type)
	{
		if (p_type == LogType.Error)
		{
			lock (errors) { errors.Add(p_text); }
		}
	}

	public ScoreServer StartServer()
	{
		server = new ScoreServer(serverPort);
		server.Start();
		return server;
	}

	/// <summary>
	/// Builds the host's scene and runs frames until the first theme load is done.
	/// </summary>
	public Scene StartGame()
	{
		Scene l_scene = Scene.Build();
		Assert.True(Scene.RunUntil(() => ThemeManager.Instance.IsFirstLoadingDone(), 30), "the first theme load did not end");
		return l_scene;
	}

	/// <summary>
	/// A new start of the game on the same persistent path, as when the player launches it again.
	/// </summary>
	public Scene Restart()
	{
		MessageDispatcher.Instance.Destroy();
		EngineLoop.Reset();
		return StartGame();
	}

	/// <summary>
	/// A downloaded theme in the persistent path: its folder with its bundle, and its description
	/// file, built from the built-in theme's.
	/// </summary>
	public void AddTheme(string p_name, bool p_withBundle = true, bool p_isInProgress = false, string p_authorMail = "team@example.com")
	{
		string l_folder = Path.Combine(persistent, "themes", p_name);
		Directory.CreateDirectory(l_folder);
		if (p_withBundle)
		{
			using (ZipArchive l_zip = ZipFile.Open(Path.Combine(l_folder, p_name + ".bundle"), ZipArchiveMode.Create))
			{
				foreach (string l_file in new[] { "layouts/layout_a.txt", "layouts/layout_b.txt", "layouts/layout_c.txt", "layouts/layout_d.txt",
					"music/" + p_name + "_music_0.wav", "music/" + p_name + "_music_1.wav", "fx/" + p_name + "_ambient_0.wav", "fx/" + p_name + "_ambient_1.wav",
					"textures/tiles_diffuse.png", "textures/tiles_bump.png", "textures/background_image_0.png", "ui/ui_atlas.prefab" })
				{
					using (StreamWriter l_writer = new StreamWriter(l_zip.CreateEntry(l_file).Open()))
					{
						l_writer.Write(l_file.EndsWith(".prefab") ? "UIAtlas" : p_name + " " + l_file);
					}
				}
			}
		}
		if (p_isInProgress)
		{
			File.WriteAllText(Path.Combine(l_folder, GlobalUtils.NAME_OF_FILE_INDICATING_THEME_DOWNLOAD_PROGRESS), "50");
		}
		string l_description = File.ReadAllText(Path.Combine(Application.dataPath, "themes_descriptions", "theme_asian_description.json"))
			.Replace("asian.bundle", p_name + ".bundle").Replace("themes/asian/", "themes/" + p_name + "/")
			.Replace("music/music_", "music/" + p_name + "_music_").Replace("fx/ambient_", "fx/" + p_name + "_ambient_")
			.Replace("layout_turtle", "layout_a").Replace("layout_fortress", "layout_b").Replace("layout_bridge", "layout_c").Replace("layout_pyramid", "layout_d")
			.Replace("team@example.com", p_authorMail);
		Directory.CreateDirectory(Path.Combine(persistent, "themes_descriptions"));
		File.WriteAllText(Path.Combine(persistent, "themes_descriptions", "theme_" + p_name + "_description.json"), l_description);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		if (server != null)
		{
			server.Stop();
		}
		MessageDispatcher.Instance.Destroy();
		EngineLoop.Reset();
		try { Directory.Delete(persistent, true); } catch (IOException) { }
	}
}

/// <summary>
/// Keeps each message of one type posted through the dispatcher; the messages are shared
/// instances, so what a test needs is copied by the given function.
/// </summary>
public class Recorder<T> : IMessageObserver where T : IMessage
{
	public readonly List<object> seen = new List<object>();
	private readonly Func<T, object> copy;

	public Recorder(Func<T, object> p_copy)
	{
		copy = p_copy;
		MessageDispatcher.Instance.attachObserver(this, typeof(T));
	}

	void IMessageObserver.OnMessage(IMessage p_msg)
	{
		seen.Add(copy((T)p_msg));
	}
}
