/*
 * Drives the game scenes through a GameHost with text commands and checks the lines it emits, the
 * live scene objects and the saved PlayerPrefs. Each test starts through Host, then mixes Run
 * calls for fixed commands with Until calls that continue until an expected line or condition
 * shows, and collects the emitted text for the asserts. Several tests build a second host on the
 * same prefs file to check that a fresh start picks up the progress the first run saved. The
 * helpers look up objects by name through GameObject.Find, so they only work while the matching
 * scene is loaded.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

// Jobs 16-20, 23, 24: inventory, dialog, time travel, triggers, music, chapter card and the decoration
// helpers, driven through the host's scenes and commands.
public class ContentTests : PrefsTest
{
	// Saved progress as a former run would leave it, then a start in that scene.
	GameHost Host(string scene = "game_level_root", float dpi = 0, params (string, object)[] saved)
	{
		// Setting FilePath clears memory and reloads whatever the file already holds, so the saved
		// pairs are added on top of any earlier run's values instead of replacing them. Each Set
		// call below rewrites the file at once.
		PlayerPrefs.FilePath = prefs;
		foreach ((string k, object v) in saved)
		{
			// The boxed type picks the setter: an int goes to SetInt and a float to SetFloat.
			// Anything else is cast to string, so a value such as 40.0 (a double) would throw
			// InvalidCastException, and callers must write 40f.
			if (v is int i)
			{
				PlayerPrefs.SetInt(k, i);
			}
			else if (v is float f)
			{
				PlayerPrefs.SetFloat(k, f);
			}
			else
			{
				PlayerPrefs.SetString(k, (string)v);
			}
		}
		// Prefs gets the same path that was just filled, so the new host starts from these values.
		return new GameHost(new Options { Scene = scene, Dpi = dpi, Prefs = prefs });
	}

	static int Count(string o, string line)
	{
		// Regex.Escape makes the line match literally, so '.', '?' or '!' in game text match only
		// themselves. Matches are counted without overlap, e.g. Count("a\na", "a") is 2.
		return Regex.Matches(o, Regex.Escape(line)).Count;
	}

	// Clicks the ground toward world x until the hero stands there.
	static string WalkTo(GameHost h, float x)
	{
		string o = "";
		// Gives up after six rounds even if the hero is still more than 1 unit away, and the
		// caller then checks positions itself.
		for (int i = 0; i < 6 && Mathf.Abs(Hero.transform.position.x - x) > 1; i++)
		{
			float c = Camera.main.transform.position.x;
			// The clicked point is kept within 36 world units of the camera's x, so a far target
			// is reached in several hops. For example, with the camera at 0 and a target of 70,
			// the first click goes to world x 36.
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(Mathf.Clamp(x, c - 36, c + 36), -24, 0));
			// Each round waits 3 seconds after its click, and the output of every round is
			// appended.
			o += Run(h, "click " + (int)p.x + " " + (int)p.y, "wait 3");
		}
		return o;
	}

	static ButtonsController Buttons
	{
		// Found again on each access, so it always reads the buttons of the scene that is loaded
		// now.
		get { return GameObject.Find("buttons").GetComponent<ButtonsController>(); }
	}

	static GameObject Dialog(string part)
	{
		return GameObject.Find("dialog").transform.Find(part).gameObject;
	}

	/// <summary>
	/// Returns the first camera AudioSource playing the named clip, or null, so a test can tell
	/// that a looping track has been removed.
	/// </summary>
	static AudioSource Track(string clip)
	{
		return Camera.main.gameObject.GetComponents<AudioSource>().FirstOrDefault(a => a.clip != null && a.clip.name == clip);
	}

	[Fact]
	public void Job16_PickUpSelectUseRemoveEnablePulsateAndResume()
	{
		GameHost h = Host();
		// The commentbox line for the locker ends the wait. The inventory string keeps each item
		// name followed by '|', so a single item reads "inv_key|".
		string o = Until(h, "text commentbox: An old locker.", Run(h, "wait 3", "click ward_locker"));
		Assert.Contains("game puzzle=pickup inv_key", o);
		Assert.Equal("inv_key|", PlayerPrefs.GetString("InventoryItems"));
		Assert.NotNull(GameObject.Find("buttons/inv_key"));

		// Clicking an item selects it and shows its description; within the 3-second wait the
		// selected item waves at least three times.
		o = Run(h, "wait 1", "click inv_key", "wait 3");
		Assert.Contains("text commentbox: A small brass key.", o);
		Assert.Equal("inv_key", Buttons.GetSelectedItem().name);
		Assert.True(Count(o, "anim inv_key: Inventory_item_wave") >= 3);
		// A second click on the selected item clears the selection, and no more wave animation is
		// reported for it.
		Run(h, "click inv_key", "wait 1");
		Assert.Null(Buttons.GetSelectedItem());
		Assert.Equal(0, Count(Run(h, "wait 2"), "anim inv_key"));

		// Using the key on the cabinet swaps it for the watch in the saved inventory and stores
		// the cabinet's open flag as 1.
		o = Until(h, "text commentbox: The key fits. An old watch lies inside.", Run(h, "click inv_key", "click ward_cabinet"));
		Assert.Contains("puzzle name=inv_time_machine_off created", o);
		Assert.Equal("inv_time_machine_off|", PlayerPrefs.GetString("InventoryItems"));
		Assert.Equal(1, PlayerPrefs.GetInt("ward_cabinet_open"));
		// The renderer is fetched while the key's button still exists. Half a second later its
		// alpha is between 0.1 and 0.9, so it is fading, and one more second later the button is
		// gone.
		Renderer key = GameObject.Find("buttons/inv_key/gfx").renderer;
		Run(h, "wait 0.5");
		Assert.InRange(key.material.color.a, 0.1f, 0.9f);
		Run(h, "wait 1");
		Assert.Null(GameObject.Find("buttons/inv_key"));

		// The socket turns the watch on: the inventory entry, the button's art and its pulsate
		// animation all change to the "on" item.
		o = Until(h, "text commentbox: I unplug the radio and plug in the watch.", Run(h, "wait 2", "click ward_socket"));
		Assert.Equal("inv_time_machine_on|", PlayerPrefs.GetString("InventoryItems"));
		Assert.Contains("art=inv_time_machine_on", Run(h, "where buttons/inv_time_machine_on/gfx"));
		Assert.Contains("anim inv_time_machine_on: Inventory_item_timemachine_pulsate", o + Run(h, "wait 1"));

		// A new host on the same prefs rebuilds the inventory button from the saved string.
		h = Host();
		Run(h, "wait 2");
		Assert.NotNull(GameObject.Find("buttons/inv_time_machine_on"));
	}

	[Fact]
	public void Job17_CaptionsPagesAndSpeakerDialogueResumedAfterRestart()
	{
		GameHost h = Host();
		// A line ending right after "commentbox: " is the box being emptied, because each emitted
		// line ends with '\n'.
		Until(h, "text commentbox: Where am I? This is the old ward.");
		Until(h, "text commentbox: \n");

		Until(h, "text commentbox: An old locker.", Run(h, "click ward_locker"));
		// The caption's second page must not appear sooner than 1.5 seconds after the first.
		float shown = Time.time;
		Until(h, "text commentbox: Someone taped a key inside the door.");
		Assert.True(Time.time - shown > 1.5f);
		Until(h, "text commentbox: I will take it.");
		Until(h, "text commentbox: \n");

		WalkTo(h, -15);
		// While the nurse speaks, her face is shown and Joe's portrait is hidden. Without a click
		// on next the dialog does not move on, even after 5 seconds.
		string o = Until(h, "text dialogbox: Visiting hours are over, young man.", Run(h, "click ward_nurse"));
		Assert.Contains("shown=True inmask=True art=face_nurse", Run(h, "where npc"));
		Assert.False(Dialog("dialogBoxContainer/joe").renderer.enabled);
		Assert.DoesNotContain("dialogbox", Run(h, "wait 5"));
		Assert.Contains("text dialogbox: I am looking for my grandfather.", Run(h, "click next"));
		Assert.True(Dialog("dialogBoxContainer/joe").renderer.enabled);
		o = Run(h, "click next");
		Assert.Contains("text dialogbox: Then take this pass.", o);
		// The pass is handed over exactly once, and the inventory string now holds it.
		Assert.Equal(1, Count(o, "talk nurse=pass"));
		Assert.Contains("inv_pass|", PlayerPrefs.GetString("InventoryItems"));

		// A restart resumes the dialog at the saved page without handing over the pass a second
		// time.
		h = Host();
		o = Run(h, "wait 4");
		Assert.Contains("text dialogbox: Then take this pass.", o);
		Assert.DoesNotContain("talk nurse=pass", o);
		Assert.Contains("text dialogbox: Thank you!", Run(h, "click next"));
		Run(h, "click next");
		// After the last page the container is inactive and the saved dialog message is cleared to
		// an empty string.
		Assert.False(Dialog("dialogBoxContainer").active);
		Assert.Equal("", PlayerPrefs.GetString("DialogControllerMessage"));

		// A run of characters longer than a caption line is broken at the line's end.
		GameObject.Find("dialog").GetComponent<DialogController>().SetDialogMessage("Look: " + new string('x', 120) + " end.");
		// 105 x's fill one line and the other 15 (120 - 105) begin the next, followed by " end.".
		Assert.Contains("text commentbox: Look: \n" + new string('x', 105) + "\n" + new string('x', 15) + " end.", Run(h, "wait 0.1"));
	}

	[Fact]
	public void Job18_TimeMachineFlipsPastAndFuture()
	{
		// The saved state starts in the ward at x -10 holding a switched-on watch and the pass.
		GameHost h = Host("game_level_root", 0, ("InventoryItems", "inv_time_machine_on|inv_pass|"), ("CurrentLevel", "hospital_ward"), ("PlayerPos", -10f), ("PlayerHeight", -10f));
		Run(h, "wait 4");
		Renderer shadow = GameObject.Find("hero/shadow").renderer;
		// Before the flip the mask hides only layer 9 (~512 clears bit 9), and the hero's shadow
		// is half transparent.
		Assert.Equal(~512, Camera.main.cullingMask);
		Assert.Equal(0.5f, shadow.material.color.a);
		Assert.Contains("text actionbox: the nurse", Run(h, "click ward_nurse"));

		// Using the watch plays the warp animation and the flash, swaps the hidden layer to 8
		// (~256), saves gameTime as 1 and makes the shadow fully transparent.
		string o = Run(h, "wait 4", "click inv_time_machine_on");
		Assert.Equal(HeroAnimation.AnimationType.WARP, Hero.GetComponent<HeroAnimation>().GetAnimation());
		Assert.Contains("play flash: time_warp", o);
		Assert.True(GameObject.Find("flash").renderer.enabled);
		Assert.Equal(~256, Camera.main.cullingMask);
		Assert.Equal(1, PlayerPrefs.GetInt("gameTime"));
		Assert.Equal(0f, shadow.material.color.a);
		// After the flip only the future footstep sound plays.
		o = Run(h, "wait 3") + WalkTo(h, -10) + Run(h, "click ward_robot", "wait 2");
		Assert.Contains("text commentbox: It hums quietly.", o);
		Assert.Contains("play hero: ward_step_future", o);
		Assert.DoesNotContain("ward_step_past", o);

		// Using the pass on the robot turns the watch off in the saved inventory.
		o = Until(h, "text commentbox: The robot scans the pass and drains my watch.", Run(h, "wait 2", "click inv_pass", "click ward_robot"));
		Assert.Equal("inv_time_machine_off|", PlayerPrefs.GetString("InventoryItems"));

		// A restart keeps the flipped time: the same mask and the future ambience, with no flash
		// replayed.
		h = Host();
		o = Run(h, "wait 4");
		Assert.Equal(~256, Camera.main.cullingMask);
		Assert.Contains("play camera: ward_ambience_future", o);
		Assert.DoesNotContain("play flash", o);
	}

	[Fact]
	public void Job19_TriggerZoneInItsTimeAndTimerSavedAcrossMenu()
	{
		// The yard run starts at x 40 with the watch on, and walking to 70 before the flip
		// triggers nothing.
		GameHost h = Host("game_level_root", 0, ("InventoryItems", "inv_time_machine_on|"), ("CurrentLevel", "hospital_yard"), ("PlayerPos", 40f), ("PlayerHeight", -10f));
		string o = Run(h, "wait 3") + WalkTo(h, 70) + Run(h, "wait 1");
		Assert.DoesNotContain("Birds", o);

		// Once the time is flipped while standing in the zone, the trigger fires its sounds, saves
		// chapter 2 and marks yard_timer as 1.
		o = Until(h, "text commentbox: Birds! Real birds, singing in the yard.", Run(h, "click inv_time_machine_on"));
		Assert.Contains("play camera: yard_birds", o);
		Assert.Contains("play camera: yard_theme", o);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentChapter"));
		Assert.Equal(1, PlayerPrefs.GetInt("yard_timer"));
		// Leaving the zone to x 50 gives nothing; coming back to 70 fires the zone's second
		// comment.
		o = Run(h, "wait 1") + WalkTo(h, 50);
		Assert.DoesNotContain("Birds", o);
		Assert.Contains("text commentbox: The birds again.", WalkTo(h, 70) + Run(h, "wait 0.5"));

		// Going back to the menu saves how long the timer still has to run, expected between 1 and
		// 8.5 seconds, before the siren has played.
		o = Run(h, "back", "wait 3");
		Assert.Contains("load chapters", o);
		float left = PlayerPrefs.GetFloat("yard_timer_duration_left");
		Assert.InRange(left, 1f, 8.5f);
		Assert.DoesNotContain("siren", o);

		// After continuing, the siren comes about `left` seconds later: the window runs from 1.5
		// seconds early to 0.5 seconds late. yard_timer is then -1.
		Until(h, "load hospital_yard", Run(h, "click button_continue"));
		float start = Time.time;
		o = Until(h, "text commentbox: A siren wails somewhere.");
		Assert.InRange(Time.time - start, left - 1.5f, left + 0.5f);
		Assert.Contains("play camera: yard_siren", o + Run(h, "wait 0.1"));
		Assert.Equal(-1, PlayerPrefs.GetInt("yard_timer"));
	}

	[Fact]
	public void Job20_MusicAmbienceAndLayerSounds()
	{
		GameHost h = Host("game_level_root", 0, ("InventoryItems", "inv_time_machine_on|"));
		string o = Run(h, "wait 4");
		// The first AudioSource on the camera carries the ambience whose position is checked
		// across the flip.
		AudioSource main = Camera.main.GetComponent<AudioSource>();
		Assert.Contains("play camera: ward_ambience_past", o);
		// The robot hums in the future only: in the past its sound plays unheard.
		Assert.DoesNotContain("play ward_robot", o);
		Assert.Contains("sounds=ward_robot_hum@0.00", Run(h, "where ward_robot"));

		// The song loops: at least two starts within 4.1 seconds, at volume 0.8 to three decimals.
		Until(h, "play camera: ward_song", Run(h, "click ward_radio"));
		Assert.True(Count(Run(h, "wait 4.1"), "play camera: ward_song") >= 2);
		Assert.Equal(0.8f, Track("ward_song").volume, 3);

		// The main source's position is set to 0.3 and must be unchanged after the ambience
		// switches to the future track.
		main.time = 0.3f;
		o = Run(h, "click inv_time_machine_on");
		Assert.Contains("play camera: ward_ambience_future", o);
		Assert.Contains("play ward_robot: ward_robot_hum", o);
		Assert.Equal(0.3f, main.time);
		// In the future the robot's hum is reported at volume 1.00, against 0.00 before.
		Assert.Contains("sounds=ward_robot_hum@1.00", Run(h, "where ward_robot"));

		// The spark leaves the song track in place at first; after 3 more seconds it is gone and
		// has not restarted.
		Run(h, "wait 3", "click ward_socket");
		Until(h, "play camera: ward_spark");
		Assert.NotNull(Track("ward_song"));
		Assert.DoesNotContain("play camera: ward_song", Run(h, "wait 3"));
		Assert.Null(Track("ward_song"));

		WalkTo(h, 64);
		Run(h, "click ward_door");
		// The camera volume drops below 0.5 before the yard loads, so the music fades out on the
		// way through the door.
		Until(h, o => main.volume < 0.5f);
		o = Until(h, "load hospital_yard");
		Assert.Contains("play camera: yard_ambience_future", o + Run(h, "wait 0.5"));
		// The ambience loops on, at full volume once the fade is over.
		Assert.Contains("sounds=yard_ambience_future@1.00", Run(h, "wait 3", "where camera"));
	}

	[Fact]
	public void Job23_ChapterTitleCardShowsThenStaysHidden()
	{
		GameHost h = Host();
		// The card shows chapter 1 and its title. It is still up 3 seconds later and cleared
		// within the next 2, and ward_chapter -1 records that it was shown.
		string o = Run(h, "wait 2");
		Assert.Contains("text number: Chapter 1", o);
		Assert.Contains("text title: The Night Ward", o);
		Assert.DoesNotContain("text number: \n", Run(h, "wait 3"));
		o = Run(h, "wait 2");
		Assert.Contains("text number: \n", o);
		Assert.Contains("text title: \n", o);
		Assert.Equal(-1, PlayerPrefs.GetInt("ward_chapter"));

		// On a revisit the card is set again but stays hidden.
		h = Host();
		// Until waits for the load; the 3 seconds after it must bring no number line at all.
		Assert.DoesNotContain("text number", Until(h, "load hospital_ward") + Run(h, "wait 3"));
	}

	[Fact]
	public void Job24_LayoutAndDecorationHelpers()
	{
		// The yard run starts at x 20 so the camera is away from its bounds.
		GameHost h = Host("game_level_root", 0, ("CurrentLevel", "hospital_yard"), ("PlayerPos", 20f), ("PlayerHeight", -10f));
		Run(h, "wait 4");
		Transform cam = Camera.main.transform;
		GameObject pause = GameObject.Find("pause_button");
		// 38.4 is half the view's width (the same value bounds the camera in GameTests), and the
		// edge's integer value scales the 35.4 offset. For example, a value of 1 puts the button
		// 35.4 right of the camera.
		Assert.Equal(cam.position.x + (38.4f - 3) * (int)pause.GetComponent<AlignToEdge>().edge, pause.transform.position.x, 3);
		// The skyline moves against the camera at 0.4 of its x: a camera at 20 puts it at -8.
		Assert.Equal(-cam.position.x * 0.4f, GameObject.Find("yard_skyline").transform.position.x, 3);
		// A click on open ground spawns a pointer clone that is gone 1.5 seconds later.
		Assert.Contains("pointer(Clone)", Run(h, "click 480 100", "where pointer(Clone)"));
		Assert.Contains("none", Run(h, "wait 1.5", "where pointer(Clone)"));

		// In the ward, the dust keeps the same offset from the camera after the camera follows the
		// hero.
		h = Host("game_level_root", 0, ("CurrentLevel", "hospital_ward"), ("PlayerPos", 20f));
		Run(h, "wait 4");
		Transform dust = GameObject.Find("ward_dust").transform;
		float offset = dust.position.x - Camera.main.transform.position.x;
		Run(h, "click 100 100", "wait 2");
		Assert.Equal(Camera.main.transform.position.x + offset, dust.position.x, 3);
		// The monitor's beat steps through its sheet: the texture offset moves on.
		string beat = Run(h, "where ward_monitor");
		Assert.Contains("art=ward_monitor_beat offset=(", beat);
		Assert.NotEqual(beat, Run(h, "wait 0.25", "where ward_monitor"));

		// The start scene with the intro menu shows no mouse hint, and cloud_a moves 1 unit per
		// second.
		h = Host("game_start", 0, ("MenuScene", "intro_menu"));
		Run(h, "wait 1");
		Assert.Null(GameObject.Find("mouse_hint"));
		Transform cloudA = GameObject.Find("cloud_a").transform;
		float x = cloudA.position.x;
		Run(h, "wait 1");
		Assert.Equal(x + 1, cloudA.position.x, 3);
		// The edge shades sit flush with the screen's edges; the haze drifts right and wraps past the right edge.
		Assert.Equal(54.6f, GameObject.Find("shade_right").transform.position.x, 3);
		Assert.Equal(-54.6f, GameObject.Find("shade_left").transform.position.x, 3);
		Transform haze = GameObject.Find("haze").transform;
		x = haze.position.x;
		Run(h, "wait 1");
		// The haze moves 5 units per second. The wait is the time to reach 83.2 plus 0.1 second,
		// e.g. from 73.2 it is (83.2 - 73.2) / 5 + 0.1 = 2.1. Invariant culture keeps the command
		// reading "2.1" rather than "2,1".
		Assert.Equal(x + 5, haze.position.x, 1);
		Run(h, "wait " + ((83.2f - haze.position.x) / 5 + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.True(haze.position.x < -110);

		// In the editor the donations screen asks no store, so no listener outlives this start.
		PlayerPrefs.SetString("MenuScene", "donations");
		h = new GameHost(new Options { Scene = "game_start", Platform = RuntimePlatform.WindowsEditor, Prefs = prefs });
		Run(h, "wait 1");
		// The spinner's rotation text must change within 0.1 second, so it keeps turning.
		string spin = Run(h, "where spinner_store");
		Assert.Contains(" rot=", spin);
		Assert.NotEqual(spin, Run(h, "wait 0.1", "where spinner_store"));

		// DEVICE is set through reflection. The value is static, so the next two hosts start as a
		// phone.
		typeof(Game).GetProperty("DEVICE").SetValue(null, Game.DeviceType.Phone);
		h = Host("game_start", 326, ("MenuScene", "intro_menu"));
		// With dpi 326 the title sits at y 24, scaled to 30 x 7.5.
		Assert.Contains("title: at (0, 24, 0) scale=(30, 7.5, 0.75)", Run(h, "wait 1", "where title"));
		h = Host("game_level_root", 326);
		Run(h, "wait 1");
		// orthographicSize is half the view's height, so the button sits 3 units below the top
		// edge of the view.
		Assert.Equal(Camera.main.orthographicSize - 3 + Camera.main.transform.position.y, GameObject.Find("pause_button").transform.position.y, 3);
	}
}
