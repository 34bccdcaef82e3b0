using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board being played: its seed and, for each tile and board event, whether the event is on,
/// with a value that rises while it is on and falls back to 0 while it is off.
/// </summary>
public class MahjongGrid
{
	public enum BoardEvent
	{
		BOARD_EVENT_NONE,
		BOARD_EVENT_NEW_ADVICE,
		BOARD_EVENT_NEW_ASSOCIATION,
		BOARD_EVENT_NEW_INVALID_ASSOCIATION,
		BOARD_EVENT_UNDO,
		BOARD_EVENT_NEW_FULLY_SELECTED,
		BOARD_EVENT_NEW_PARTIALLY_SELECTED,
		BOARD_EVENT_COMBO,
		BOARD_EVENT_USER_DEFINED
	}

	/// <summary>
	/// Seconds that an event's coefficient takes to go from 0 to 1, or back.
	/// </summary>
	public const float EVENT_TRANSITION_TIME = 0.5f;

	private class TileEvent
	{
		public bool isOn;
		public float valueWhenSwitched;
		public float timeWhenSwitched;
	}

	private int seed;
	private Dictionary<long, TileEvent> tileEvents = new Dictionary<long, TileEvent>();

	public MahjongGrid(int p_seed)
	{
		seed = p_seed;
	}

	public int getSeed()
	{
		return seed;
	}

	/// <summary>
	/// Switches the event of the tile on or off; its value goes on from where it is.
	/// </summary>
	public void setTileEvent(int p_tile, BoardEvent p_event, bool p_isOn)
	{
		TileEvent l_event = GetTileEvent(p_tile, p_event);
		if (l_event.isOn != p_isOn)
		{
			l_event.valueWhenSwitched = getTimeOfTile(p_tile, p_event);
			l_event.timeWhenSwitched = Time.time;
			l_event.isOn = p_isOn;
		}
	}

	private TileEvent GetTileEvent(int p_tile, BoardEvent p_event)
	{
		long l_key = ((long)p_tile << 8) | (long)p_event;
		TileEvent l_event;
		if (!tileEvents.TryGetValue(l_key, out l_event))
		{
			l_event = new TileEvent();
			tileEvents.Add(l_key, l_event);
		}
		return l_event;
	}

	private bool isTileEventOn(int p_tile, BoardEvent p_event)
	{
		return GetTileEvent(p_tile, p_event).isOn;
	}

	/// <summary>
	/// Seconds, from 0 up to EVENT_TRANSITION_TIME while on, and back down while off.
	/// </summary>
	private float getTimeOfTile(int p_tile, BoardEvent p_event)
	{
		TileEvent l_event = GetTileEvent(p_tile, p_event);
		float l_elapsed = Time.time - l_event.timeWhenSwitched;
		return l_event.isOn ? System.Math.Min(EVENT_TRANSITION_TIME, l_event.valueWhenSwitched + l_elapsed)
			: System.Math.Max(0.0f, l_event.valueWhenSwitched - l_elapsed);
	}

	private float getTimeCoef01OfTile(int p_tile, BoardEvent p_event)
	{
		return getTimeOfTile(p_tile, p_event) / EVENT_TRANSITION_TIME;
	}

	public bool isTileAdvice(int p_tile) { return isTileEventOn(p_tile, BoardEvent.BOARD_EVENT_NEW_ADVICE); }
	public float getAdviceTimeCoef01OfTile(int p_tile) { return getTimeCoef01OfTile(p_tile, BoardEvent.BOARD_EVENT_NEW_ADVICE); }
	public bool isTileAssociated(int p_tile) { return isTileEventOn(p_tile, BoardEvent.BOARD_EVENT_NEW_ASSOCIATION); }
	public float getAssociationTimeCoef01OfTile(int p_tile) { return getTimeCoef01OfTile(p_tile, BoardEvent.BOARD_EVENT_NEW_ASSOCIATION); }
	public float getUndoTimeCoef01OfTile(int p_tile) { return getTimeCoef01OfTile(p_tile, BoardEvent.BOARD_EVENT_UNDO); }
	public bool isTileFullySelected(int p_tile) { return isTileEventOn(p_tile, BoardEvent.BOARD_EVENT_NEW_FULLY_SELECTED); }
	public float getFullySelectedTimeOfTile(int p_tile) { return getTimeOfTile(p_tile, BoardEvent.BOARD_EVENT_NEW_FULLY_SELECTED); }
	public bool isTilePartiallySelected(int p_tile) { return isTileEventOn(p_tile, BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED); }
	public float getPartiallySelectedTimeOfTile(int p_tile) { return getTimeOfTile(p_tile, BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED); }
	public bool isTileComboActivated(int p_tile) { return isTileEventOn(p_tile, BoardEvent.BOARD_EVENT_COMBO); }
	public float getComboTimeCoef01OfTile(int p_tile) { return getTimeCoef01OfTile(p_tile, BoardEvent.BOARD_EVENT_COMBO); }
}
