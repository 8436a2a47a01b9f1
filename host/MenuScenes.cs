/*
 * Builds the splash and menu scenes and their prefabs in code. Register must run first: it copies
 * the news address from the host options and keeps each prefab in a static field that the scene
 * builders read, then registers eight builders by name. Menu screens move between scenes through
 * Goto buttons that name other registered scenes. GameScenes also uses Pointer for the game's
 * pointer.
 */
using UnityEngine;

// The splash and the menu scenes with their prefabs, as the scene files would hold them.
// The menu camera shows x -57.6..57.6, y -38.4..38.4 (y -32..32 on phones); it looks along +z from z -10.
public static class MenuScenes
{
	static string newsUrl;
	static GameObject pointer, card, icon, title, line, button, heart;

	public static void Register(GameHost h)
	{
		// The address is read once here, so later changes to the options are not seen by the news
		// caption.
		newsUrl = h.Options.NewsUrl;
		pointer = Engine.Prefab(Pointer);
		card = Engine.Prefab(Card);
		icon = Engine.Prefab(Icon);
		// Title and line prefabs come from the same Label builder and differ only in name.
		title = Engine.Prefab(() => Label("title"));
		line = Engine.Prefab(() => Label("line"));
		button = Engine.Prefab(DonateButton);
		heart = Engine.Prefab(() => Build.Shown("heart", null, 0, 0, 0, 0.1f, 0.1f));
		Engine.RegisterScene("splash", Splash);
		Engine.RegisterScene("game_start", GameStart);
		Engine.RegisterScene("headphone", Headphone);
		Engine.RegisterScene("intro_menu", IntroMenu);
		Engine.RegisterScene("chapters", Chapters);
		Engine.RegisterScene("help", Help);
		Engine.RegisterScene("credits", CreditsRoll);
		Engine.RegisterScene("donations", Donations);
	}

	public static GameObject Pointer()
	{
		// z 90 places the pointer far along the camera's view direction.
		GameObject p = Build.Shown("pointer", null, 0, 0, 90, 2, 2);
		p.AddComponent<Pointer>();
		return p;
	}

	static GameObject Label(string name)
	{
		return Build.Caption(name, null, 0, 0).gameObject;
	}

	/// <summary>
	/// Goto makes a 16 x 5 box by default at z -0.5, nearer the camera at z -10 than items at z 0.
	/// levelName takes a scene name, or a web address for the web buttons.
	/// </summary>
	static ClickableGotoLevel Goto(string name, GameObject parent, float x, float y, string level, float sx = 16, float sy = 5)
	{
		ClickableGotoLevel g = Build.Box(name, parent, x, y, -0.5f, sx, sy).AddComponent<ClickableGotoLevel>();
		g.levelName = level;
		return g;
	}

	static void Splash()
	{
		Build.Obj("camera", null, 0, 0, -10).AddComponent<Camera>().tag = "MainCamera";
		Build.Shown("logo", null, 0, 0, 0).AddComponent<Start>();
		Build.Obj("beta").AddComponent<ExpireBeta>();
		Build.Obj("game").AddComponent<Game>();
	}

