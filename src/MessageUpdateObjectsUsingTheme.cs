using UnityEngine;

/// <summary>
/// Unload all asset that were loaded with the theme manager. Banners, Template Sprites...
/// Theme Manager will also reload new asset from resources and update all objects on the scene
/// based on new textures.
/// </summary>
public class MessageUpdateObjectsUsingTheme : IMessage {

	private MessageUpdateObjectsUsingTheme()
	{
	}

	private static MessageUpdateObjectsUsingTheme instance = new MessageUpdateObjectsUsingTheme();
	/// <summary>
	/// Stateless message; the same instance is returned each time.
	/// </summary>
	public static MessageUpdateObjectsUsingTheme Create()
	{
		return instance;
	}
}
