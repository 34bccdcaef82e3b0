using UnityEngine;
using System.Collections;

/// <summary>
/// Sends each MessageWebServer to the score server, then fills its result and calls onSuccess, or
/// onFailure when the server could not be reached or answered with an error.
/// </summary>
public class WebServerManager : MonoBehaviour, IMessageObserver {

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		if ( p_msg.GetType() == typeof( MessageWebServer ) ) {
			StartCoroutine( "SendRequest", p_msg );
		}
	}

	void Awake() {
		DontDestroyOnLoad( this );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageWebServer ) );
	}

	private IEnumerator SendRequest( MessageWebServer p_msg ) {
		WWW lWWW = new WWW( p_msg.url, p_msg.wwwForm );
		yield return lWWW;

		p_msg.isConnectionToTheServerWorked = lWWW.error == null;
		if ( p_msg.isConnectionToTheServerWorked ) {
			p_msg.result = lWWW.text;
			if ( p_msg.onSuccess != null ) {
				p_msg.onSuccess( p_msg );
			}
		}
		else {
			Debug.LogWarning( "Request " + p_msg.type + " to the web server failed: " + lWWW.error );
			if ( p_msg.onFailure != null ) {
				p_msg.onFailure( p_msg );
			}
		}
	}
}
