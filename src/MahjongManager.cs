using UnityEngine;
using System.IO.Hashing;
using System.Text;

/// <summary>
/// The running game: its board, score and elapsed time. Starts a new game when a layout is chosen
/// or the current one is dealt again.
/// </summary>
public class MahjongManager : MonoBehaviour, IMessageObserver {
	public static MahjongManager Instance { get; private set; }

	public MahjongGrid mahjongGrid;
	public int currentScore;
	public float currentTime;

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type pMsgType = p_msg.GetType();
		if ( pMsgType == typeof( MessageLoadNewGameLayout ) ) {
			MessageLoadNewGameLayout lMsg = (MessageLoadNewGameLayout)p_msg;
			StartNewGame( lMsg.layoutIndex, lMsg.layoutName, lMsg.layoutDescription );
		}
		else if ( pMsgType == typeof( MessageThemeLoaded ) && ( (MessageThemeLoaded)p_msg ).isSuccess ) {
			// A loaded theme brings its own layouts: the game goes on with the theme's layout at the
			// index last played.
			ThemeManager lThemeManager = ThemeManager.Instance;
			int lIndex = UserPreferences.GetLastLayoutPlayedIndex();
			if ( lIndex < 0 || lIndex >= GlobalUtils.LAYOUT_COUNT_PER_THEME ) {
				lIndex = 0;
			}
			StartNewGame( lIndex, lThemeManager.GetThemeLayoutName( lIndex ), lThemeManager.GetThemeLayoutDescription( lIndex ) );
		}
		else if ( pMsgType == typeof( MessageCreateNewGameFromCurrentLayout ) ) {
			StartNewGame( ( (MessageCreateNewGameFromCurrentLayout)p_msg ).seed );
		}
	}

	void Awake() {
		Instance = this;
		DontDestroyOnLoad( this );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageLoadNewGameLayout ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageCreateNewGameFromCurrentLayout ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageThemeLoaded ) );
	}

	void Update() {
		currentTime += Time.deltaTime;
	}

	/// <summary>
	/// Records the layout as the last one played, then deals it.
	/// </summary>
	private void StartNewGame( int p_layoutIndex, string p_layoutName, string p_layoutDescription ) {
		UserPreferences.SetLastLayoutPlayed( p_layoutIndex, p_layoutName,
			(int)Crc32.HashToUInt32( Encoding.UTF8.GetBytes( p_layoutDescription ?? string.Empty ) ) );
		StartNewGame( new System.Random().Next() );
	}

	private void StartNewGame( int p_seed ) {
		Debug.Log( "New game on layout " + UserPreferences.GetLastLayoutPlayedName() + " with seed " + p_seed );
		mahjongGrid = new MahjongGrid( p_seed );
		currentScore = 0;
		currentTime = 0;
	}

	public int GetCurrentScore() {
		return currentScore;
	}

	public float GetCurrentTime() {
		return currentTime;
	}
}
