/*
 * Tests the theme manager through full game starts: the built-in theme's assets, layouts and
 * values, switching to a downloaded theme and deleting it, a failed load leaving the loaded theme
 * in place, and the bump light and audio that follow the theme.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ThemeTests
{
	[Fact]
	public void TheBuiltInThemeIsLoadedWithItsAssetsLayoutsAndValues()
	{
		using (TestWorld l_world = new TestWorld())
		{
			// Its description is in the persistent path too, and the one listed first is taken.
			string l_descriptions = Path.Combine(l_world.persistent, "themes_descriptions");
			Directory.CreateDirectory(l_descriptions);
			File.Copy(Path.Combine(Application.dataPath, "themes_descriptions", "theme_asian_description.json"), Path.Combine(l_descriptions, "theme_asian_description.json"));
			Recorder<MessageThemeLoaded> l_loaded = new Recorder<MessageThemeLoaded>(m => m.isSuccess);
			l_world.StartGame();
			ThemeManager l_themes = ThemeManager.Instance;

			// Exactly one load message was posted during the start, a success.
			Assert.Equal(new object[] { true }, l_loaded.seen);
			Assert.True(l_themes.isThemeLoaded);
			Assert.Equal("asian", l_themes.GetThemeName());
			Assert.Equal(new[] { "dummy", "white", "errorloading", "playerdefaultavatar" },
				new[] { l_themes.dummyTexture.name, l_themes.whiteTexture.name, l_themes.errorLoadingTexture.name, l_themes.playerDefaultAvatarTexture.name });
			// Fortress is at index 1, bridge at 2 and pyramid at 3, and an unknown name gives -1.
			Assert.Equal("fortress", l_themes.GetThemeLayoutName(1));
			Assert.Equal(2, l_themes.GetThemeLayoutIndex("bridge"));
			Assert.Equal(-1, l_themes.GetThemeLayoutIndex("unknown"));
			Assert.Equal("placeholder layout pyramid\n", l_themes.GetThemeLayoutDescription(3));
			int l_count;
			float l_intensity;
			// The description's int and float values; an unknown key returns false.
			Assert.True(l_themes.GetIntValue(ThemeStructure.BACKGROUND_MUSIC_COUNT, out l_count) && l_count == 2);
			Assert.True(l_themes.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_INTENSITY, out l_intensity) && l_intensity == 1.2f);
			Assert.False(l_themes.GetIntValue("UNKNOWN", out l_count));
			Assert.Equal("music_1", l_themes.GetThemeMusic("BACKGROUND_MUSIC_1").name);
			Assert.Equal("ambient_0", l_themes.GetThemeFx("BACKGROUND_FX_0").name);
			Assert.Equal("tiles_diffuse", l_themes.GetThemeTexture(ThemeStructure.TILES_DIFFUSE).name);
			Assert.NotNull(((GameObject)l_themes.GetThemeObject(ThemeStructure.UI_ATLAS)).GetComponent<UIAtlas>());
			// BACKGROUND_MUSIC_7 is not among the files, so null.
			Assert.Null(l_themes.GetThemeMusic("BACKGROUND_MUSIC_7"));

			// The expected x is a base plus two steps of UV_SYMBOLS_U_INC, compared to five
			// decimals; y must match exactly.
			Vector4 l_uv = ThemeManager.ComputeUVForTile(5, 3);
			Assert.Equal(0.5371094f + 2 * ThemeManager.UV_SYMBOLS_U_INC, l_uv.x, 5);
			Assert.Equal(0.4140625f, l_uv.y);
		}
	}

	[Fact]
	public void ADownloadedThemeIsListedAndSwitchedToWithItsMusic()
	{
		using (TestWorld l_world = new TestWorld())
		{
			l_world.AddTheme("forest");
			// Winter carries the download-progress file, so it is not listed as existing.
			l_world.AddTheme("winter", true, true);
			UserPreferences.SetVersionIntoRegistry();
			Scene l_scene = l_world.StartGame();
			ThemeManager l_themes = ThemeManager.Instance;
			Assert.True(l_themes.IsThemeListedInListOfExisting("forest"));
			Assert.False(l_themes.IsThemeListedInListOfExisting("winter"));
			AudioSource l_music = l_scene.Find("AudioMusic").GetComponent<AudioSource>();
			// At start the built-in theme's music plays; clips keep their file names.
			Assert.True(Scene.RunUntil(() => l_music.isPlaying, 1));
			Assert.StartsWith("music_", l_music.clip.name);

			Recorder<MessageThemeLoaded> l_loaded = new Recorder<MessageThemeLoaded>(m => m.isSuccess);
			l_themes.LoadTheme("forest");
			Assert.True(Scene.RunUntil(() => l_loaded.seen.Count > 0, 10));
			Assert.Equal(new object[] { true }, l_loaded.seen);
			Assert.Equal("forest", l_themes.GetThemeName());
			// AddTheme renamed layout_fortress to layout_b, so index 1 is now b, and the music
			// switches to the forest clips.
			Assert.Equal("b", l_themes.GetThemeLayoutName(1));
			Assert.True(Scene.RunUntil(() => l_music.isPlaying && l_music.clip.name.StartsWith("forest_music_"), 1));

			// The deleted folder's path is returned.
			Assert.Equal(Path.Combine(l_world.persistent, "themes", "forest"), l_themes.DeleteThemeFromDisk("forest"));
			Assert.False(Directory.Exists(Path.Combine(l_world.persistent, "themes", "forest")));
		}
	}

	[Theory]
	[InlineData(false, "team@example.com")]
	[InlineData(true, "no mail")]
	public void AThemeWithoutItsBundleOrWithAnInvalidDescriptionFailsToLoadAndTheLoadedThemeStays(bool p_withBundle, string p_authorMail)
	{
		using (TestWorld l_world = new TestWorld())
		{
			// Either the bundle is missing, or the mail lacks the @ the description check
			// requires.
			l_world.AddTheme("broken", p_withBundle, false, p_authorMail);
			UserPreferences.SetVersionIntoRegistry();
			PlayerPrefs.SetFloat("lighting_asian", 0.3f);
			Scene l_scene = l_world.StartGame();
			ThemeManager l_themes = ThemeManager.Instance;
			Recorder<MessageThemeLoaded> l_loaded = new Recorder<MessageThemeLoaded>(m => m.isSuccess);
			l_themes.LoadTheme("broken");
			Assert.True(Scene.RunUntil(() => l_loaded.seen.Count > 0, 10));
			// The failed load posts one false, and everything below still shows the asian theme.
			Assert.Equal(new object[] { false }, l_loaded.seen);

			float l_intensity;
			Assert.True(l_themes.isThemeLoaded);
			Assert.Equal("asian", l_themes.GetThemeName());
			Assert.Equal("fortress", l_themes.GetThemeLayoutName(1));
			Assert.True(l_themes.GetFloatValue(ThemeStructure.SYMBOLS_LIGHT_INTENSITY, out l_intensity) && l_intensity == 1.2f);
			Assert.Equal(1.5f, l_scene.Find("BumpLight").GetComponent<Light>().intensity, 5);
			AudioSource l_music = l_scene.Find("AudioMusic").GetComponent<AudioSource>();
			Assert.True(Scene.RunUntil(() => l_music.isPlaying, 1));
			Assert.StartsWith("music_", l_music.clip.name);
		}
	}

	[Fact]
	public void TheBumpLightTakesTheThemeIntensityPlusThePlayerOffsetAndTurnsWithinTheDelta()
	{
		using (TestWorld l_world = new TestWorld())
		{
			// The player's offset for this theme; with the theme's 1.2 the light gets 1.5.
			PlayerPrefs.SetFloat("lighting_asian", 0.3f);
			Scene l_scene = l_world.StartGame();
			GameObject l_light = l_scene.Find("BumpLight");
			Assert.Equal(1.5f, l_light.GetComponent<Light>().intensity, 5);

			Quaternion l_centre = Quaternion.Euler(new Vector3(20f, 320f, 0));
			// Twenty seconds in 0.1 s frames, with the angle from the centre checked after each.
			for (int l_frame = 0; l_frame < 200; ++l_frame)
			{
				EngineLoop.Frame(0.1f);
				Quaternion l_rotation = l_light.transform.localRotation;
				// The angle between two unit quaternions is 2·acos(|dot|); the absolute value
				// counts q and -q as one rotation, and Min(1) keeps rounding from pushing acos out
				// of range.
				double l_dot = Math.Abs(l_rotation.x * l_centre.x + l_rotation.y * l_centre.y + l_rotation.z * l_centre.z + l_rotation.w * l_centre.w);
				double l_degrees = 2 * Math.Acos(Math.Min(1, l_dot)) * 180 / Math.PI;
				Assert.True(l_degrees <= 10 * Math.Sqrt(2) + 0.01, "turned " + l_degrees + " degrees from the centre");
			}
		}
	}

	[Fact]
	public void AudioPlaysEachFxOnItsSlotAndAnAmbientFxOnceItsDelayRunsOut()
	{
		using (TestWorld l_world = new TestWorld())
		{
			Scene l_scene = l_world.StartGame();
			AudioClip l_clip = ThemeManager.Instance.GetThemeFx("BACKGROUND_FX_1");
			MessageDispatcher.Instance.postMessage(MessagePlayAudioFx.Create(l_clip, MessagePlayAudioFx.TYPE.TILE_ASSOCIATION_FX));
			AudioSource l_slot = l_scene.Find("AudioFx2").GetComponent<AudioSource>();
			// The association fx plays on slot AudioFx2 as soon as it is posted.
			Assert.True(l_slot.isPlaying);
			Assert.Same(l_clip, l_slot.clip);

			// The first ambient fx comes after 100 s; each next one 100 to 300 s later.
			Recorder<MessagePlayAudioFx> l_fx = new Recorder<MessagePlayAudioFx>(m => m.type);
			// The recorder is attached after the association fx, so it holds only what these
			// frames post; in 199 s the first ambient fx comes at 100 s and the next no sooner
			// than 200 s, so exactly one is seen.
			for (int l_second = 0; l_second < 199; ++l_second)
			{
				EngineLoop.Frame(1f);
			}
			Assert.Equal(new object[] { MessagePlayAudioFx.TYPE.BACKGROUND_FX }, l_fx.seen);
			// The ambient fx plays on AudioFx3 with one of the theme's ambient clips.
			Assert.StartsWith("ambient_", l_scene.Find("AudioFx3").GetComponent<AudioSource>().clip.name);
		}
	}
}
