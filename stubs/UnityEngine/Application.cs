// Stand-in for the engine's Application, Debug, Screen and SleepTimeout: paths are set by the host
// (as the editor sets them), logs and opened addresses go to the console.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Warning,
		Log
	}

	public static class Application
	{
		public delegate void LogCallback(string p_condition, string p_stackTrace, LogType p_type);

		public static event LogCallback logMessageReceived;

		public static string dataPath { get; set; }
		public static string persistentDataPath { get; set; }

		public static void Quit()
		{
			Console.WriteLine("[application] quit");
			EngineLoop.isQuitRequested = true;
		}

		public static void OpenURL(string p_url)
		{
			Console.WriteLine("[application] open url " + p_url);
		}

		internal static void Log(string p_text, LogType p_type)
		{
			Console.WriteLine("[" + p_type + "] " + p_text);
			LogCallback l_callback = logMessageReceived;
			if (l_callback != null)
			{
				// Passes an empty stack trace, where Unity passes the message's trace.
				l_callback(p_text, string.Empty, p_type);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object p_message)
		{
			Application.Log(p_message + string.Empty, LogType.Log);
		}

		public static void LogWarning(object p_message)
		{
			Application.Log(p_message + string.Empty, LogType.Warning);
		}

		public static void LogError(object p_message)
		{
			Application.Log(p_message + string.Empty, LogType.Error);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 and writable, unlike Unity's read-only width of the actual screen.
		/// </summary>
		public static int width = 1024;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
