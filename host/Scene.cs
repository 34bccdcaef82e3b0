/*
 * Builds the game's objects in code and steps the engine loop for the host. Add makes a named
 * GameObject with one component, kept inactive, so Build can set the components' fields to one
 * another before it activates them together. Find looks an object up by that name. RunUntil
 * advances frames until a condition holds or a time budget runs out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game's scene as the scene file would hold it: the GameObjects, their components and the
/// components' inspector fields. Each object is awoken once its fields are set.
/// </summary>
public class Scene
{
	/// <summary>
	/// Keyed by name: a second Add with the same name replaces the entry, so Find returns the later
	/// object.
	/// </summary>
	private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	private readonly List<GameObject> toActivate = new List<GameObject>();

	public GameObject Find(string p_name)
	{
		GameObject l_object;
		return objects.TryGetValue(p_name, out l_object) ? l_object : null;
	}

	private T Add<T>(string p_name, bool p_isActive = true) where T : Component
	{
		GameObject l_object = new GameObject(p_name);
		// Inactive until Build's last loop, so the component's Awake waits for the fields that
		// Build sets after this call.
		l_object.SetActive(false);
		objects[p_name] = l_object;
		if (p_isActive)
		{
			toActivate.Add(l_object);
		}
		return l_object.AddComponent<T>();
	}

	public static Scene Build()
	{
		Scene l_scene = new Scene();
		l_scene.Add<GlobalAsyncActions>("GlobalAsyncActions");
		l_scene.Add<GlobalDownloadBehaviour>("GlobalDownloadBehaviour");
		l_scene.Add<WebServerManager>("WebServerManager");
		l_scene.Add<ThemeManager>("ThemeManager");
		PlayerStatisticsEvaluator l_evaluator = l_scene.Add<PlayerStatisticsEvaluator>("PlayerStatisticsEvaluator");
		l_scene.Add<StatisticsManager>("StatisticsManager").playerStatisticsEvaluator = l_evaluator;

		MainToolbarController l_toolbar = l_scene.Add<MainToolbarController>("MainToolbar");
		// Not activated here: the dialogs stay hidden until the toolbar opens them.
		l_toolbar.changeThemeDialog = l_scene.Add<Transform>("ChangeThemeDialog", false).gameObject;
		l_toolbar.changeLayoutDialog = l_scene.Add<Transform>("ChangeLayoutDialog", false).gameObject;
		l_toolbar.bottomLabel = l_scene.Add<UILabel>("BottomLabel");

		GlobalBehaviour l_global = l_scene.Add<GlobalBehaviour>("GlobalBehaviour");
		l_global.mainToolbarController = l_toolbar;
		l_global.uiAtlas = l_scene.Add<UIAtlas>("UIAtlas");

		GlobalAudioBehaviour l_audio = l_scene.Add<GlobalAudioBehaviour>("GlobalAudioBehaviour");
		// Four effect sources, named AudioFx0 to AudioFx3.
		l_audio.audioSourceFxArray = new GameObject[4];
		for (int l_i = 0; l_i < l_audio.audioSourceFxArray.Length; ++l_i)
		{
			l_audio.audioSourceFxArray[l_i] = l_scene.Add<AudioSource>("AudioFx" + l_i).gameObject;
		}
		l_audio.audioSourceMusic = l_scene.Add<AudioSource>("AudioMusic").gameObject;

		// The second component is on an object already queued for activation, so it awakes with
		// the light.
		l_scene.Add<Light>("BumpLight").gameObject.AddComponent<BumpLightBehaviour>();
		l_scene.Add<GlobalDebugBehaviour>("GlobalDebugBehaviour");
		l_scene.Add<MahjongManager>("MahjongManager");

		DialogWin l_dialog = l_scene.Add<DialogWin>("DialogWin");
		l_dialog.mainToolBar = l_toolbar.gameObject;
		l_dialog.playerStatisticsEvaluator = l_evaluator.gameObject;
		l_dialog.layout = l_scene.Add<UISprite>("LayoutSprite");
		l_dialog.rankScore = l_scene.Add<UILabel>("RankScore");
		l_dialog.playerScore = l_scene.Add<UILabel>("PlayerScore");
		l_dialog.worldwideScore = l_scene.Add<UILabel>("WorldwideScore");
		l_dialog.rankTime = l_scene.Add<UILabel>("RankTime");
		l_dialog.playerTime = l_scene.Add<UILabel>("PlayerTime");
		l_dialog.worldwideTime = l_scene.Add<UILabel>("WorldwideTime");
		l_dialog.recapText = l_scene.Add<UILabel>("RecapText");

		// Objects are activated in the order they were added, so earlier ones awake first.
		foreach (GameObject l_object in l_scene.toActivate)
		{
			l_object.SetActive(true);
		}
		return l_scene;
	}

	/// <summary>
	/// Runs frames of p_frameTime seconds, paced at the real time as the engine runs them, until
	/// the condition holds or p_seconds have passed; the file and network work of the game goes on
	/// in threads meanwhile.
	/// </summary>
	public static bool RunUntil(Func<bool> p_condition, float p_seconds, float p_frameTime = 1 / 30f)
	{
		// With 10 seconds and 1/30 per frame this runs about 300 frames. A budget of 0 or less, as
		// from an unparsed wait, runs no frame.
		for (float l_t = 0; l_t < p_seconds; l_t += p_frameTime)
		{
			if (p_condition())
			{
				return true;
			}
			EngineLoop.Frame(p_frameTime);
			// (int)(1/30 * 1000) is 33 ms, slightly under the frame time.
			Thread.Sleep((int)(p_frameTime * 1000));
		}
		// Checked once more after the budget, so a condition met by the last frame still gives
		// true.
		return p_condition();
	}
}
