using UnityEngine;

/// <summary>
/// Unload all asset that was loaded with AssetBundle. Must be called after a loading with AssetBundle. 
/// Used by TemplateSpriteLoader, LayoutLoader (AssetBundle.WWWToParseSmallXMLLayoutFile() )
/// </summary>
public class MessageUnloadAssetBundles : IMessage {

	private MessageUnloadAssetBundles()
	{
	}

	private static MessageUnloadAssetBundles instance = new MessageUnloadAssetBundles();
	/// <summary>
	/// Stateless message; the same instance is returned each time.
	/// </summary>
	public static MessageUnloadAssetBundles Create()
	{
		return instance;
	}
}
