/*
 * Keeps a player's StatisticEntry records in a list and moves them to and from text, one entry per
 * string. CreateFromFileContent splits text into lines and feeds each one to AddAStringEntry,
 * which parses it with StatisticEntry.CreateFromString. ConvertToStrings goes the other way with
 * ToString, in list order.
 */
using UnityEngine;
using System.Collections.Generic;



public class PlayerStatistics
{
    // Statistics
    public List<StatisticEntry> statistics { get; private set; }

	public PlayerStatistics() {
		statistics = new List<StatisticEntry>();
	}

    public void AddEntry( StatisticEntry p_se)
    {
        statistics.Add(p_se);
    }

    /// <summary>
    /// Appends three fixed entries, a win, a loss and a draw, without clearing the list; the layout
    /// names end in p_index, so repeated calls with different indexes give distinct names.
    /// </summary>
    public void InitializeAsDummyForTests(int p_index)
    {
        StatisticEntry se_0 = new StatisticEntry();
        se_0.SetDate(20120103);
        se_0.SetDifficulty(StatisticEntry.Difficulty.DIFFICULTY_NOVICE);
        se_0.SetLayoutName("myasslevel" + p_index);
        se_0.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
        se_0.SetRandom(1234);
        se_0.SetScore(978349789);
        se_0.SetTime(103);
        se_0.SetState(StatisticEntry.State.STATE_WON);
        statistics.Add( se_0);

        StatisticEntry se_1 = new StatisticEntry();
        se_1.SetDate(20111203);
        se_1.SetDifficulty(StatisticEntry.Difficulty.DIFFICULTY_NOVICE);
        se_1.SetLayoutName("test " + p_index);
        se_1.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
        se_1.SetRandom(134);
        se_1.SetScore(0);
        se_1.SetTime(0);
        se_1.SetState(StatisticEntry.State.STATE_LOST);
        statistics.Add( se_1);

        StatisticEntry se_2 = new StatisticEntry();
        se_2.SetDate(20130109);
        se_2.SetDifficulty(StatisticEntry.Difficulty.DIFFICULTY_NOVICE);
        se_2.SetLayoutName("mymulty" + p_index);
        se_2.SetMode(StatisticEntry.Mode.MODE_MULTI_PLAYER);
        se_2.SetRandom(1234);
        se_2.SetScore(3215);
        se_2.SetTime(1);
        se_2.SetState(StatisticEntry.State.STATE_DRAW);
        statistics.Add( se_2);
    }

    /// <summary>
    /// Returns false and leaves the list unchanged when the text is null or CreateFromString yields
    /// null.
    /// </summary>
    public bool AddAStringEntry(string p_entry)
    {
        bool isOk = false;
        if( p_entry != null)
        {
            StatisticEntry se = StatisticEntry.CreateFromString(p_entry);
            if( se != null)
            {
                statistics.Add(se);
                isOk = true;
            }
        }

        return isOk;
    }

    public bool CreateFromFileContent( string p_fileContent)
    {
        bool isOk = true;

        string[] lines = p_fileContent.Split( GlobalUtils.LINE_SEPARATOR_ARRAY);

        if( lines != null)
        {
            for(int i = 0, count = lines.Length; i < count; i++)
            {
                string line = lines[i];

                // Parsing stops at the first line that fails and returns false, but entries added
                // from earlier lines stay in the list.
                if( AddAStringEntry( line) == false)
                {
                    isOk = false;
                    break;
                }
            }
        }
        else
        {
            isOk = false;
        }

        return isOk;
    }

    /// <summary>
    /// The array holds one string per entry at the same index; an empty list gives an empty array.
    /// </summary>
    public string[] ConvertToStrings()
    {
        string[] entries = new string[statistics.Count];

        for( int i = 0, count = statistics.Count; i < count; i++)
        {
            entries[i] = statistics[i].ToString();
        }

        return entries;
    }
}