	static void GameStart()
	{
		Build.Obj("game").AddComponent<Game>();
		GameObject cam = Build.Obj("camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		// 38.4 is half the view height of 76.8; the fade's 120 x 80 covers the whole 115.2 x 76.8
		// view.
		cam.AddComponent<Camera>().orthographicSize = 38.4f;
		cam.AddComponent<AudioSource>();
		cam.AddComponent<MusicController>();
		cam.AddComponent<MenuLevelManager>();
		cam.AddComponent<MenuInputController>().pointer = pointer;
		GameObject fade = Build.Shown("fade", cam, 0, 0, 1, 120, 80);
		fade.AddComponent<FadeController>();
		Build.Obj("coverCollider", fade).AddComponent<BoxCollider>();
	}

	static void Headphone()
	{
		GameObject l = Build.Obj("level");
		Build.Obj("notice", l).AddComponent<DisplayText>().textAsset = Build.Text("headphone");
		// At 115 x 77 the button fills the view, so a click anywhere moves on to intro_menu.
		Goto("button_next", l, 0, 0, "intro_menu", 115, 77);
	}

	static void IntroMenu()
	{
		GameObject l = Build.Obj("level");
		Build.Shown("title", l, 0, 24, 0, 40, 10).AddComponent<PhoneScale>();
		Goto("button_continue", l, 0, 12, "game_level_root").loadAdditive = false;
		// Goto returns only the ClickableGotoLevel, so the same object is looked up again by name
		// to add the continue script.
		l.transform.Find("button_continue").gameObject.AddComponent<MenuContinueButtonScript>();
		Goto("button_chapters", l, 0, 5, "chapters");
		Goto("button_help", l, 0, -2, "help");
		Goto("button_credits", l, 0, -9, "credits");
		Goto("button_donate", l, 0, -16, "donations");
		Goto("button_web", l, 38, -24, "http://www.example.com/", 10, 4);
		// A plain ClickableObject, so this button loads no level.
		Build.Box("button_reset", l, -38, -24, 0, 10, 4).AddComponent<ClickableObject>().showWalkToMessage = false;
		Build.Caption("news", l, 0, -29).gameObject.AddComponent<NewsReader>().url = newsUrl;
		IntroScrolling clouds = Build.Obj("clouds", l).AddComponent<IntroScrolling>();
		clouds.scrollingObjects = new GameObject[] { Build.Shown("cloud_a", l, -20, 28, 8, 20, 6), Build.Shown("cloud_b", l, 20, 20, 8, 14, 4) };
		// Each speed pairs with the object at the same index: cloud_a gets 0.02 and cloud_b gets
		// 0.01.
		clouds.scrollingSpeed = new float[] { 0.02f, 0.01f };
		Build.Shown("mouse_hint", l, 0, -34, 0, 20, 2).AddComponent<KillOnAndroid>();
		// Edge shades and a drifting haze, for a camera that stays at x = 0.
		Build.Shown("shade_left", l, -50, 0, 7, -6, 76.8f).AddComponent<EdgeFade>();
		Build.Shown("shade_right", l, 50, 0, 7, 6, 76.8f).AddComponent<EdgeFade>();
		Build.Shown("haze", l, -20, 30, 9, 51.1f, 8).AddComponent<ScrollingSprite>();
		// Uses the same tags as a game level's spawn point and parser.
		GameObject spawn = Build.Obj("spawn", l);
		spawn.tag = "SPAWN_POINT";
		spawn.AddComponent<SpawnPoint>();
		GameObject parser = Build.Obj("comments", l);
		parser.tag = "COMMENT_PARSER";
		CommentsParser cp = parser.AddComponent<CommentsParser>();
		cp.textComments = Build.Text("menu_comments");
		cp.actions = Build.Text("menu_actions");
	}

	static void Chapters()
	{
		GameObject l = Build.Obj("level");
		ChapterSelector s = Build.Box("chapter_selector", l, 0, 0, 5, 30, 30).AddComponent<ChapterSelector>();
		s.chaptersList = Build.Text("chapters");
		s.chapterPrefab = card;
		Build.Box("back", l, -45, 26, 0, 8, 5).AddComponent<ClickablePauseButton>();
	}

	// A card at the selector's scale, so its local scale is 1 once parented.
	static GameObject Card()
	{
		// The root's 30 x 30 scale equals the selector's, so child positions are in card units;
		// button_start at (-0.25, -0.45) lies 7.5 left of and 13.5 below the card's centre.
		GameObject c = Build.Obj("chapter", null, 0, 0, 5, 30, 30);
		Build.Shown("image", c, 0, 0.2f, -0.1f, 0.8f, 0.4f);
		Build.Shown("card", c, 0, 0, 0.1f, 1, 1.2f);
		Build.Caption("title", c, 0, 0.55f);
		Build.Caption("description", c, 0, -0.15f);
		Build.Box("button_start", c, -0.25f, -0.45f, -0.5f, 0.4f, 0.1f).AddComponent<ClickableStartChapter>();
		Goto("button_continue", c, 0.25f, -0.45f, "game_level_root", 0.4f, 0.1f).loadAdditive = false;
		return c;
	}

	static void Help()
	{
		GameObject l = Build.Obj("level");
		HelpSelector s = Build.Box("help_selector", l, -12, 0, 5, 10, 10).AddComponent<HelpSelector>();
		s.iconList = Build.Text("help");
		s.iconPrefab = icon;
		Build.Box("back", l, -45, 26, 0, 8, 5).AddComponent<ClickablePauseButton>();
	}

	static GameObject Icon()
	{
		GameObject i = Build.Obj("icon", null, 0, 0, 5, 10, 10);
		Build.Shown("image", i, 0, 0.5f, -0.1f);
		Build.Caption("description", i, 0, -0.4f);
		return i;
	}

	static void CreditsRoll()
	{
		GameObject l = Build.Obj("level");
		// y -38.4 is the bottom edge of the view.
		Credits c = Build.Obj("credits", l, 0, -38.4f, 5).AddComponent<Credits>();
		c.credits = Build.Text("credits");
		c.titlePrefab = title;
		c.textPrefab = line;
		Goto("clickable_level_loader", l, 45, -30, "intro_menu", 10, 5);
	}

	static void Donations()
	{
		GameObject l = Build.Obj("level");
		GameObject d = Build.Obj("donations", l, -19.5f, 5, 5);
		DonationsController dc = d.AddComponent<DonationsController>();
		// These fields are set by name through reflection, so a wrong name makes GetField return
		// null and the SetValue call throw.
		Build.Set(dc, "buttonPrefab", button);
		Build.Set(dc, "heart", heart);
		// Parented to the controller at x -19.5, so the local x 19.5 puts the button at world x 0.
		Goto("button_web", d, 19.5f, -20, "http://www.example.com/donate");
		Build.Caption("donation_text", l, 0, 24, "Enjoying the game? A donation keeps it going.");
		// The three messages share y 24; only donation_text starts shown.
		Build.Caption("donation_thanks", l, 0, 24, "Thank you!", false);
		Build.Caption("donation_failed", l, 0, 24, "The donation did not go through.", false);
		Build.Caption("error_text", l, 0, -4, "", false);
		// Both spinners start with their renderers off.
		foreach (GameObject sp in new GameObject[] { Build.Shown("spinner_donating", l, 0, -28, 0, 3, 3), Build.Shown("spinner_store", l, 0, -4, 0, 3, 3) })
		{
			sp.AddComponent<Spinner>();
			sp.renderer.enabled = false;
		}
		Build.Box("restore", l, 38, -30, 0, 10, 4).AddComponent<RestoreTransactions>();
		Goto("back", l, -45, 26, "intro_menu", 8, 5);
	}

	static GameObject DonateButton()
	{
		GameObject b = Build.Box("button", null, 0, 0, 0, 10, 8);
		b.AddComponent<Donate>();
		// Scales of 0.1 x 0.125 cancel the button's 10 x 8, giving the hearts and the price a
		// world scale of 1.
		Build.Obj("hearts", b, 0, 0.25f, -0.1f, 0.1f, 0.125f);
		Build.Caption("price", b, 0, -0.3f).transform.localScale = new Vector3(0.1f, 0.125f, 1);
		return b;
	}
}
