/// <summary>
/// Receives the posted messages whose types it was attached to.
/// </summary>
public interface IMessageObserver
{
	void OnMessage(IMessage p_msg);
}
