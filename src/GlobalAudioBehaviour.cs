/*
 * Plays sound effects and background music in response to dispatched messages, and itself posts a
 * random background effect every so often. Volumes are read from user preferences once, in Awake.
 * Update restarts the music with a random theme track whenever the music source has no clip or has
 * stopped, so stopping the source is enough to switch tracks.
 */
using UnityEngine;

public class GlobalAudioBehaviour : MonoBehaviour, IMessageObserver {
	/// <summary>
	/// Indexed by the integer value of MessagePlayAudioFx.TYPE, so it needs one slot per type in
	/// enum order; null slots are skipped.
	/// </summary>
	public GameObject[] audioSourceFxArray;

	public GameObject audioSourceMusic;

	private AudioSource _audioSourceMusic;
	private bool _firstThemeLoaded = false;

	public float TIME_BETWEEN_RANDOM_FX = 200;

	/// <summary>
	/// Seconds until the first random effect; later delays are derived from TIME_BETWEEN_RANDOM_FX.
	/// </summary>
	private float _timeBeforeNextRandomFX = 100;

	void IMessageObserver.OnMessage( IMessage p_msg ) {
		System.Type lMsgType = p_msg.GetType();
		if ( lMsgType == typeof( MessagePlayAudioFx ) ) {
			MessagePlayAudioFx lMessage = p_msg as MessagePlayAudioFx;
			if ( audioSourceFxArray[ (int)lMessage.type ] != null ) {
				AudioSource lAudioSource = audioSourceFxArray[ (int)lMessage.type ].GetComponent<AudioSource>();
				lAudioSource.clip = lMessage.audioClip;
				lAudioSource.Play();
			}
		}
		else if ( lMsgType == typeof( MessagePlayAudioMusic ) ) {
			if ( _audioSourceMusic != null ) {
				MessagePlayAudioMusic lMessage = p_msg as MessagePlayAudioMusic;
				_audioSourceMusic.clip = lMessage.audioClip;
				_audioSourceMusic.Play();
			}
		}
		else if ( lMsgType == typeof( MessageThemeLoaded ) ) {
			if ( _audioSourceMusic != null ) {
				// The first theme load leaves the music playing; any later load stops it, so
				// Update picks a track from the new theme on the next frame.
				if ( _firstThemeLoaded ) {
					_audioSourceMusic.Stop();
				}
				_firstThemeLoaded = true;
			}
		}
	}

	void OnApplicationQuit() {
	}

	public void Awake() {
		DontDestroyOnLoad( this );

		if ( audioSourceFxArray != null ) {
			foreach ( GameObject oneAudioSourceFx in audioSourceFxArray ) {
				if ( oneAudioSourceFx != null ) {
					AudioSource lAudioSource = oneAudioSourceFx.GetComponent<AudioSource>();
					// Stored volumes are divided by 100 to fit AudioSource's 0..1 range, so a
					// stored 80 becomes 0.8.
					lAudioSource.volume = UserPreferences.GetLastFxVolume() / 100.0f;
				}
			}
		}

		if ( audioSourceMusic != null ) {
			_audioSourceMusic = audioSourceMusic.GetComponent<AudioSource>();
			_audioSourceMusic.volume = UserPreferences.GetLastMusicVolume() / 100.0f;
		}

		MessageDispatcher.Instance.attachObserver( this, typeof( MessagePlayAudioFx ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessagePlayAudioMusic ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageThemeLoaded ) );
	}

	void Start() {
	}

	void Update() {
		if ( _audioSourceMusic != null ) {
			if ( _audioSourceMusic.clip == null || !_audioSourceMusic.isPlaying ) {
				string lBackgroundMusicToLoad = GlobalUtils.GetRandomThemeObjectIdentifier( ThemeStructure.BACKGROUND_MUSIC_PREFIX, ThemeStructure.BACKGROUND_MUSIC_COUNT );

				_audioSourceMusic.clip = ThemeManager.Instance.GetThemeMusic( lBackgroundMusicToLoad );
				_audioSourceMusic.Play();
			}
		}

		_timeBeforeNextRandomFX -= Time.deltaTime;
		if ( _timeBeforeNextRandomFX < 0 ) {
			// lRandomFactor is in about 0.5..1.5, so with 200 the next delay is 100..300 s.
			float lRandomFactor = GlobalUtils.GetRandom( 0, 100 ) / 100.0f + 0.5f;
			_timeBeforeNextRandomFX = TIME_BETWEEN_RANDOM_FX * lRandomFactor;
			string lBackgroundFxToLoad = GlobalUtils.GetRandomThemeObjectIdentifier( ThemeStructure.BACKGROUND_FX_PREFIX, ThemeStructure.BACKGROUND_FX_COUNT );

			MessageDispatcher.Instance.postMessage( MessagePlayAudioFx.Create(
				ThemeManager.Instance.GetThemeFx( lBackgroundFxToLoad ), 
				MessagePlayAudioFx.TYPE.BACKGROUND_FX ) );
		}
	}
}
