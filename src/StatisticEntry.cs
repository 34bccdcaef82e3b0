/*
 * Holds the ten values of one game behind plain getters and setters, and turns them into a single
 * text line and back. ToString writes the three enums, the two names and the five integers in a
 * fixed order with the invariant culture. CreateFromString splits on the same separator and checks
 * the count, the numbers and the enum ranges before it builds a new entry. For example, a fresh
 * entry gives 0$0$0$$$0$0$0$0$0, which reads back to the same values.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// One played game. ToString and CreateFromString read each other: the fields joined by
/// GlobalUtils.INNER_STRING_SEPARATOR, the enums as numbers.
/// </summary>
public class StatisticEntry
{
	/// <summary>
	/// Each enum stays below 8: PlayerStatisticsEvaluator packs them into 3 bits.
	/// </summary>
	public enum Mode
	{
		MODE_SINGLE_PLAYER = 0,
		MODE_MULTI_PLAYER = 1
	}

	public enum State
	{
		STATE_WON = 0,
		STATE_LOST = 1,
		STATE_DRAW = 2
	}

	public enum Difficulty
	{
		DIFFICULTY_NOVICE = 0,
		DIFFICULTY_NORMAL = 1
	}

	/// <summary>
	/// Must match both the ten values that ToString joins and the indices that CreateFromString
	/// reads.
	/// </summary>
	private const int FIELD_COUNT = 10;

	private Mode mode;
	private State state;
	private Difficulty difficulty;
	private string themeName = string.Empty;
	private string layoutName = string.Empty;
	private int layoutDescriptionCRC;
	private int date;
	private int time;
	private int score;
	private int random;

	public Mode GetMode() { return mode; }
	public void SetMode(Mode p_mode) { mode = p_mode; }
	public State GetState() { return state; }
	public void SetState(State p_state) { state = p_state; }
	public Difficulty GetDifficulty() { return difficulty; }
	public void SetDifficulty(Difficulty p_difficulty) { difficulty = p_difficulty; }
	public string GetThemeName() { return themeName; }
	public void SetThemeName(string p_themeName) { themeName = p_themeName; }
	public string GetLayoutName() { return layoutName; }
	public void SetLayoutName(string p_layoutName) { layoutName = p_layoutName; }
	public int GetLayoutDescriptionCRC() { return layoutDescriptionCRC; }
	public void SetLayoutDescriptionCRC(int p_crc) { layoutDescriptionCRC = p_crc; }
	public int GetDate() { return date; }
	public void SetDate(int p_date) { date = p_date; }
	public int GetTime() { return time; }
	public void SetTime(int p_time) { time = p_time; }
	public int GetScore() { return score; }
	public void SetScore(int p_score) { score = p_score; }
	public int GetRandom() { return random; }
	public void SetRandom(int p_random) { random = p_random; }

	/// <summary>
	/// Invariant culture on both sides keeps a negative CRC such as -7 readable on any machine.
	/// </summary>
	public override string ToString()
	{
		return string.Join(GlobalUtils.INNER_STRING_SEPARATOR, new string[] {
			((int)mode).ToString(CultureInfo.InvariantCulture),
			((int)state).ToString(CultureInfo.InvariantCulture),
			((int)difficulty).ToString(CultureInfo.InvariantCulture),
			themeName, layoutName,
			layoutDescriptionCRC.ToString(CultureInfo.InvariantCulture),
			date.ToString(CultureInfo.InvariantCulture),
			time.ToString(CultureInfo.InvariantCulture),
			score.ToString(CultureInfo.InvariantCulture),
			random.ToString(CultureInfo.InvariantCulture) });
	}

	/// <summary>
	/// Null for a string that ToString did not make: a wrong field count, a number that does not
	/// parse or an enum value out of its range.
	/// </summary>
	public static StatisticEntry CreateFromString(string p_entry)
	{
		// None keeps empty fields, so empty names still hold their places; a name containing the
		// separator adds fields and fails the count check.
		string[] l_fields = p_entry.Split(new string[] { GlobalUtils.INNER_STRING_SEPARATOR }, StringSplitOptions.None);
		int[] l_numbers = new int[FIELD_COUNT];
		if (l_fields.Length != FIELD_COUNT)
		{
			return null;
		}
		for (int l_i = 0; l_i < FIELD_COUNT; ++l_i)
		{
			// Fields 3 and 4 are the names and are taken as text, which leaves their number slots
			// at 0; a value outside the int range fails the parse.
			if (l_i != 3 && l_i != 4 && !int.TryParse(l_fields[l_i], NumberStyles.Integer, CultureInfo.InvariantCulture, out l_numbers[l_i]))
			{
				return null;
			}
		}
		// Rejects numbers that parse but name no member, such as a state of 3 or a mode of -1.
		if (!Enum.IsDefined(typeof(Mode), l_numbers[0]) || !Enum.IsDefined(typeof(State), l_numbers[1]) || !Enum.IsDefined(typeof(Difficulty), l_numbers[2]))
		{
			return null;
		}
		StatisticEntry l_entry = new StatisticEntry();
		l_entry.mode = (Mode)l_numbers[0];
		l_entry.state = (State)l_numbers[1];
		l_entry.difficulty = (Difficulty)l_numbers[2];
		l_entry.themeName = l_fields[3];
		l_entry.layoutName = l_fields[4];
		l_entry.layoutDescriptionCRC = l_numbers[5];
		l_entry.date = l_numbers[6];
		l_entry.time = l_numbers[7];
		l_entry.score = l_numbers[8];
		l_entry.random = l_numbers[9];
		return l_entry;
	}
}
