// Stand-in for the engine's immediate-mode GUI and input events: Event.current holds the key that
// the host delivers, and GUI records what is drawn instead of drawing it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Event
	{
		public static Event current = new Event();

		private string keyName;
		private bool isShift;

		/// <summary>
		/// "F1" is the key; a leading "#" stands for Shift.
		/// </summary>
		public static Event KeyboardEvent(string p_key)
		{
			Event l_event = new Event();
			l_event.isShift = p_key.StartsWith("#");
			l_event.keyName = p_key.TrimStart('#');
			return l_event;
		}

		public override bool Equals(object p_other)
		{
			Event l_other = p_other as Event;
			return l_other != null && keyName != null && keyName == l_other.keyName && isShift == l_other.isShift;
		}

		public override int GetHashCode()
		{
			return (keyName ?? string.Empty).GetHashCode() ^ isShift.GetHashCode();
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int p_id);

		internal static readonly List<string> drawn = new List<string>();

		public static Rect Window(int p_id, Rect p_clientRect, WindowFunction p_function, string p_text)
		{
			drawn.Add("window " + p_text);
			p_function(p_id);
			return p_clientRect;
		}

		public static void Label(Rect p_position, string p_text)
		{
			drawn.Add("  " + p_text);
		}
	}
}
