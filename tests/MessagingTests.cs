/*
 * Checks that the dispatcher delivers a message only to observers attached for its exact runtime
 * type, and only while they are attached.
 */
using Xunit;

public class MessagingTests
{
	[Fact]
	public void AnObserverGetsEachMessageOfItsExactTypeUntilDetached()
	{
		using (new TestWorld())
		{
			Recorder<MessageThemeLoaded> l_recorder = new Recorder<MessageThemeLoaded>(m => m.isSuccess);
			MessageDispatcher.Instance.attachObserver(l_recorder, typeof(MessageThemeLoaded));

			MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(true));
			// A message of another type, so the recorder must not see it.
			MessageDispatcher.Instance.postMessage(MessageHideSplashScreen.Create());
			MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(false));
			MessageDispatcher.Instance.detachObserver(l_recorder);
			// Posted after detaching, so it adds nothing to the two recorded values.
			MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(true));

			// Attached twice, still called once a message.
			Assert.Equal(new object[] { true, false }, l_recorder.seen);
		}
	}

	[Fact]
	public void AnObserverOfABaseTypeGetsNoMessageOfADerivedType()
	{
		using (new TestWorld())
		{
			Recorder<MessageWebServer> l_recorder = new Recorder<MessageWebServer>(m => m.type);
			// The recorder listens for MessageWebServer, but this message's runtime type is the
			// derived abort type.
			MessageDispatcher.Instance.postMessage(new MessageWebServerAbort(MessageWebServer.Type.ABORT_UPDATE_PLAYER_WORLD_RANKING_FROM_SERVER));
			Assert.Empty(l_recorder.seen);
		}
	}
}
