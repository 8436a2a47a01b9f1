/*
 * Fills a level root from GameScenes with the objects its skeleton lacks. Ward and Yard run after
 * Level, so the CommentsParser child already exists when Ward replaces its dialogue list. The
 * private Walk always adds a plain ClickableWalkTo and also sets the object's layer. Music and
 * Chapter attach trigger music and the chapter title card.
 */
using UnityEngine;
using Dir = HeroController.Direction;
using Act = ClickableWalkTo.InteractionType;

// The levels' other parts: items, dialogue, past and future objects, triggers, music, the chapter card
// and the level decorations. Their texts are the ward_*/yard_* files and dialogue_ward_nurse.
public static class LevelContent
{
	public static void Ward(GameObject level)
	{
		// Finds the parser that Level built and replaces its empty dialogue array.
		level.GetComponentInChildren<CommentsParser>().dialogues = new TextAsset[] { Build.Text("dialogue_ward_nurse") };
		Walk("ward_locker", level, -65, -8, 6, 16, Act.GRAB_HAND_LEVEL, 5, Dir.Left, 0);
		Walk("ward_cabinet", level, -5, -10, 8, 10, Act.GRAB_DRAWER, -7, Dir.Right, 0);
		// Shares the cabinet's box and starts with disabled set, as the open curtain does later.
		Walk("ward_cabinet_open", level, -5, -10, 8, 10, Act.LOOK_LOW, -7, Dir.Right, 0).disabled = true;
		Walk("ward_nurse", level, 3, -12, 6, 16, Act.TALK, 6, Dir.Left, 8);
		// Same box as the nurse but on layer 9, while the nurse uses 8 and the other clickables 0.
		GameObject robot = Walk("ward_robot", level, 3, -12, 6, 16, Act.TALK, 6, Dir.Left, 9).gameObject;
		AudioSource hum = robot.AddComponent<AudioSource>();
		hum.clip = Build.Clip("ward_robot_hum");
		hum.loop = true;
		robot.AddComponent<AudioController>();
		Walk("ward_curtain", level, 22, -2, 8, 16, Act.GRAB_HIGH, -6, Dir.Right, 0).gameObject.AddComponent<Animation>();
		Walk("ward_curtain_open", level, 22, -2, 8, 16, Act.GRAB_HIGH, -6, Dir.Right, 0).disabled = true;
		GameObject monitor = Walk("ward_monitor", level, 42, 2, 4, 4, Act.LOOK_HAND_LEVEL, -4, Dir.Right, 0).gameObject;
		// A 256 x 64 strip with 4 horizontal tiles; endFrame 3 at 4 FPS runs frames 0 to 3 once a
		// second.
		monitor.renderer.material.mainTexture = new Texture2D(256, 64) { name = "ward_monitor_beat" };
		ClickableAnimation beat = monitor.AddComponent<ClickableAnimation>();
		beat.numHorizontalTiles = 4;
		beat.endFrame = 3;
		beat.FPS = 4;
		Walk("ward_radio", level, -52, -12, 4, 3, Act.GRAB_HAND_LEVEL, 4, Dir.Left, 0);
		Walk("ward_socket", level, 13, -14, 4, 4, Act.GRAB_LOW, -5, Dir.Right, 0);
		Chapter("ward_chapter", level);
		Build.Shown("ward_dust", level, 0, 5, 20, 20, 40).AddComponent<KeepFixed>();
	}

	public static void Yard(GameObject level)
	{
		GameObject zone = Build.Obj("yard_zone", level, 70, -10, 30);
		// Layer 9, the same layer as the ward robot.
		zone.layer = 9;
		zone.AddComponent<TriggerZone>();
		Music(zone, "yard_birds", 0.6f, 0);
		GameObject timer = Build.Obj("yard_timer", level, 0, 20, 30);
		TriggerTimer t = timer.AddComponent<TriggerTimer>();
		// The timer starts disabled with an 8-second duration; its siren plays at 0.5 volume with
		// a repeat delay of 2, while the birds play at 0.6 with no delay.
		t.disabled = true;
		t.duration = 8;
		Music(timer, "yard_siren", 0.5f, 2);
		Build.Box("yard_sign", level, -60, 0, 30, 6, 6).AddComponent<ClickableWall>();
		Walk("yard_ambulance", level, -25, -12, 10, 10, Act.GRAB_DOOR_FRONT, 7, Dir.Left, 0);
		Chapter("yard_chapter", level);
		// 200 wide, the same as the yard's width.
		Build.Shown("yard_skyline", level, 0, 12, 40, 200, 16).AddComponent<ParallaxObject>();
	}

	static ClickableWalkTo Walk(string name, GameObject level, float x, float y, float w, float h, Act act, float walkTo, Dir dir, int layer)
	{
		GameObject go = Build.Box(name, level, x, y, 30, w, h);
		go.layer = layer;
		ClickableWalkTo c = go.AddComponent<ClickableWalkTo>();
		c.interactionType = act;
		c.walkToPoint = walkTo;
		c.direction = dir;
		return c;
	}

	static void Music(GameObject go, string clip, float volume, float delay)
	{
		TriggerMusic m = go.AddComponent<TriggerMusic>();
		m.clip = Build.Clip(clip);
		m.volume = volume;
		m.repeatDelay = delay;
	}

	// The chapter title card: its description is the number, its comment the title.
	static void Chapter(string name, GameObject level)
	{
		GameObject card = Build.Obj(name, level, 0, 15, 20);
		foreach (string part in new string[] { "number", "title" })
		{
			// The number sits 4 units above the title.
			Build.Caption(part, card, 0, part == "title" ? 0 : 4);
		}
		card.AddComponent<ChapterDisplay>();
	}
}
