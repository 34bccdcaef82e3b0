/// <summary>
/// A message posted through the MessageDispatcher; observers are keyed by its exact type.
/// </summary>
public interface IMessage
{
}
