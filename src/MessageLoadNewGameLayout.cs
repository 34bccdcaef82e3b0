using UnityEngine;

/// <summary>
/// A new game on the theme's layout of this index.
/// </summary>
public class MessageLoadNewGameLayout : IMessage {

	public int layoutIndex;
	public string layoutName;
	public string layoutDescription;

	private MessageLoadNewGameLayout()
	{
	}

	private static MessageLoadNewGameLayout instance = new MessageLoadNewGameLayout();
	/// <summary>
	/// Shared instance; the layout of the previous call is overwritten.
	/// </summary>
	public static MessageLoadNewGameLayout Create(int p_layoutIndex, string p_layoutName, string p_layoutDescription)
	{
		instance.layoutIndex = p_layoutIndex;
		instance.layoutName = p_layoutName;
		instance.layoutDescription = p_layoutDescription;
		return instance;
	}
}
