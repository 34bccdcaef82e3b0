/*
 * Tests how a JSON theme description becomes a ThemeStructure: its read fields, the filtered files
 * and values, and which missing or malformed fields make it invalid.
 */
using System.Collections.Generic;
using Xunit;

public class ThemeStructureTests
{
	/// <summary>
	/// Holds cases the parser must filter: an info entry without a language, an mp3 file, a second
	/// LAYOUT_0 and an int value without v.
	/// </summary>
	private const string DESCRIPTION = @"{ ""theme description"": {
		""version"": 1.5,
		""infos"": { ""infos"": [ { ""lang"": ""en"", ""name"": ""Forest"", ""desc"": ""Trees"" }, { ""name"": ""no language"" } ] },
		""author_name"": ""Ann"", ""author_mail"": ""ann@example.com"", ""http_files_root"": ""themes/forest/"",
		""preview"": ""preview.jpg"", ""icon"": ""icon.png"", ""approx_size_in_kb"": 300, ""asset_bundle"": ""forest.bundle"",
		""files"": [ { ""id"": ""LAYOUT_0"", ""path"": ""layouts/layout_oak.txt"" },
			{ ""id"": ""BACKGROUND_MUSIC_0"", ""path"": ""music/song.ogg"" },
			{ ""id"": ""BACKGROUND_MUSIC_1"", ""path"": ""music/song.mp3"" },
			{ ""id"": ""LAYOUT_0"", ""path"": ""layouts/layout_twice.txt"" } ],
		""intvalues"": [ { ""k"": ""BACKGROUND_MUSIC_COUNT"", ""v"": 1 }, { ""k"": ""NO_VALUE"" } ],
		""floatvalues"": [ { ""k"": ""SYMBOLS_LIGHT_INTENSITY"", ""v"": 0.75 } ] } }";

	private static ThemeStructure Build(string p_text)
	{
		JSONObject l_json = new JSONObject();
		l_json.BuildFromString(p_text);
		return new ThemeStructure("file:///forest.json", l_json);
	}

	[Fact]
	public void ADescriptionGivesItsFieldsFilesAndValues()
	{
		ThemeStructure l_theme = Build(DESCRIPTION);
		Assert.True(l_theme.IsValid());
		Assert.Equal(1.5f, l_theme.GetVersion());
		Assert.Equal("Ann", l_theme.GetAuthorName());
		Assert.Equal("forest.bundle", l_theme.GetAssetBundle());
		Assert.Equal(300, l_theme.GetApproxSizeInKb());
		// The info without lang is left out; the one kept maps to its name and description pair.
		Assert.Equal(new KeyValuePair<string, string>("Forest", "Trees"), Assert.Single(l_theme.GetInfos()).Value);
		// The mp3 cannot be played here and is left out; the first path of a duplicated id wins.
		Assert.Equal(new Dictionary<string, string> { { "LAYOUT_0", "layouts/layout_oak.txt" }, { "BACKGROUND_MUSIC_0", "music/song.ogg" } },
			l_theme.GetFilesDictionary());
		// NO_VALUE has no v and is left out.
		Assert.Equal(new Dictionary<string, int> { { "BACKGROUND_MUSIC_COUNT", 1 } }, l_theme.GetIntValuesDictionary());
		Assert.Equal(0.75f, l_theme.GetFloatValuesDictionary()["SYMBOLS_LIGHT_INTENSITY"]);
		// A layout's name follows the file name's prefix, also in a folder with a dot.
		Assert.Equal("oak", FilesUtils.ExtractLayoutNameFromPath("layouts.v2/layout_oak"));
	}

	/// <summary>
	/// Each case removes or breaks one field of the text before parsing: the author mail, a zero
	/// version, a mail without @, the approximate size.
	/// </summary>
	[Theory]
	[InlineData(@"""author_mail"": ""ann@example.com"",", "")]
	[InlineData(@"""version"": 1.5,", @"""version"": 0,")]
	[InlineData(@"""ann@example.com""", @"""ann at example.com""")]
	[InlineData(@"""approx_size_in_kb"": 300,", "")]
	public void ADescriptionMissingARequiredFieldIsInvalid(string p_field, string p_replacement)
	{
		Assert.False(Build(DESCRIPTION.Replace(p_field, p_replacement)).IsValid());
	}

	[Fact]
	public void TextThatIsNoJsonGivesAnInvalidTheme()
	{
		// Text that does not parse still gives an object, only an invalid one.
		Assert.False(Build("not json").IsValid());
	}
}
