/*
 * Builds the game side's camera rig, two levels and four prefabs in code, as a scene file would
 * hold them. Register creates the prefabs through factory delegates, keeps them in static fields
 * and registers three scene builders by name. Root then reads those fields, so Register must run
 * before any of these scenes is built. Ward and Yard each get their shared skeleton from Level,
 * add clickables through Walk, and hand the level root to LevelContent for the rest. Hero builds
 * the hero and a shadow that shares the hero's animation sheets.
 */
using System.Reflection;
using UnityEngine;
using Dir = HeroController.Direction;
using Act = ClickableWalkTo.InteractionType;

// The game side in code: game_level_root (camera rig), the levels hospital_ward and hospital_yard, and
// the prefabs hero, double pointer and inventory item.
public static class GameScenes
{
	/// <summary>
	/// Only Register assigns these, and Root reads them when it builds the scene, so they are null
	/// until Register has run.
	/// </summary>
	static GameObject hero, pointer, pointerDouble, item;

	public static void Register(GameHost h)
	{
		// Hero and MenuScenes.Pointer are passed as method groups, so Engine.Prefab receives
		// factories; the game's single pointer comes from the menu's own factory.
		hero = Engine.Prefab(Hero);
		pointer = Engine.Prefab(MenuScenes.Pointer);
		// Differs from the menu pointer only in its name and in sitting at z 0 instead of z 90.
		pointerDouble = Engine.Prefab(() =>
		{
			GameObject go = Build.Shown("pointer_double", null, 0, 0, 0, 2, 2);
			go.AddComponent<Pointer>();
			return go;
		});
		item = Engine.Prefab(() =>
		{
			GameObject go = Build.Obj("inventory_item");
			// The collider on the unscaled root is sized 2.5 x 2.5 directly, the same as the scale
			// of the gfx child, so the click area matches the shown area.
			go.AddComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 1);
			go.AddComponent<Animation>();
			Build.Shown("gfx", go, 0, 0, 0, 2.5f, 2.5f);
			go.AddComponent<InventoryItem>();
			return go;
		});
		Engine.RegisterScene("game_level_root", Root);
		Engine.RegisterScene("hospital_ward", Ward);
		Engine.RegisterScene("hospital_yard", Yard);
	}

	// The view is 76.8 x 51.2 world units (orthographic size 25.6 at 960x640).
	static void Root()
	{
		Build.Obj("game").AddComponent<Game>();
		// The camera is a child of newcam at its origin, so moving newcam carries the camera and
		// everything parented to it below (buttons, dialog, fade, flash, pause).
		GameObject cam = Build.Obj("camera", Build.Obj("newcam"));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 25.6f;
		// The level ambience plays on the camera's own source, looping.
		cam.AddComponent<AudioSource>().loop = true;
		cam.AddComponent<Animation>();
		cam.AddComponent<LevelManager>().heroPrefab = hero;
		// The start level name must be one registered in Register, here the ward.
		cam.AddComponent<CameraController>().startLevelName = "hospital_ward";
		CameraInput input = cam.AddComponent<CameraInput>();
		input.pointer = pointer;
		input.pointerDouble = pointerDouble;
		input.soundClick = Build.Clip("inventory_click");
		input.soundInteract = Build.Clip("interact");
		cam.AddComponent<InputController>();
		cam.AddComponent<WarpController>();
		cam.AddComponent<MusicController>();

		// y 22 puts the buttons near the top of a view that reaches y 25.6.
		GameObject buttons = Build.Obj("buttons", cam, 0, 22, 5, 5, 5);
		buttons.AddComponent<ButtonsController>().inventoryPrefab = item;
		buttons.AddComponent<AlignToTopBottomOnPhones>().distFromEdge = 3;

		GameObject dialog = Build.Obj("dialog", cam, 0, -18, 2, 10, 10);
		dialog.AddComponent<DialogController>();
		GameObject comments = Build.Obj("commentBoxContainer", dialog);
		Build.Caption("commentbox", comments, 0, 0);
		GameObject dialogs = Build.Obj("dialogBoxContainer", dialog);
		Build.Shown("background", dialogs);
		Build.Caption("dialogbox", dialogs, 0, 0);
		Build.Box("next", dialogs, 3, 0, -0.1f, 0.4f, 0.4f).AddComponent<ClickableButtonNext>();
		Build.Shown("npc", dialogs, -3);
		Build.Shown("joe", dialogs, -3);
		// Both containers are switched off only after their children are built, so the captions,
		// background, next button and portraits all start hidden with them.
		comments.active = false;
		dialogs.active = false;
		Build.Caption("actionbox", dialog, 0, 0.5f);

		// 100 x 60 covers the 76.8 x 51.2 view with a margin; since the camera looks along +z from
		// z 0, the fade at z 1 is nearer than the flash at 1.5, the dialog at 2 and the buttons at
		// 5.
		GameObject fade = Build.Shown("fade", cam, 0, 0, 1, 100, 60);
		fade.AddComponent<FadeController>();
		// A unit collider scaled by its parent, so it spans the fade's full 100 x 60.
		Build.Obj("coverCollider", fade).AddComponent<BoxCollider>();

		GameObject flash = Build.Shown("flash", cam, 0, 0, 1.5f, 100, 60);
		flash.AddComponent<AudioSource>().clip = Build.Clip("time_warp");
		flash.AddComponent<FlashController>();

		GameObject pause = Build.Box("pause_button", cam, -35, 22, 3, 4, 4);
		pause.AddComponent<ClickablePauseButton>();
		AlignToEdge edge = pause.AddComponent<AlignToEdge>();
		edge.edge = AlignToEdge.Edge.Right;
		edge.distFromEdge = 3;
		pause.AddComponent<AlignToTopBottomOnPhones>().distFromEdge = 3;
	}

	// The first level: a ward 160 wide, its door to the yard on the right.
	static void Ward()
	{
		// Half the width is 80, so the door at x 70 is near the right end; the hero spawns at x
		// -50.
		GameObject level = Level("ward", 160, "hospital_yard", 70, -5, Dir.Left, -50);
		Walk<ClickableWalkTo>("ward_bed", level, -20, -14, 20, 8, Act.GRAB_LOW, 9, Dir.Left);
		Walk<ClickableWalkTo>("ward_window", level, 10, 6, 12, 12, Act.LOOK_HIGH, 0, Dir.Indifferent);
		Walk<ClickableWalkTo>("ward_patient", level, 35, -12, 6, 16, Act.TALK, -6, Dir.Right);
		Walk<ClickableWalkTo>("ward_lamp", level, -35, -8, 5, 8, Act.LOOK_HAND_LEVEL, 4, Dir.Left);
		Walk<ClickableWalkTo>("ward_flowers", level, 50, -10, 5, 5, Act.GRAB_HAND_LEVEL, 4, Dir.Left);
		// Placed at x -78, just inside the left end at -80, on the same z 30 as the clickables.
		Build.Box("ward_wall", level, -78, 0, 30, 4, 51.2f).AddComponent<ClickableWall>();
		LevelContent.Ward(level);
	}

	// The second level: a yard 200 wide, its door to the ward on the left.
	static void Yard()
	{
		// Half the width is 100, so the door at x -85 is near the left end; the spawn is at x 0.
		GameObject level = Level("yard", 200, "hospital_ward", -85, 5, Dir.Right, 0);
		Walk<ClickableWalkTo>("yard_bench", level, 30, -15, 14, 6, Act.LOOK_LOW, -9, Dir.Right);
		Walk<ClickableWalkTo>("yard_drawer", level, -40, -14, 8, 8, Act.GRAB_DRAWER, 6, Dir.Left);
		Walk<ClickableWalkTo>("yard_card", level, 55, -10, 4, 4, Act.GRAB_CARD, -4, Dir.Right);
		Walk<ClickableWalkTo>("yard_branch", level, -10, 8, 10, 4, Act.GRAB_HIGH, 0, Dir.Indifferent);
		Build.Box("yard_gate", level, 90, -8, 30, 8, 22).AddComponent<OutroScript>();
		Build.Box("yard_fence", level, 98, 0, 31, 4, 51.2f).AddComponent<ClickableWall>();
		LevelContent.Yard(level);
	}

	// A level root with its parameters, background, door, spawn point and comment parser (texts p_*).
	static GameObject Level(string p, float width, string other, float doorX, float walkTo, Dir dir, float spawnX)
	{
		// Clip and text names are built from p, so "ward" loads "ward_step_past", "ward_comments"
		// and so on.
		GameObject level = Build.Obj("level");
		LevelParameters lp = level.AddComponent<LevelParameters>();
		lp.footstepPast = Build.Clip(p + "_step_past");
		lp.footstepFuture = Build.Clip(p + "_step_future");
		LevelAmbience la = level.AddComponent<LevelAmbience>();
		la.ambiencePast = Build.Clip(p + "_ambience_past");
		la.ambienceFuture = Build.Clip(p + "_ambience_future");
		// z 50 keeps the background behind the clickables at z 30; its height is the full view
		// height.
		Build.Box("background", level, 0, 0, 50, width, 51.2f).tag = "BACKGROUND";
		GameObject parser = Build.Obj("parser", level);
		parser.tag = "COMMENT_PARSER";
		CommentsParser cp = parser.AddComponent<CommentsParser>();
		cp.textComments = Build.Text(p + "_comments");
		cp.actions = Build.Text(p + "_actions");
		cp.interactions = Build.Text(p + "_interactions");
		cp.genericInteractions = Build.Text("generic_interactions");
		// Empty here; LevelContent.Ward swaps in the ward's dialogue file.
		cp.dialogues = new TextAsset[0];
		GameObject spawn = Build.Obj(p + "_spawn", level, spawnX, -10, 30);
		spawn.tag = "SPAWN_POINT";
		spawn.AddComponent<SpawnPoint>();
		// The interaction depends on p alone: "ward" gets EXIT_LOW and any other prefix
		// GRAB_DOOR_FRONT. dir is used both as the walk direction and as heroDirection.
		ClickableDoor door = Walk<ClickableDoor>(p + "_door", Build.Obj("doors", level), doorX, -10, 6, 20, p == "ward" ? Act.EXIT_LOW : Act.GRAB_DOOR_FRONT, walkTo, dir);
		door.levelName = other;
		door.heroDirection = dir;
		return level;
	}

	/// <summary>
	/// Generic so a door keeps its ClickableDoor type. Width and height become the scale, so the
	/// unit collider covers w x h at z 30.
	/// </summary>
	static T Walk<T>(string name, GameObject parent, float x, float y, float w, float h, Act act, float walkTo, Dir dir) where T : ClickableWalkTo
	{
		T c = Build.Box(name, parent, x, y, 30, w, h).AddComponent<T>();
		c.interactionType = act;
		c.walkToPoint = walkTo;
		c.direction = dir;
		return c;
	}

	// The hero: every sheet 4x4 tiles on a blank texture; walk and run step on frames 1 and 5.
	static GameObject Hero()
	{
		GameObject go = Build.Obj("hero", null, 0, -10, 10, 8, 20);
		HeroController hc = go.AddComponent<HeroController>();
		hc.walkSpeed = 0.3f;
		hc.runSpeed = 0.6f;
		// The inner call builds the hero's own sheets; its result goes to the shadow's call, which
		// copies each Sheet field from the hero instead of building new ones.
		Animate(Build.Obj("shadow", go, 0, 0, 0.5f), Animate(go, null));
		return go;
	}

	static HeroAnimation Animate(GameObject go, HeroAnimation from)
	{
		go.AddComponent<AudioSource>();
		Renderer r = go.AddComponent<Renderer>();
		r.material.mainTexture = new Texture2D(512, 512);
		HeroAnimation a = go.AddComponent<HeroAnimation>();
		// GetFields lists public instance fields; only the Sheet-typed ones are filled.
		foreach (FieldInfo f in typeof(HeroAnimation).GetFields())
		{
			if (f.FieldType == typeof(HeroAnimation.Sheet))
			{
				string n = f.Name;
				// "walk" and "run" get 8 frames and steps {1, 5}. Another name starting with walk
				// or run gets 3 frames, and every other name 6, with no steps. Only "run" plays at
				// 16; all others play at 12.
				bool loop = n == "walk" || n == "run";
				f.SetValue(a, from != null ? f.GetValue(from) : Sheet(n, loop ? 8 : n.StartsWith("walk") || n.StartsWith("run") ? 3 : 6,
					n == "run" ? 16 : 12, loop ? new int[] { 1, 5 } : new int[0]));
			}
		}
		return a;
	}

	static HeroAnimation.Sheet Sheet(string name, int frames, int speed, int[] steps)
	{
		HeroAnimation.Sheet s = new HeroAnimation.Sheet();
		// endFrame is the last index, so 8 frames give endFrame 7.
		s.endFrame = frames - 1;
		s.speed = speed;
		// Each sheet gets a fresh blank texture named from its field, for example "hero_run".
		s.texture = new Texture2D(512, 512);
		s.texture.name = "hero_" + name;
		s.numHorizontalTiles = 4;
		s.numVerticalTiles = 4;
		s.footstepFrames = steps;
		return s;
	}
}
