using UnityEngine;

/// <summary>
/// A new game on the layout being played, dealt from the given seed.
/// </summary>
public class MessageCreateNewGameFromCurrentLayout : IMessage {

	public int seed;

	private MessageCreateNewGameFromCurrentLayout()
	{
	}

	private static MessageCreateNewGameFromCurrentLayout instance = new MessageCreateNewGameFromCurrentLayout();
	/// <summary>
	/// Shared instance; the seed is overwritten by the next Create.
	/// </summary>
	public static MessageCreateNewGameFromCurrentLayout Create(int p_seed)
	{
		instance.seed = p_seed;
		return instance;
	}
}
