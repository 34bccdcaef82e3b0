/*
 * Sets up app-wide state at launch and reacts to theme loading. It clears cached theme data after
 * a version change, starts theme loading and a stats session, swaps the UI atlas when a theme
 * arrives, and on the first successful load opens the theme dialog and hides the splash screen.
 */
using UnityEngine;

public class GlobalBehaviour : MonoBehaviour, IMessageObserver {
	public MainToolbarController mainToolbarController;
	public UIAtlas uiAtlas;
	private WebServerStatsADD_GAME_SESSION _gameSession;
	

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type lMsgType = p_msg.GetType();
		if ( lMsgType == typeof( MessageThemeLoaded ) ) {
			MessageThemeLoaded lMsg = (MessageThemeLoaded)p_msg;
			if ( lMsg.isSuccess ) {
				Debug.Log( "Theme has finished being loaded correctly." );

				if ( uiAtlas != null ) {
					GameObject lLoadedUIAtlasPacked = ThemeManager.Instance.GetThemeObject( ThemeStructure.UI_ATLAS ) as GameObject;
					if ( lLoadedUIAtlasPacked != null ) {
						uiAtlas.replacement = lLoadedUIAtlasPacked.GetComponent<UIAtlas>();
					}
					else {
						Debug.LogError( "Asset bundle doesn't contain the expected UI_ATLAS" );
					}
				}

				// Runs only for the first successful load, because SetIsFirstLoadingDone below
				// stops later loads from reopening the dialog.
				if ( mainToolbarController != null && !ThemeManager.Instance.IsFirstLoadingDone() ) {
					if ( UserPreferences.IsFirstTimeGameLaunched() ) {
						UserPreferences.CreateAllPlayers();
						mainToolbarController.OpenChangeThemeDialog();
					}
					else {
						mainToolbarController.OpenChangeThemeDialog();
					}
					MessageDispatcher.Instance.postMessage( MessageHideSplashScreen.Create() );
					ThemeManager.Instance.SetIsFirstLoadingDone();
				}
			}
			else {
				Debug.LogError( "Failure while loading theme." );
				// A failed first load falls back to the default theme; failures after the first
				// load are only logged.
				if ( !ThemeManager.Instance.IsFirstLoadingDone() ) {
					ThemeManager.Instance.LoadTheme( UserPreferences.THEME_DEFAULT );
				}
			}
		}
	}

	void OnApplicationQuit() {
		if ( !UserPreferences.IsRegistered() ) {
			Application.OpenURL( GlobalUtils.WEBSITE_ADDRESS_FOR_INFORMATIONS );
		}
	}

	public void Awake() {
		DontDestroyOnLoad( this );

		GlobalUtils.floatToRawIntBits( 1 );

		// A launch counts as the first one when no unique identifier is stored yet.
		UserPreferences.SetIsFirstTimeGameLaunched( !UserPreferences.IsUniqueIdentifierSet() );
		
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageThemeLoaded ) );

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start() {
		// A stored version that differs from VERSION discards downloaded theme files and asks for
		// registration to be sent again.
		if ( UserPreferences.GetVersion() != UserPreferences.VERSION ) {
			//Delete Data, new version !
			FilesUtils.DeleteFolder( GlobalUtils.GetPersistentThemeFolder() );

			UserPreferences.SetVersionIntoRegistry();

			UserPreferences.SetNeedToSendRegistration( true );
		}

		ThemeManager.Instance.loadDefaultTextures();
		ThemeManager.Instance.loadAvailableThemes();

		if ( _gameSession == null ) {
			_gameSession = new WebServerStatsADD_GAME_SESSION();
			_gameSession.DoUpdate();
		}
	}

	void Update() {
	}
}
