/*
 * Collects debug messages by severity and draws them as up to four on-screen GUI windows in a
 * two-by-two grid. OnMessage appends each line to a per-severity list; OnGUI reads keyboard events
 * to decide which windows to force visible and which lists to clear, then draws a window for every
 * severity that is forced or has a list. WindowFunction fills each window with the latest lines.
 * Window ids are the severity enum values, which is how WindowFunction finds its list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalDebugBehaviour : MonoBehaviour, IMessageObserver {
	const int loadingWindowHeight = 300;
	const int lineDY = 23;
	const int lineXOffset = 10;
	const int lineYOffset = 18;
	const int maxLines = 15;
	const float timeToAppear = 1;
	bool showFatal = false;
	bool showError = false;
	bool showWarning = false;
	bool showVerbose = false;

	/// <summary>
	/// Holds a list only for severities that received a line; removing a severity deletes its key,
	/// which also hides its window.
	/// </summary>
	Dictionary<MessageDebug.DebugType, List<string>> dictionary = new Dictionary<MessageDebug.DebugType, List<string>>();

	int dynamicWindowWidth = 100;

	string ALL_KEYS = "F1";
	string FATAL_KEY = "F2";
	string ERROR_KEY = "F3";
	string WARNING_KEY = "F4";
	string VERBOSE_KEY = "F5";
	
	/// <summary>
	/// In Unity key strings a leading # means Shift, so Shift+F1..F5 clear lines while plain F1..F5
	/// show windows.
	/// </summary>
	string REMOVE_ALL_KEY = "#F1";
	string REMOVE_FATAL_KEY = "#F2";
	string REMOVE_ERROR_KEY = "#F3";
	string REMOVE_WARNING_KEY = "#F4";
	string REMOVE_VERBOSE_KEY = "#F5";

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type lMsgType = p_msg.GetType();

		if ( lMsgType == typeof( MessageDebug ) ) {
			MessageDebug lMessageDebug = (MessageDebug)p_msg;

			MessageDebug.DebugType lType = lMessageDebug.GetDebugType();
			switch ( lType ) {
				case MessageDebug.DebugType.REMOVE_ALL:
				case MessageDebug.DebugType.REMOVE_ALL_FATAL:
					break;
				case MessageDebug.DebugType.REMOVE_ALL_ERROR:
				case MessageDebug.DebugType.REMOVE_FATAL:
					break;
				case MessageDebug.DebugType.REMOVE_ALL_WARNING:
				case MessageDebug.DebugType.REMOVE_ERROR:
					break;
				case MessageDebug.DebugType.REMOVE_ALL_VERBOSE:
				case MessageDebug.DebugType.REMOVE_WARNING:
					break;
				case MessageDebug.DebugType.REMOVE_VERBOSE:
					break;

				
				case MessageDebug.DebugType.FATAL:
					AddLine( lType, lMessageDebug.text );
					break;

				case MessageDebug.DebugType.ERROR:
					AddLine( lType, lMessageDebug.text );
					break;

				case MessageDebug.DebugType.WARNING:
					AddLine( lType, lMessageDebug.text );
					break;

				case MessageDebug.DebugType.VERBOSE:
					AddLine( lType, lMessageDebug.text );
					break;
			}          	
		}
	}

	/// <summary>
	/// Creates the list on the first line of a severity; lists keep every line, and only the last
	/// maxLines are drawn.
	/// </summary>
	void AddLine( MessageDebug.DebugType p_type, string p_text ) {
		if ( !dictionary.ContainsKey( p_type ) ) {
			dictionary[ p_type ] = new List<string>();
		}
		dictionary[ p_type ].Add( p_text );
	}

	void OnApplicationQuit() {
	}

	void Awake() {
		DontDestroyOnLoad( this );

		MessageDispatcher.Instance.attachObserver( this, typeof( MessageDebug ) );
	}

	
	public void OnGUI() {
		// OnGUI runs once per GUI event, so these flags are true only during the event that
		// matches the key; the show flags can then draw a window even when it has no lines.
		bool lisAllKeyPressed = isKey( ALL_KEYS );
		// F1 shows all, F2 fatal, F3 error, F4 warning, F5 verbose.
		bool lisFatalKeyPressed = isKey( FATAL_KEY );
		bool lisErrorKeyPressed = isKey( ERROR_KEY );
		bool lisWarningKeyPressed = isKey( WARNING_KEY );
		bool lisVerboseKeyPressed = isKey( VERBOSE_KEY );

		bool lRemoveAll = isKey( REMOVE_ALL_KEY );
		bool lRemoveFatal = isKey( REMOVE_FATAL_KEY );
		bool lRemoveError = isKey( REMOVE_ERROR_KEY );
		bool lRemoveWarning = isKey( REMOVE_WARNING_KEY );
		bool lRemoveVerbose = isKey( REMOVE_VERBOSE_KEY );

		showVerbose = lisVerboseKeyPressed || lisAllKeyPressed;
		showWarning = lisWarningKeyPressed || lisAllKeyPressed;
		showError = lisErrorKeyPressed || lisAllKeyPressed;
		showFatal = lisFatalKeyPressed || lisAllKeyPressed;
		// No key hides the windows: those that hold lines are always drawn.
		bool lShowNothing = false;
		dynamicWindowWidth = Screen.width / 2;

		// Clear-all takes precedence; the single-severity Shift keys are checked only when it is
		// not pressed.
		if ( lRemoveAll ) {
			if ( dictionary.ContainsKey( MessageDebug.DebugType.ERROR ) ) {
				dictionary[ MessageDebug.DebugType.ERROR ].Clear();
			}
			if ( dictionary.ContainsKey( MessageDebug.DebugType.FATAL ) ) {
				dictionary[ MessageDebug.DebugType.FATAL ].Clear();
			}
			if ( dictionary.ContainsKey( MessageDebug.DebugType.WARNING ) ) {
				dictionary[ MessageDebug.DebugType.WARNING ].Clear();
			}
			if ( dictionary.ContainsKey( MessageDebug.DebugType.VERBOSE ) ) {
				dictionary[ MessageDebug.DebugType.VERBOSE ].Clear();
			}

			dictionary[ MessageDebug.DebugType.ERROR ] = null;
			dictionary[ MessageDebug.DebugType.FATAL ] = null;
			dictionary[ MessageDebug.DebugType.WARNING ] = null;
			dictionary[ MessageDebug.DebugType.VERBOSE ] = null;
			dictionary.Clear();
		}
		else {
			if ( lRemoveFatal ) {
				if ( dictionary.ContainsKey( MessageDebug.DebugType.FATAL ) ) {
					dictionary[ MessageDebug.DebugType.FATAL ].Clear();
				}

				dictionary.Remove( MessageDebug.DebugType.FATAL );
			}

			if ( lRemoveError ) {
				if ( dictionary.ContainsKey( MessageDebug.DebugType.ERROR ) ) {
					dictionary[ MessageDebug.DebugType.ERROR ].Clear();
				}

				dictionary.Remove( MessageDebug.DebugType.ERROR );
			}

			if ( lRemoveWarning ) {
				if ( dictionary.ContainsKey( MessageDebug.DebugType.WARNING ) ) {
					dictionary[ MessageDebug.DebugType.WARNING ].Clear();
				}

				dictionary.Remove( MessageDebug.DebugType.WARNING );
			}

			if ( lRemoveVerbose ) {
				if ( dictionary.ContainsKey( MessageDebug.DebugType.VERBOSE ) ) {
					dictionary[ MessageDebug.DebugType.VERBOSE ].Clear();
				}

				dictionary.Remove( MessageDebug.DebugType.VERBOSE );
			}
		}

		// Windows start at y=300 in a grid of half-screen width and 15*23=345 pixels height:
		// fatals top left, errors top right, warnings at y=645 on the left, verboses to their
		// right.
		if ( showFatal || ( !lShowNothing && dictionary.ContainsKey( MessageDebug.DebugType.FATAL ) ) ) {
			GUI.Window( (int)MessageDebug.DebugType.FATAL, new Rect( 0, loadingWindowHeight, dynamicWindowWidth, maxLines * lineDY ), WindowFunction, "Fatals" );
		}
		if ( showError || ( !lShowNothing && dictionary.ContainsKey( MessageDebug.DebugType.ERROR ) ) ) {
			GUI.Window( (int)MessageDebug.DebugType.ERROR, new Rect( dynamicWindowWidth, loadingWindowHeight, dynamicWindowWidth, maxLines * lineDY ), WindowFunction, "Errors" );
		}
		if ( showWarning || ( !lShowNothing && dictionary.ContainsKey( MessageDebug.DebugType.WARNING ) ) ) {
			GUI.Window( (int)MessageDebug.DebugType.WARNING, new Rect( 0, loadingWindowHeight + maxLines * lineDY, dynamicWindowWidth, maxLines * lineDY ), WindowFunction, "Warnings" );
		}
		if ( showVerbose || ( !lShowNothing && dictionary.ContainsKey( MessageDebug.DebugType.VERBOSE ) ) ) {
			GUI.Window( (int)MessageDebug.DebugType.VERBOSE, new Rect( dynamicWindowWidth, loadingWindowHeight + maxLines * lineDY, dynamicWindowWidth, maxLines * lineDY ), WindowFunction, "Verboses" );
		}
	}

	void WindowFunction( int p_windowID ) {
		MessageDebug.DebugType lType = (MessageDebug.DebugType)p_windowID;
		if ( dictionary.ContainsKey( lType ) ) {
			List<string> lLines = dictionary[ lType ];
			// Shows the newest maxLines lines: with 20 lines, indices 5 to 19 are drawn; with 4
			// lines, 0 to 3.
			int lIndexFirstLineToDisplay = System.Math.Max( 0, lLines.Count - maxLines );
			int lIndexLastLineToDisplay = System.Math.Min( lIndexFirstLineToDisplay + maxLines, lLines.Count );
			int lCurrentLine = 0;
			for ( int i = lIndexFirstLineToDisplay; i < lIndexLastLineToDisplay; ++i ) {
				string lLine = lLines[ i ];
				// The increment is applied before use, so the first label sits at y=18 and each
				// next one 18 pixels lower, with the window width minus 10 pixels on each side.
				GUI.Label( new Rect( lineXOffset, ( lCurrentLine += 1 ) * lineYOffset, dynamicWindowWidth - 2 * lineXOffset, lineDY ), lLine );
			}
		}
	}

	private bool isKey( string p_key ) {
		// Event.KeyboardEvent builds an event from the key string, which is compared with the GUI
		// event now being handled.
		return Event.current.Equals( Event.KeyboardEvent( p_key ) );
	}
}
