/*
 * Starts the game root scene through GameHost on the test's prefs file. It checks hero position
 * and facing, animation state, camera, fades, saved PlayerPrefs and emitted lines as levels load
 * and the player clicks, holds, quits or goes back. State and CamX read the live hero and main
 * camera on each access, so they follow whichever host was created last. Several tests write
 * PlayerPrefs before creating a further host, so that it starts in another level or spot, and then
 * check that the new run honours those values.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;
using Anim = HeroAnimation.AnimationType;

// Jobs 11-15, 21, 22, 25, 26: the game root, its levels and hero, driven through the host's scenes and commands.
public class GameTests : PrefsTest
{
	GameHost Host()
	{
		return new GameHost(new Options { Scene = "game_level_root", Prefs = prefs });
	}

	static Anim State
	{
		get { return Hero.GetComponent<HeroAnimation>().GetAnimation(); }
	}

	static float CamX
	{
		get { return Camera.main.transform.position.x; }
	}

	[Fact]
	public void Job11_FirstStartAtSpawnPointThenSavedSpotCameraFollowsWithinBackground()
	{
		// On a first start the hero is at the spawn point (-50, -10, 10) facing left, as the
		// negative x scale shows, and ward_spawn -1 records that the spawn was used.
		string o = Run(Host(), "wait 2");
		Assert.Contains("load hospital_ward", o);
		Assert.Contains("text commentbox: Where am I? This is the old ward.", o);
		Assert.Contains("log Flurry event: level start=hospital_ward", o);
		Assert.Equal(new Vector3(-50, -10, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x < 0);
		Assert.Equal(-1, PlayerPrefs.GetInt("ward_spawn"));

		// Saved level, position and facing make the next start resume in the yard at x 40 without
		// the level's opening comment, with the camera already near the hero.
		PlayerPrefs.SetString("CurrentLevel", "hospital_yard");
		PlayerPrefs.SetFloat("PlayerPos", 40);
		PlayerPrefs.SetFloat("PlayerHeight", -10);
		PlayerPrefs.SetInt("PlayerIsFacingRight", 0);
		GameHost h = Host();
		o = Run(h, "wait 6");
		Assert.Contains("load hospital_yard", o);
		Assert.DoesNotContain("smells of rain", o);
		Assert.Equal(new Vector3(40, -10, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x < 0);
		Assert.InRange(CamX, 38, 40);
		// Running to the right end: the camera stops where the view meets the background's edge.
		Run(h, "dclick 950 20", "wait 6");
		Assert.InRange(Hero.transform.position.x, 75, 80);
		// 100 - 38.4 = 61.6: the background's right edge minus half the view's width.
		Assert.Equal(100 - 38.4f, CamX, 3);
	}

	[Fact]
	public void Job12_ClickWalksDoubleClickRunsFootstepsOnWalkFrames()
	{
		GameHost h = Host();
		Run(h, "wait 4");
		// The target is the world x under screen point 700. Equal with precision 0 compares after
		// rounding to whole units.
		float target = Camera.main.ScreenToWorldPoint(new Vector3(700, 20, 0)).x;
		string o = Run(h, "click 700 20");
		Assert.Contains(State, new[] { Anim.WALK_START, Anim.WALK });
		o += Until(h, _ => State == Anim.WALK);
		o += Until(h, _ => State == Anim.IDLE);
		Assert.Equal(target, Hero.transform.position.x, 0);
		Assert.Contains("play hero: ward_step_past", o);
		// Once the hero is idle, no footsteps are reported.
		Assert.DoesNotContain("play hero", Run(h, "wait 1"));

		Run(h, "dclick 100 20");
		Assert.Contains(State, new[] { Anim.RUN_START, Anim.RUN });
		Until(h, _ => State == Anim.RUN);
		float x = Hero.transform.position.x;
		o = Run(h, "wait 0.5");
		Assert.Equal(Anim.RUN, State);
		// 0.5 second at the fixed 0.02-second frame is 25 frames, so a run step of 0.6 per frame
		// moves the hero 15 units left.
		Assert.Equal(x - 0.6f * 25, Hero.transform.position.x, 0);
		Assert.Contains("play hero: ward_step_past", o);

		// A run step of more than twice the walk step still ends on the target.
		Until(h, _ => State == Anim.IDLE);
		Hero.GetComponent<HeroController>().runSpeed = 1.3f;
		Run(h, "dclick 600 20");
		target = Hero.GetComponent<HeroController>().GetDestination().x;
		Until(h, _ => State == Anim.IDLE);
		// The hero must stop within 0.3 of the destination read right after the double click.
		Assert.InRange(Hero.transform.position.x, target - 0.3f, target + 0.3f);

		// Back from talking the hero is idle again, so the next click walks.
		HeroAnimation anim = Hero.GetComponent<HeroAnimation>();
		anim.SetAnimation(Anim.TALK);
		anim.SetAnimation(Anim.RETURN_TO_IDLE);
		Assert.Equal(Anim.IDLE, State);
	}

	[Fact]
	public void Job13_HoldShowsWhatIsDescription()
	{
		GameHost h = Host();
		// Holding for 1.5 seconds sets the action text, and the hero does not leave -50.
		Assert.Contains("text actionbox: What is the bed", Run(h, "wait 4", "hold ward_bed 1.5"));
		Assert.Contains("text=\"What is the bed\"", Run(h, "where actionbox"));
		Assert.Equal(-50, Hero.transform.position.x);
	}

	[Fact]
	public void Job14_ObjectClickWalksInteractsThenCommentAndCommands()
	{
		GameHost h = Host();
		Run(h, "wait 4");
		// The click first shows the object's action text and the interact sound; the hero walks to
		// x 10 and looks up.
		string o = Run(h, "click ward_window");
		Assert.Contains("text actionbox: the window", o);
		Assert.Contains("play camera: interact", o);
		o = Until(h, _ => State == Anim.LOOK_HIGH);
		Assert.Equal(10, Hero.transform.position.x, 0);
		// No comment appears while the look lasts. It comes when the hero returns to idle,
		// directly after the creak line, and PlayerPos is saved as 10.
		Assert.DoesNotContain("Grey sky", o);
		o = Until(h, _ => State != Anim.LOOK_HIGH);
		Assert.Equal(Anim.RETURN_TO_IDLE, State);
		Assert.Contains("play camera: ward_window_creak\ntext commentbox: Grey sky over the yard.", o);
		Assert.Equal(10, PlayerPrefs.GetFloat("PlayerPos"), 0);
	}

	[Fact]
	public void Job15_DoorFadesLoadsOtherLevelHeroAtDoorBack()
	{
		GameHost h = Host();
		Run(h, "wait 2", "dclick ward_door");
		string o = Until(h, s => s.Contains("load hospital_yard"));
		// The regex requires the comment, the analytics log and the load in that order, with any
		// lines between them.
		Assert.Matches("text commentbox: Fresh air at last.\n(.*\n)*log Flurry event: door to=hospital_yard\n(.*\n)*load hospital_yard", o);
		// The fade is up at the load and gone 3 seconds later; the hero stands at the yard door
		// (-80) facing right.
		Assert.Contains("shown=True", Run(h, "where fade"));
		Run(h, "wait 3");
		Assert.Contains("shown=False", Run(h, "where fade"));
		Assert.Equal(new Vector3(-80, -10, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x > 0);

		// Going back through the yard door puts the hero at 65 in the ward, facing left.
		o = Run(h, "click yard_door", "wait 12");
		Assert.Contains("load hospital_ward", o);
		Assert.Equal(new Vector3(65, -10, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x < 0);

		// With an item selected the door stays shut and the hero, back to idle, takes the next click.
		ClickableObject.ExecuteCommands("create=inv_key");
		// After 12 seconds with no load, the click on the ground at 300 45 must move the hero into
		// the 20 to 35 range.
		o = Run(h, "wait 1", "click inv_key", "click ward_door", "wait 12", "click 300 45", "wait 4");
		Assert.DoesNotContain("load", o);
		Assert.InRange(Hero.transform.position.x, 20, 35);
	}

	[Fact]
	public void Job21_BackAndPauseSaveAndLoadChapterMenu()
	{
		GameHost h = Host();
		Run(h, "wait 4", "click ward_radio", "wait 3");
		// The song is found by clip name among the camera's sources; it starts at volume 0.8.
		AudioSource song = Array.Find(Camera.main.gameObject.GetComponents<AudioSource>(), a => a.clip.name == "ward_song");
		Assert.Equal(0.8f, song.volume, 3);
		float x = Hero.transform.position.x;
		Run(h, "back", "wait 0.5");
		// Half a second after back the song is down to about 0.3, and the menu loads without the
		// headphone screen.
		Assert.Equal(0.3f, song.volume, 1);
		string o = Run(h, "wait 3");
		Assert.Contains("load game_start", o);
		Assert.Contains("load chapters", o);
		Assert.DoesNotContain("load headphone", o);
		// Going back saves the hero's exact x.
		Assert.Equal(x, PlayerPrefs.GetFloat("PlayerPos"));

		// The pause button leads to the chapter menu as back does.
		o = Run(Host(), "wait 2", "click pause_button", "wait 3");
		Assert.Contains("load chapters", o);
	}

	[Fact]
	public void Job22_QuitThenSecondStartResumesAndResetKeepsUnlockedChapters()
	{
		GameHost h = Host();
		Run(h, "wait 4", "click ward_flowers", "wait 8", "quit");
		// quit sets the host's Quit flag.
		Assert.True(h.Quit);

		h = Host();
		// The second start resumes at x 54 facing left without the opening comment; the flowers
		// used before stay hidden and unclickable.
		string o = Run(h, "wait 1");
		Assert.Contains("load hospital_ward", o);
		Assert.DoesNotContain("Where am I", o);
		Assert.Equal(54, Hero.transform.position.x, 0);
		Assert.True(Hero.transform.localScale.x < 0);
		GameObject flowers = GameObject.Find("ward_flowers");
		Assert.False(flowers.renderer.enabled || flowers.collider.enabled);

		// The yard's gate unlocks chapter 2 and clears the rest of the progress.
		Run(h, "dclick ward_door", "wait 6", "click yard_gate", "wait 1");
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedChapters"));
		// Neither the flowers' flag nor the saved level is left after the gate.
		Assert.False(PlayerPrefs.HasKey("ward_flowers") || PlayerPrefs.HasKey("CurrentLevel"));
	}

	[Fact]
	public void Job25_GizmosShowWalkToSpawnTriggerTimerAndSelectorLines()
	{
		string o = Run(Host(), "wait 2", "gizmos");
		// The walk-to line and its icon are drawn in green; the spawn cube is red at half alpha.
		Assert.Contains("line (-20, -14, 30) (-11, -14, 29) RGBA(0, 1, 0, 1)\nicon (-11, -14, 29) gizmo_walkto.psd", o);
		Assert.Contains("cube (-50, -10, 5) (7.4, 22.4, 0.1) RGBA(1, 0, 0, 0.5)", o);
		PlayerPrefs.SetString("CurrentLevel", "hospital_yard");
		GameHost h = Host();
		o = Run(h, "wait 2", "gizmos");
		// The yard's trigger zone (two poles 51.2 high) and its timer gauge (10 x 2).
		Assert.Equal(2, Array.FindAll(o.Split('\n'), l => l.StartsWith("line") && l.EndsWith("RGBA(0.4, 0, 1, 1)") && l.Contains("-25.6")).Length);
		Assert.Contains(" (10, 2, 0) RGBA(", o);
		o = Run(h, "back", "wait 3", "gizmos");
		// Back in the menu, a green vertical line two units long is drawn at x 0.
		Assert.Contains("line (0, -4, 30) (0, -6, 30) RGBA(0, 1, 0, 1)", o);
	}

	[Fact]
	public void Job26_ScreenKeepAliveSetByCommandAndAppliedOnStart()
	{
		GameHost h = Host();
		// The lamp command sets -1 (SleepTimeout.NeverSleep) and saves ScreenKeepAlive as 1. The
		// stub reports only changes, so each expected line is a new setting.
		Assert.Contains("screen sleepTimeout -1", Run(h, "wait 4", "click ward_lamp", "wait 3"));
		Assert.Equal(1, PlayerPrefs.GetInt("ScreenKeepAlive"));
		// The menu lets the screen sleep again; the game's next start applies the saved setting.
		Assert.Contains("screen sleepTimeout -2", Run(h, "back", "wait 3"));
		// A fresh host applies the saved keep-alive within 0.1 second of starting.
		Assert.Contains("screen sleepTimeout -1", Run(Host(), "wait 0.1"));
	}
}
