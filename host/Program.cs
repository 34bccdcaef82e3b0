using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start of the game: does the engine's part. Sets the data paths and the score server's
/// address, builds the scene, runs frames, and takes the player's input as typed lines:
/// key F1 | key #F2 (a key, # for Shift) | send OBJECT METHOD (a button's click) | wait SECONDS | quit
/// </summary>
public static class Program
{
	public static int Main(string[] p_args)
	{
		Application.dataPath = Path.GetFullPath(Argument(p_args, "--data", FindAssets()));
		Application.persistentDataPath = Path.GetFullPath(Argument(p_args, "--persistent",
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tilegame")));
		GlobalUtils.SCORE_SERVER_ADDRESS = Argument(p_args, "--server", GlobalUtils.SCORE_SERVER_ADDRESS);

		Scene l_scene = Scene.Build();
		Scene.RunUntil(() => ThemeManager.Instance.IsFirstLoadingDone(), 10);
		Run(l_scene, Console.In);
		return 0;
	}

	public static void Run(Scene p_scene, TextReader p_input)
	{
		string l_line;
		while (!EngineLoop.isQuitRequested && (l_line = p_input.ReadLine()) != null && l_line.Trim() != "quit")
		{
			string[] l_words = l_line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (l_words.Length == 2 && l_words[0] == "key")
			{
				foreach (string l_drawn in EngineLoop.SendEvent(Event.KeyboardEvent(l_words[1])))
				{
					Console.WriteLine("[gui] " + l_drawn);
				}
			}
			else if (l_words.Length == 3 && l_words[0] == "send")
			{
				Send(p_scene, l_words[1], l_words[2]);
			}
			else if (l_words.Length == 2 && l_words[0] == "wait")
			{
				float l_seconds;
				float.TryParse(l_words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out l_seconds);
				Scene.RunUntil(() => false, l_seconds);
			}
			else if (l_words.Length > 0)
			{
				Console.WriteLine("? key KEY | send OBJECT METHOD | wait SECONDS | quit");
			}
		}
		EngineLoop.Quit();
	}

	/// <summary>
	/// Calls the public method of that name on the object's components, as a button's click does.
	/// </summary>
	private static void Send(Scene p_scene, string p_object, string p_method)
	{
		GameObject l_object = p_scene.Find(p_object);
		bool l_isSent = false;
		if (l_object != null)
		{
			foreach (Component l_component in l_object.GetComponents<Component>())
			{
				MethodInfo l_method = l_component.GetType().GetMethod(p_method, Type.EmptyTypes);
				if (l_method != null)
				{
					l_isSent = true;
					try
					{
						l_method.Invoke(l_component, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogError(p_object + "." + p_method + ": " + e.InnerException);
					}
				}
			}
		}
		if (!l_isSent)
		{
			Console.WriteLine("? no method " + p_method + " on " + p_object);
		}
	}

	private static string Argument(string[] p_args, string p_name, string p_default)
	{
		int l_index = Array.IndexOf(p_args, p_name);
		return (l_index >= 0 && l_index + 1 < p_args.Length) ? p_args[l_index + 1] : p_default;
	}

	/// <summary>
	/// The project's Assets folder, found from the program's folder upwards.
	/// </summary>
	public static string FindAssets()
	{
		for (DirectoryInfo l_dir = new DirectoryInfo(AppContext.BaseDirectory); l_dir != null; l_dir = l_dir.Parent)
		{
			string l_assets = Path.Combine(l_dir.FullName, "Assets");
			if (Directory.Exists(l_assets))
			{
				return l_assets;
			}
		}
		return "Assets";
	}
}
