using UnityEngine;
using Xunit;

public class DebugOverlayTests
{
	[Fact]
	public void AnErrorIsShownInTheErrorsWindowUntilShiftF2ClearsIt()
	{
		using (new TestWorld())
		{
			new GameObject("GlobalDebugBehaviour").AddComponent<GlobalDebugBehaviour>();
			MessageDispatcher.Instance.postMessage(MessageDebug.CreateError("disk full"));
			MessageDispatcher.Instance.postMessage(MessageDebug.CreateWarning("low memory"));

			Assert.Equal(new[] { "window Fatals", "window Errors", "  disk full", "window Warnings", "  low memory", "window Verboses" },
				EngineLoop.SendEvent(Event.KeyboardEvent("F1")));
			// With no key, only the windows that hold lines are drawn.
			Assert.Equal(new[] { "window Errors", "  disk full", "window Warnings", "  low memory" }, EngineLoop.SendEvent(new Event()));
			Assert.Equal(new[] { "window Warnings", "  low memory" }, EngineLoop.SendEvent(Event.KeyboardEvent("#F2")));
			Assert.Empty(EngineLoop.SendEvent(Event.KeyboardEvent("F5")));
		}
	}
}
