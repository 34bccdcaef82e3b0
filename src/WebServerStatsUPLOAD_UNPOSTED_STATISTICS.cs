using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The statistics that could not be posted wait in GlobalUtils.GetStatisticsToSendLatterOnPath(),
/// one a line: the player id, GlobalUtils.INNER_STRING_SEPARATOR, then the entry's text. DoUpdate
/// posts them one after the other for their player; those that the server took leave the file, the
/// others stay for the next upload.
/// </summary>
public class WebServerStatsUPLOAD_UNPOSTED_STATISTICS
{
	/// <summary>
	/// Set when a statistic is added to that file, or when the game starts with one there; cleared
	/// once the file is empty.
	/// </summary>
	public static bool hasUnpostedData = false;

	private Action onDone;
	private List<string> queuedLines;
	private List<string> postedLines = new List<string>();
	private int answeredCount = 0;

	public WebServerStatsUPLOAD_UNPOSTED_STATISTICS(Action p_onDone)
	{
		onDone = p_onDone;
	}

	public static List<string> ReadQueuedLines()
	{
		List<string> l_lines = new List<string>();
		if (FilesUtils.IsFileExists(GlobalUtils.GetStatisticsToSendLatterOnPath()))
		{
			l_lines.AddRange(File.ReadAllLines(GlobalUtils.GetStatisticsToSendLatterOnPath()));
			l_lines.RemoveAll(string.IsNullOrEmpty);
		}
		return l_lines;
	}

	/// <summary>
	/// The flag is cleared here, so that a statistic queued while this upload runs sets it again.
	/// </summary>
	public void DoUpdate()
	{
		hasUnpostedData = false;
		queuedLines = ReadQueuedLines();
		PostNext();
	}

	private void PostNext()
	{
		if (answeredCount == queuedLines.Count)
		{
			Finish();
			return;
		}
		string[] l_parts = queuedLines[answeredCount].Split(new string[] { GlobalUtils.INNER_STRING_SEPARATOR }, 2, StringSplitOptions.None);
		StatisticEntry l_entry = (l_parts.Length == 2) ? StatisticEntry.CreateFromString(l_parts[1]) : null;
		if (l_entry == null)
		{
			// A line that is no statistic is not sent, and stays.
			OnEntryAnswered(WebServerStatsUsingPlayer.State.NOK_PLAYER_NOT_CREATED);
		}
		else
		{
			new WebServerStatsADD_A_GAME_STATISTICS(l_entry, l_parts[0], OnEntryAnswered).DoUpdate();
		}
	}

	private void OnEntryAnswered(WebServerStatsUsingPlayer.State p_state)
	{
		if (p_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER)
		{
			postedLines.Add(queuedLines[answeredCount]);
		}
		answeredCount++;
		MessageDispatcher.Instance.postMessage(MessageSendingOfflineScoreToServer.Create(queuedLines.Count, answeredCount));
		PostNext();
	}

	/// <summary>
	/// The file is read again, so that the lines appended meanwhile stay with those not taken.
	/// </summary>
	private void Finish()
	{
		lock (AsyncTaskAppendLinesToFile.fileLock)
		{
			List<string> l_lines = ReadQueuedLines();
			foreach (string l_posted in postedLines)
			{
				l_lines.Remove(l_posted);
			}
			FilesUtils.WriteAllLinesToFile(l_lines.ToArray(), GlobalUtils.GetStatisticsToSendLatterOnPath());
			hasUnpostedData |= l_lines.Count > 0;
		}
		if (onDone != null)
		{
			onDone();
		}
	}
}
