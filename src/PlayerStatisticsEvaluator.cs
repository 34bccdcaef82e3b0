/*
 * Answers best-score, best-time and medal-count questions about one PlayerStatistics by running
 * LINQ filters over its entries and memoizing each answer. Initialize stores the statistics and
 * calls ClearCaches, which numbers every distinct theme and layout name from 1.
 * ComputeEvaluatorHash packs those numbers with mode, state and difficulty into one int that keys
 * the per-query caches. A cached answer is reused until the next ClearCaches, so entries added to
 * the statistics afterwards are only seen once ClearCaches runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;



public class PlayerStatisticsEvaluator : MonoBehaviour
{
	/// <summary>
	/// Set only through Initialize; the score and time queries dereference it without a null check,
	/// so they need Initialize first, which IsReady reports.
	/// </summary>
	private PlayerStatistics playerStatistics;

    /// <summary>
    /// Name-to-identifier maps built by ClearCaches; a name absent from them resolves to 0.
    /// </summary>
    private Dictionary<string, int> layoutsHashIdentifiers = new Dictionary<string, int>();
    private Dictionary<string, int> themeHashIdentifiers = new Dictionary<string, int>();

    /// <summary>
    /// The layout score and time caches share the same hash keys but are kept apart, so one query's
    /// -1 never answers the other.
    /// </summary>
    private Dictionary<int, int> cacheLayoutBestScore = new Dictionary<int, int>();
    private Dictionary<int, int> cacheLayoutBestTime = new Dictionary<int, int>();

    /// <summary>
    /// Theme-level caches use hashes with the layout bits left at zero.
    /// </summary>
    private Dictionary<int, int> cacheThemeBestScore = new Dictionary<int, int>();
    private Dictionary<int, int> cacheThemeMedals = new Dictionary<int, int>();

    /// <summary>
    /// Counted anew at each ClearCaches, which empties every cache keyed by these identifiers, so
    /// they stay within their bits in ComputeEvaluatorHash.
    /// </summary>
    private int hashCounterThemes = 1;
    private int hashCounterLayouts = 1;

    void Awake()
    {
        // Keeps the object across scene loads, so the statistics reference and caches survive
        // them.
        GameObject.DontDestroyOnLoad( this);
    }

	void Start()
	{
	}

	public bool IsReady() {
		return playerStatistics != null;
	}

	/// <summary>
	/// Replaces the statistics and rebuilds identifiers, dropping every answer computed for the
	/// previous set.
	/// </summary>
	public void Initialize(PlayerStatistics p_ps) {
		playerStatistics = p_ps;

        ClearCaches();
	}

    public void ClearCaches()
    {
        // Clear old results
        layoutsHashIdentifiers.Clear();
        themeHashIdentifiers.Clear();
        cacheLayoutBestScore.Clear();
        cacheLayoutBestTime.Clear();
        cacheThemeBestScore.Clear();
        cacheThemeMedals.Clear();
        // Restarting at 1 keeps 0 free for names the statistics do not contain.
        hashCounterThemes = 1;
        hashCounterLayouts = 1;

        // Build hash identifiers
        if( playerStatistics != null && playerStatistics.statistics != null)
        {
            // Identifiers follow first appearance in list order: themes A, B, A give A the value 1
            // and B the value 2.
            foreach( StatisticEntry entry in playerStatistics.statistics)
            {
                // After building these caches, cache will be filled with layouts names and theme names of each statistics
                if( themeHashIdentifiers.ContainsKey( entry.GetThemeName()) == false)
                {
                    themeHashIdentifiers.Add( entry.GetThemeName(), hashCounterThemes);

                    hashCounterThemes++;
                }

                if( layoutsHashIdentifiers.ContainsKey( entry.GetLayoutName()) == false)
                {
                    layoutsHashIdentifiers.Add( entry.GetLayoutName(), hashCounterLayouts);

                    hashCounterLayouts++;
                }
            }
        }
    }

    private int GetLayoutHashIdentifier( string p_layoutName)
    {
        int id = 0;
        layoutsHashIdentifiers.TryGetValue( p_layoutName, out id);

        return id;
    }

    private int GetThemeHashIdentifier(string p_themeName)
    {
        int id = 0;
        themeHashIdentifiers.TryGetValue( p_themeName, out id);

        return id;
    }

    private int ComputeEvaluatorHash(string p_themeName, string p_layoutName, StatisticEntry.Mode p_mode,
        StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int hash = 0;

        // Packs the query into bit fields: mode from bit 0, state from bit 3, difficulty from bit
        // 6, theme identifier from bit 9, layout identifier from bit 19. The fields stay apart
        // only while mode, state and difficulty are below 8 and the theme identifier below 1024.
        // With mode 1, state 2, difficulty 0, theme 3 and layout 2: 1 + 16 + 0 + 1536 + 1048576 =
        // 1050129.
        hash |= (int) p_mode;
        hash |= (int) p_state << 3;
        hash |= (int) p_difficulty << 6;
        hash |= GetThemeHashIdentifier(p_themeName) << 9;

        // A null layout leaves bits 19 and up at zero, which the theme-level queries rely on.
        if (p_layoutName != null)
        {
            hash |= GetLayoutHashIdentifier(p_layoutName) << 19;
        }

        return hash;
    }



    // Get the best score for theme with given params
    public int GetThemeBestScore( string p_themeName, StatisticEntry.Mode p_mode, StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int bestScore = 0;

        int hash = ComputeEvaluatorHash(p_themeName, null, p_mode, p_state, p_difficulty);
        
        // On a cache miss the entries matching theme, difficulty, state and mode are scanned; the
        // highest score is stored, or -1 when none match, and the -1 is cached too so an empty
        // result is not rescanned.
        if( cacheThemeBestScore.TryGetValue( hash, out bestScore) == false)
        {
            IEnumerable<StatisticEntry> res = from entry in playerStatistics.statistics
                                              where( entry.GetThemeName() == p_themeName) &&
                                              ( entry.GetDifficulty() == p_difficulty) &&
                                              ( entry.GetState() == p_state) &&
                                              ( entry.GetMode() == p_mode)
                                              select entry;

            if( res.Count() > 0) {
                bestScore = res.Max(entry => entry.GetScore());
            }
            else {
                bestScore = -1;
            }

            cacheThemeBestScore.Add( hash, bestScore);
        }



        return bestScore;
    }

    // Gives the best score done for a layout / theme, with given params
    public int GetLayoutBestScore( string p_themeName, string p_layoutName, StatisticEntry.Mode p_mode,
        StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int bestScore = 0;

        int hash = ComputeEvaluatorHash(p_themeName, p_layoutName, p_mode, p_state, p_difficulty);

        // Works like the theme query with the layout name also matched; the hash includes the
        // layout identifier, so each layout gets its own cache entry.
        if (cacheLayoutBestScore.TryGetValue(hash, out bestScore) == false)
        {
            IEnumerable<StatisticEntry> res = from entry in playerStatistics.statistics
                                              where (entry.GetThemeName() == p_themeName) && (entry.GetLayoutName() == p_layoutName) && 
                                              (entry.GetDifficulty() == p_difficulty) &&
                                              (entry.GetState() == p_state) &&
                                              (entry.GetMode() == p_mode)
                                              select entry;

            if (res.Count() > 0)
            {
                bestScore = res.Max(entry => entry.GetScore());
            }
            else
            {
                bestScore = -1;
            }

            cacheLayoutBestScore.Add(hash, bestScore);
        }
        return bestScore;
    }

    // Gives the best time done for a layout / theme, with given params
    public int GetLayoutBestTime(string p_themeName, string p_layoutName, StatisticEntry.Mode p_mode,
        StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int bestTime;
        int hash = ComputeEvaluatorHash(p_themeName, p_layoutName, p_mode, p_state, p_difficulty);

        if (cacheLayoutBestTime.TryGetValue(hash, out bestTime) == false)
        {
            IEnumerable<StatisticEntry> res = from entry in playerStatistics.statistics
                                              where (entry.GetThemeName() == p_themeName) && (entry.GetLayoutName() == p_layoutName) &&
                                              (entry.GetDifficulty() == p_difficulty) &&
                                              (entry.GetState() == p_state) &&
                                              (entry.GetMode() == p_mode)
                                              select entry;

            if (res.Count() > 0)
            {
                // The best time is the smallest time among matching entries, unlike score, which
                // takes the largest; -1 again marks no match.
                bestTime = res.Min(entry => entry.GetTime());
            }
            else
            {
                bestTime = -1;
            }

            cacheLayoutBestTime.Add(hash, bestTime);
        }
        return bestTime;
    }







    
    // Synthetize string with 
    // 
    // themeName$[layoutName$bestScore$bestTime$]
    private string SynthetizeTheResultsForTheme(string p_themeName, StatisticEntry.Mode p_mode, StatisticEntry.State p_state,
        StatisticEntry.Difficulty p_difficulty)
    {
        // Not cached, so each call rescans the statistics. The output is the theme and a
        // separator, then for each layout four fields (name, CRC, best score, best time), each
        // followed by a separator.
        StringBuilder sb = new StringBuilder();

        sb.Append(p_themeName);
        sb.Append(GlobalUtils.INNER_STRING_SEPARATOR);

        IEnumerable<StatisticEntry> resultForTheme = from entry in playerStatistics.statistics
                                                     where (entry.GetThemeName() == p_themeName) &&
                                                     (entry.GetDifficulty() == p_difficulty) &&
                                                     (entry.GetState() == p_state) &&
                                                     (entry.GetMode() == p_mode)
                                                     select entry;

        // Groups them by layout name
        IEnumerable<IGrouping<string, StatisticEntry>> resultAggregated = from entry in resultForTheme
                                                                          group entry by entry.GetLayoutName();
        
        // Fill in the string with results for each layout, check CRC and contents you need
        foreach(IGrouping<string, StatisticEntry>key in resultAggregated)
        {
            // Score and time are taken independently per layout, so they may come from different
            // entries.
            int score = key.Max(entry => entry.GetScore());
            int time = key.Min(entry => entry.GetTime());
            // First picks the earliest entry in list order holding the best score or best time,
            // and the CRC of that entry's layout description is read.
            int crcScore = key.First(entry => ( entry.GetScore() == score)).GetLayoutDescriptionCRC();
            int crcTime = key.First(entry => ( entry.GetTime() == time)).GetLayoutDescriptionCRC();

            // A layout is written only when both best values come from entries with the same
            // description CRC. For entries (score 500, time 90, CRC 7) and (score 300, time 60,
            // CRC 9) the picks are CRC 7 and 9, so the layout is left out; with both CRCs at 7 it
            // is written with 500 and 60.
            if (crcScore == crcTime)
            {
                sb.Append(key.Key);
                sb.Append(GlobalUtils.INNER_STRING_SEPARATOR);
                sb.Append(crcScore);
                sb.Append(GlobalUtils.INNER_STRING_SEPARATOR);
                sb.Append(score);
                sb.Append(GlobalUtils.INNER_STRING_SEPARATOR);
                sb.Append(time);
                sb.Append(GlobalUtils.INNER_STRING_SEPARATOR);
            }
        }

        return sb.ToString();
    }



    // Gibve the numbers of layouts done for medals in a theme in a given difficulty, one entry for each layout
    public int GetCountOfLayoutsDoneForMedals(string p_themeName, StatisticEntry.Difficulty p_difficulty)
    {
        int count = 0;

        // Fixed to single-player won entries, so only theme and difficulty vary; the result goes
        // to its own cache, apart from a theme score entry with an equal key.
        int hash = ComputeEvaluatorHash(p_themeName, null, StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, p_difficulty);

        if (cacheThemeMedals.TryGetValue(hash, out count) == false)
        {
            // With no statistics the method returns 0 and caches nothing, so a call after
            // Initialize computes the real count.
            if (playerStatistics != null && playerStatistics.statistics != null)
            {
                IEnumerable<StatisticEntry> res = from entry in playerStatistics.statistics
                                                  where (entry.GetThemeName() == p_themeName) &&
                                                  (entry.GetDifficulty() == p_difficulty) &&
                                                  (entry.GetState() == StatisticEntry.State.STATE_WON) &&
                                                  (entry.GetMode() == StatisticEntry.Mode.MODE_SINGLE_PLAYER)
                                                  select entry;

                // Do not count multiple layout, count only result that are different
                var q = from entry in res
                        group entry by entry.GetLayoutName();

                // Counts distinct layout names: three wins on one layout and one win on another
                // give 2.
                count = q.Count();

                cacheThemeMedals.Add(hash, count);
            }
        }

        return count;
    }

    // Gives the total time played for all themes 
    public int GetTotalPlayingTime()
    {
        // Sums the time of every entry whatever its theme, mode or state, with no caching; the
        // result is 0 when there are no statistics.
        int totalTime = 0;

        if (playerStatistics != null && playerStatistics.statistics != null)
        {
            foreach (StatisticEntry entry in playerStatistics.statistics)
            {
                totalTime += entry.GetTime();
            }
        }

        return totalTime;
    }

}
