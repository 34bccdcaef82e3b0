/*
 * Checks the overlay of GlobalDebugBehaviour: one fatal and one error are posted, key events are
 * sent to OnGUI and the drawn strings are read back. F1 shows all four windows, a plain event
 * shows only those holding lines, Shift+F2 (the # prefix) empties Fatals, and F5 adds the empty
 * Verboses window.
 */
using UnityEngine;
using Xunit;

public class DebugOverlayTests
{
	[Fact]
	public void EachKeyShowsItsWindowAndShiftWithItClearsItsLines()
	{
		using (new TestWorld())
		{
			new GameObject("GlobalDebugBehaviour").AddComponent<GlobalDebugBehaviour>();
			MessageDispatcher.Instance.postMessage(MessageDebug.CreateFatal("no theme"));
			MessageDispatcher.Instance.postMessage(MessageDebug.CreateError("disk full"));

			Assert.Equal(new[] { "window Fatals", "  no theme", "window Errors", "  disk full", "window Warnings", "window Verboses" },
				EngineLoop.SendEvent(Event.KeyboardEvent("F1")));
			// With no key, only the windows that hold lines are drawn.
			Assert.Equal(new[] { "window Fatals", "  no theme", "window Errors", "  disk full" }, EngineLoop.SendEvent(new Event()));
			Assert.Equal(new[] { "window Errors", "  disk full" }, EngineLoop.SendEvent(Event.KeyboardEvent("#F2")));
			Assert.Equal(new[] { "window Errors", "  disk full", "window Verboses" }, EngineLoop.SendEvent(Event.KeyboardEvent("F5")));
		}
	}
}
