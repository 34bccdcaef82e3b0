using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Loads the files asked for with MessageDownloadFile and MessageDownloadAssetBundle, then calls
/// the message's success or failure action with the filled WWWIP.
/// </summary>
public class GlobalDownloadBehaviour : MonoBehaviour, IMessageObserver {

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type lMsgType = p_msg.GetType();
		// The messages are shared instances, so their fields are copied before the next Create.
		if ( lMsgType == typeof( MessageDownloadFile ) ) {
			MessageDownloadFile lMsg = (MessageDownloadFile)p_msg;
			StartCoroutine( "Download", new object[] { lMsg.www, lMsg.actionOnSuccess, lMsg.actionOnFailed } );
		}
		else if ( lMsgType == typeof( MessageDownloadAssetBundle ) ) {
			MessageDownloadAssetBundle lMsg = (MessageDownloadAssetBundle)p_msg;
			StartCoroutine( "Download", new object[] { lMsg.www, lMsg.actionOnSuccess, lMsg.actionOnFailed } );
		}
	}

	void Awake() {
		DontDestroyOnLoad( this );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageDownloadFile ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageDownloadAssetBundle ) );
	}

	private IEnumerator Download( object[] p_request ) {
		WWWIP lWWWIP = (WWWIP)p_request[ 0 ];
		Action<WWWIP> lOnSuccess = (Action<WWWIP>)p_request[ 1 ];
		Action<WWWIP> lOnFailed = (Action<WWWIP>)p_request[ 2 ];

		lWWWIP.www = new WWW( lWWWIP.AjustedResourcePath );
		yield return lWWWIP.www;

		bool lIsSuccess = lWWWIP.www.error == null
			&& ( lWWWIP.type != WWWIP.Type.TypeAssetBundle || lWWWIP.www.assetBundle != null );
		Action<WWWIP> lAction = lIsSuccess ? lOnSuccess : lOnFailed;
		if ( lAction != null ) {
			lAction( lWWWIP );
		}
	}
}
