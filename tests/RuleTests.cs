/*
 * Checks rules of the game code against the engine stub: PersistentData's colour and state storage
 * and what ResetGame keeps, CommentsParser lookups, TinyXmlReader's walk through tags, smoothstep,
 * and command strings passed to ClickableObject.ExecuteCommands. The later tests start a host in
 * game_level_root through Game, so that commands, audio and inventory have a level to act on. Test
 * parallelization is turned off for the assembly, and tests in both files change static state such
 * as PlayerPrefs.FilePath, Resources.Folder and Input.touches.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rules of src/ that need no scene: saved progress, the level texts, the news reader, the fade curve.
public class RuleTests : PrefsTest
{
	/// <summary>
	/// FilePath is set before DeleteAll so the wipe empties this test's file only.
	/// </summary>
	void FreshPrefs()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// The names matter: the parser's error text reports "file c", and [dialogue_guard] is resolved
	/// by asset name.
	/// </summary>
	static TextAsset Text(string name, string text)
	{
		TextAsset t = new TextAsset(text);
		t.name = name;
		return t;
	}

	[Fact]
	public void PersistentDataSavesColourAsChannelsAndUnknownStateAsDefault()
	{
		FreshPrefs();
		// Channels are stored as integers from 0 to 255: 0.2·255 = 51, and 0.5·255 = 127.5 becomes
		// 128, so alpha reads back as 128/255 rather than 0.5.
		PersistentData.SetColor("lamp", new Color(1f, 0f, 0.2f, 0.5f));
		Assert.Equal("255,0,51,128", PlayerPrefs.GetString("lamp"));
		Color c = PersistentData.GetColor("lamp");
		Assert.Equal(1f, c.r);
		Assert.Equal(128 / 255f, c.a);
		// An unsaved key has no colour, reads back with white's alpha and is in DEFAULT state.
		Assert.False(PersistentData.HasColor("chair"));
		Assert.Equal(Color.white.a, PersistentData.GetColor("chair").a);
		Assert.Equal(PersistentData.State.DEFAULT, PersistentData.GetState("chair"));
	}

	[Fact]
	public void ResetGameKeepsOnlyUnlockedChapters()
	{
		FreshPrefs();
		PersistentData.SetInt("UnlockedChapters", 3);
		PersistentData.SetString("CurrentLevel", "hospital_yard");
		PersistentData.SetState("lamp", PersistentData.State.DISABLED);
		// ResetGame drops the level and object state but leaves UnlockedChapters at 3.
		PersistentData.ResetGame();
		Assert.Equal(3, PersistentData.GetInt("UnlockedChapters"));
		Assert.False(PlayerPrefs.HasKey("CurrentLevel"));
		Assert.Equal(PersistentData.State.DEFAULT, PersistentData.GetState("lamp"));
	}

	[Fact]
	public void CommentsParserLooksUpByColumnCyclesCommentsAndAnswersGenerically()
	{
		FreshPrefs();
		GameObject prefab = Engine.Prefab(() =>
		{
			GameObject go = new GameObject("COMMENT_PARSER");
			CommentsParser p = go.AddComponent<CommentsParser>();
			// The header row is skipped, and the second lamp row is logged as a duplicate while
			// the first row's values are kept; # separates comments, and a bracketed name points
			// to a dialogue asset.
			p.textComments = Text("c", "name;description;comment\nlamp;Old lamp;First#Second\nguard;Guard;[dialogue_guard]\nlamp;Twice;Again\n");
			p.actions = Text("a", "name;none;inv_key\ndoor;level=x;show=y\n");
			// Item names head the columns: door gives level=x under none and show=y under inv_key,
			// while a % cell makes GetInteraction return the generic text.
			p.interactions = Text("i", "name;inv_key\ndoor;%\n");
			p.genericInteractions = Text("g", "Nothing happens.\n\n");
			p.dialogues = new TextAsset[] { Text("dialogue_guard", "face_guard\nguard;Halt!") };
			return go;
		});
		string log = "";
		Action<string> collect = l => log += l + "\n";
		// Output is collected only around Instantiate, where the parser reads its texts and logs
		// the duplicate.
		Engine.Output += collect;
		CommentsParser parser = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<CommentsParser>();
		Engine.Output -= collect;
		Assert.Contains("log ERROR: Dictionary contains multiple values for: lamp in file c", log);

		Assert.Equal("Old lamp", parser.GetDescription("lamp"));
		Assert.Equal("level=x", parser.GetCommands("door", "none"));
		Assert.Equal("show=y", parser.GetCommands("door", "inv_key"));
		Assert.True(parser.HasCommands("door", "none"));
		Assert.False(parser.HasCommands("lamp", "none"));
		Assert.Equal("First", parser.GetComment("lamp", 0));
		Assert.Equal("Second", parser.GetComment("lamp", 1));
		// Comment indexes wrap: with two comments, index 2 returns the first again.
		Assert.Equal("First", parser.GetComment("lamp", 2));
		Assert.Equal("Nothing happens.", parser.GetInteraction("door", "inv_key"));
		// The dialogue reference becomes [dialogue] followed by the asset's full text.
		Assert.Equal("[dialogue]face_guard\nguard;Halt!", parser.GetComment("guard", 0));
	}

	[Fact]
	public void TinyXmlReaderReadsTagsStopsAtClosingTagAndEndsOnTrailingOpeningTag()
	{
		// Read("item") returns each tag inside the item, closing tags included, and false at
		// </item>; the trailing unclosed <item> makes the final Read false.
		TinyXmlReader reader = new TinyXmlReader("<news><item><text> Hello </text><link>http://a</link></item><item>");
		Assert.True(reader.Read());
		Assert.Equal("news", reader.tagName);
		Assert.True(reader.Read());
		Assert.True(reader.Read("item"));
		Assert.Equal("text", reader.tagName);
		Assert.Equal("Hello", reader.content);
		Assert.True(reader.Read("item"));
		Assert.False(reader.isOpeningTag);
		Assert.True(reader.Read("item"));
		Assert.Equal("http://a", reader.content);
		Assert.True(reader.Read("item"));
		Assert.False(reader.Read("item"));
		Assert.False(reader.Read());
	}

	[Fact]
	public void SmoothstepRemapsItsInputThenClamps()
	{
		// (0, 1, 0.25) gives 3·0.0625 − 2·0.015625 = 0.15625; the input is first remapped between
		// the edges, so (2, 4, 3) gives 0.5, and inputs outside the edges clamp to 0 or 1.
		Assert.Equal(0.15625f, HelperFuncs.smoothstep(0f, 1f, 0.25f));
		Assert.Equal(1f, HelperFuncs.smoothstep(0.01f, 1f, 5f));
		Assert.Equal(0.5f, HelperFuncs.smoothstep(2f, 4f, 3f));
		Assert.Equal(0f, HelperFuncs.smoothstep(2f, 4f, 1f));
	}

	// A game in its first level, with the given saved progress.
	static GameHost Game(string prefs)
	{
		GameHost h = new GameHost(new Options { Scene = "game_level_root", Prefs = prefs });
		Run(h, "wait 1");
		return h;
	}

	[Fact]
	public void CommandsUnlockOnlyUpwardsKeepAlphaLogAWrongMusicCommandAndRestartAFadingTrack()
	{
		GameHost h = Game(prefs);
		PersistentData.SetInt("UnlockedChapters", 3);
		// unlock only raises the count: 2 leaves it at 3, and 4 raises it. setcolor with three
		// channels saves alpha 255, and the playmusic with no volume is rejected while the other
		// commands in the same string still run.
		ClickableObject.ExecuteCommands("unlock=2");
		Assert.Equal(3, PersistentData.GetInt("UnlockedChapters"));
		ClickableObject.ExecuteCommands("unlock=4|setcolor=ward_monitor,120,255,120|playmusic=ward_song");
		Assert.Equal(4, PersistentData.GetInt("UnlockedChapters"));
		Assert.Equal("120,255,120,255", PlayerPrefs.GetString("ward_monitor"));
		Assert.Contains("log Failed command. Wrong number of parameters: playmusic=ward_song", Run(h, "wait 0.02"));
		// Play, stop and play of the same track in one string must still end with it playing
		// within a second.
		ClickableObject.ExecuteCommands("playmusic=ward_song,80|stopmusic=ward_song|playmusic=ward_song,80");
		Assert.Contains("play camera: ward_song", Run(h, "wait 1"));
	}

	[Fact]
	public void LayerSoundRepeatsAfterItsDelayAndResumesWithinItsClip()
	{
		GameHost h = Game(prefs);
		AudioSource bell = ((GameObject)UnityEngine.Object.Instantiate(Engine.Prefab(() =>
		{
			GameObject go = new GameObject("bell");
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = Build.Clip("ward_spark");
			source.loop = true;
			AudioController ac = go.AddComponent<AudioController>();
			Build.Set(ac, "repeatDelay", 0.5f);
			Build.Set(ac, "startingType", AudioController.SoundStartType.CONTINUE_BASED_ON_ELAPSED_TIME);
			return go;
		}))).GetComponent<AudioSource>();
		float length = bell.clip.length;
		// With Time.time past the clip length, the elapsed-time start must still land inside the
		// clip.
		Assert.True(Time.time > length);
		bell.GetComponent<AudioController>().Play();
		Assert.InRange(bell.time, 0f, length);
		// The wait covers two clip lengths plus a little more than the 0.5 s delay, and exactly
		// three plays of the clip must appear.
		string o = Run(h, "wait " + (2 * length + 0.6f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(3, o.Split("play bell(Clone): ward_spark").Length - 1);
	}

	[Fact]
	public void InventoryReplacesAHeldNameAndRefusesAnEighthItem()
	{
		GameHost h = Game(prefs);
		// Creating inv_a a second time moves it behind inv_b instead of adding a duplicate.
		ClickableObject.ExecuteCommands("create=inv_a,inv_b,inv_a");
		Run(h, "wait 0.1");
		Assert.Equal("inv_b|inv_a|", PlayerPrefs.GetString("InventoryItems"));
		// Seven items fill the inventory, so inv_h is refused, and removing the unheld inv_x only
		// logs an error.
		ClickableObject.ExecuteCommands("create=inv_c,inv_d,inv_e,inv_f,inv_g,inv_h|remove=inv_x");
		string o = Run(h, "wait 0.1");
		Assert.Contains("log ERROR: Too many items in inventory!", o);
		Assert.Contains("log ERROR: Item inv_x not found in ButtonController", o);
		Assert.Equal("inv_b|inv_a|inv_c|inv_d|inv_e|inv_f|inv_g|", PlayerPrefs.GetString("InventoryItems"));
	}
}
