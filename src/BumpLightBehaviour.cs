/*
 * Makes a light drift around a direction set by the theme, with its intensity taken from the theme
 * plus the user's setting. On either observed message, UpdateValues reloads the center angles, the
 * drift range and the intensity. Update picks a new random target rotation every timeToReach
 * seconds and slerps toward it.
 */
using UnityEngine;

public class BumpLightBehaviour : MonoBehaviour, IMessageObserver {
	
	private float _dt;
	private Quaternion _origin;
	private Quaternion _current;
	private Quaternion _target;
	public float centerRX = 20f;
	public float centerRY = 320f;
	public int delta = 10;
	public int timeToReach = 3;
	
	void IMessageObserver.OnMessage(IMessage p_msg){
		System.Type type = p_msg.GetType();
		if(type == typeof(MessageThemeLoaded)){
			UpdateValues();
		} else if(type == typeof(MessageLightingOffsetForBumpChanged)){
			UpdateValues();
		}
	}

	void Awake(){
		// Starting at timeToReach makes the first Update pick a target at once.
		_dt = timeToReach;
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageThemeLoaded));
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageLightingOffsetForBumpChanged));
	}
	
	// Use this for initialization
	void Start () {
	}

	void UpdateValues(){
		float lightIntensityFromTheme = 0;
		float positionForLighting = 0;

		ThemeManager tm = ThemeManager.Instance;
		tm.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_INTENSITY, out lightIntensityFromTheme);
		tm.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_BUMP_RX, out centerRX);
		tm.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_BUMP_RY, out centerRY);
		tm.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_BUMP_DELTA, out positionForLighting);

		float lightIntensityFromUserPref = UserPreferences.GetLightingForTheme(ThemeManager.Instance.GetThemeName());

		GetComponent<Light>().intensity = lightIntensityFromTheme + lightIntensityFromUserPref;
		// The cast truncates, so a theme value of 7.9 gives a drift of 7 degrees.
		delta = (int) positionForLighting;
	}
	
	// Update is called once per frame
	void Update () {
		_dt += Time.deltaTime;
		
		if (_dt > timeToReach) {
			_dt = 0;
			// Each draw is shifted by delta so it is centered on zero; with delta 10, a draw of 3
			// gives -7.
			int dcx = GlobalUtils.GetRandom(0, 2 * delta) - delta;
			int dcy = GlobalUtils.GetRandom(0, 2 * delta) - delta;
			
			_origin = Quaternion.Euler (new Vector3 (centerRX, centerRY, 0));
			// The old target becomes the new start, so each leg begins where the previous one
			// ended.
			_current = _target;
			_target = _origin * Quaternion.Euler(dcx, dcy, 0);
		}
		
		// The slerp fraction grows from 0 to 1 over timeToReach seconds.
		gameObject.transform.localRotation = Quaternion.Slerp (_current, _target, _dt / timeToReach);
	}
}
