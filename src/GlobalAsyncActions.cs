using UnityEngine;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Collects AsyncTask objects posted as messages, starts each on its own thread, and calls
/// OnTaskDone on the main thread, where Unity objects may be touched.
/// </summary>
public class GlobalAsyncActions : MonoBehaviour, IMessageObserver {
	private List<AsyncTask> ioActionsToProcess = new List<AsyncTask>();
	private List<AsyncTask> ioActionsBeingProcessed = new List<AsyncTask>();
	private List<AsyncTask> ioActionsDone = new List<AsyncTask>();

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type lMsgType = p_msg.GetType();
		if ( lMsgType == typeof( MessageAsyncAction ) ) {
			MessageAsyncAction lMessageAsyncAction = (p_msg as MessageAsyncAction);
			// Queued here and moved into the processing list only in the next Update, so this list
			// is never changed while it is being iterated.
			ioActionsToProcess.Add( lMessageAsyncAction.asyncAction );
		}
	}

	void OnApplicationQuit() {
		ioActionsToProcess.Clear();
		ioActionsBeingProcessed.Clear();
	}

	// Use this for initialization
	void Awake() {
		DontDestroyOnLoad( this );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageAsyncAction ) );
	}

	// Use this for initialization
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
		UpdateAsyncActions();
	}

	public void UpdateAsyncActions() {
		//Add new actions
		if ( ioActionsToProcess.Count > 0 ) {
			for ( int i = 0; i < ioActionsToProcess.Count; ++i ) {
				AsyncTask lAction = ioActionsToProcess[ i ];
				ioActionsBeingProcessed.Add( lAction );
			}
			ioActionsToProcess.Clear();
		}

		//Process actions
		if ( ioActionsBeingProcessed.Count > 0 ) {
			//Run not started threads
			for ( int i = 0; i < ioActionsBeingProcessed.Count; ++i ) {
				AsyncTask lAction = ioActionsBeingProcessed[ i ];
				// Marked started here, before its thread runs, so that one thread is started for it.
				if ( !lAction.IsStarted() ) {
					lAction.SetStarted();
					Thread ioThread = new Thread( lAction.ThreadRun );
					ioThread.Start();
				}
			}

			//Update Unity data
			ioActionsDone.Clear();
			for ( int i = 0; i < ioActionsBeingProcessed.Count; ++i ) {
				AsyncTask lAction = ioActionsBeingProcessed[ i ];
				if ( lAction.IsDone() ) {
					// OnTaskDone runs on the main thread, and exactly once, because the task is
					// removed in the same frame. A task done after this loop waits for the next one.
					lAction.OnTaskDone();
					ioActionsDone.Add( lAction );
				}
			}

			//Remove finished
			for ( int i = ioActionsBeingProcessed.Count - 1; i >= 0; --i ) {
				AsyncTask lAction = ioActionsBeingProcessed[ i ];
				if ( ioActionsDone.Contains( lAction ) ) {
					ioActionsBeingProcessed.RemoveAt( i );
				}
			}
		}
	}
}
