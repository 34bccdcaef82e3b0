using UnityEngine;
using System.Collections;

/// <summary>
/// Sends each MessageWebServer to the score server, then fills its result and calls onSuccess, or
/// onFailure when the server could not be reached or answered with an error. A request that worked
/// also starts the upload of the statistics queued while the server could not be reached.
/// </summary>
public class WebServerManager : MonoBehaviour, IMessageObserver {

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		if ( p_msg.GetType() == typeof( MessageWebServer ) ) {
			StartCoroutine( "SendRequest", p_msg );
		}
	}

	private bool isUploadingUnpostedStatistics = false;

	void Awake() {
		DontDestroyOnLoad( this );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageWebServer ) );
		// Statistics queued in an earlier run are uploaded once a request to the server works.
		WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData = WebServerStatsUPLOAD_UNPOSTED_STATISTICS.ReadQueuedLines().Count > 0;
	}

	private void OnUnpostedStatisticsUploaded() {
		isUploadingUnpostedStatistics = false;
	}

	private IEnumerator SendRequest( MessageWebServer p_msg ) {
		WWW lWWW = new WWW( p_msg.url, p_msg.wwwForm );
		yield return lWWW;

		p_msg.isConnectionToTheServerWorked = lWWW.error == null;
		if ( p_msg.isConnectionToTheServerWorked ) {
			p_msg.result = lWWW.text;
			if ( WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData && !isUploadingUnpostedStatistics ) {
				isUploadingUnpostedStatistics = true;
				new WebServerStatsUPLOAD_UNPOSTED_STATISTICS( OnUnpostedStatisticsUploaded ).DoUpdate();
			}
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
