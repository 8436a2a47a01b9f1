/*
 * Walks the game through a GameHost from splash and headphone notice to the main menu and its
 * chapter, help, credits, news and donation screens, asserting on the text lines each typed
 * command prints. Each test makes fresh hosts on its own prefs file from PrefsTest, so progress
 * such as UnlockedChapters carries between two hosts in one test but not between tests. The
 * helpers change shared static state: OpenWith swaps Resources.Folder and puts it back, and Tap
 * sets Input.touches and empties it afterwards. Job9 installs a store stub and clears it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Play;

// Jobs 1-10: the splash and the menu, driven through the host's scenes and typed commands.
public class MenuTests : PrefsTest
{
	/// <summary>
	/// Binding to port 0 lets the system choose an unused loopback port; the listener is stopped at
	/// once so the number is free for an HttpListener or for a URL that nothing answers.
	/// </summary>
	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		// LocalEndpoint holds the chosen port only after Start, so the port is read between Start
		// and Stop.
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// A host on this test's prefs; the news feed points at this machine (a closed port unless given).
	GameHost Host(string scene = "game_start", float dpi = 0, RuntimePlatform platform = RuntimePlatform.Android, string news = null)
	{
		// With no news URL the feed gets a freshly freed port with no listener, so the request
		// fails; the second half of Job8 relies on this.
		return new GameHost(new Options { Scene = scene, Dpi = dpi, Platform = platform, Prefs = prefs, NewsUrl = news ?? "http://127.0.0.1:" + FreePort() + "/" });
	}

	// Past the opening fade, then through the headphone notice to the main menu.
	static string ToMenu(GameHost h)
	{
		// The first wait lets the headphone screen load before button_next is clicked, and the
		// second lets the fade into intro_menu finish; the output is returned so callers can
		// assert on lines printed along the way.
		return Run(h, "wait 3", "click button_next", "wait 3");
	}

	// Clicks button while Resources hold the given text file in place of the shipped one; the screen it opens reads it.
	static string OpenWith(GameHost h, string file, string text, string button)
	{
		// The shipped folder is kept so the finally block can restore it even when Run throws.
		string shipped = Resources.Folder;
		Resources.Folder = Directory.CreateTempSubdirectory().FullName;
		try
		{
			// The .txt extension is appended here, so passing "chapters" replaces chapters.txt for
			// the screen the click opens.
			File.WriteAllText(Path.Combine(Resources.Folder, file + ".txt"), text);
			return Run(h, "click " + button, "wait 3");
		}
		finally
		{
			// The folder is deleted only after Run returns, so the screen must read the text
			// within the 3-second wait.
			Directory.Delete(Resources.Folder, true);
			Resources.Folder = shipped;
		}
	}

	// A finger's tap on the named object, as a touch screen reports it.
	static string Tap(GameHost h, string name)
	{
		// The object's world position is projected through the main camera into screen pixels, the
		// coordinates a touch reports.
		Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
		string o = "";
		// A Began frame followed by an Ended frame, each held for one 0.02 s wait, gives the game
		// a press and release by the same finger at the same spot.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.touches = new Touch[] { new Touch { fingerId = 0, position = p, phase = phase } };
			o += Run(h, "wait 0.02");
		}
		// Emptying the touches keeps the Ended phase from being read again on later frames.
		Input.touches = new Touch[0];
		return o;
	}

	[Fact]
	public void Job1_SplashStaysAfterExpiryAndMenuStartsBehindIt()
	{
		// Five seconds and a click on the logo still leave only the splash loaded; a separate host
		// started at game_start then reaches headphone within 0.1 s.
		string o = Run(Host("splash"), "wait 5", "click logo", "wait 1");
		Assert.Contains("load splash", o);
		Assert.DoesNotContain("load game_start", o);
		Assert.Contains("load headphone", Run(Host(), "wait 0.1"));
	}

	[Fact]
	public void Job2_DeviceClassFromDpiAndOneAnalyticsSession()
	{
		// Any session left open by an earlier test is ended first, so the count below covers only
		// the three hosts made here.
		Tracker.EndSession();
		string o = "";
		// Each tuple gives the host's dpi, the device class it must produce and the main camera's
		// orthographic size: 326 gives Phone at 32, and 132 gives Tablet at 38.4, as does 0 for
		// PC.
		foreach ((float dpi, Game.DeviceType device, float size) in new[] { (326f, Game.DeviceType.Phone, 32f), (132f, Game.DeviceType.Tablet, 38.4f), (0f, Game.DeviceType.PC, 38.4f) })
		{
			// A new process starts with the enum's first value, Phone.
			typeof(Game).GetProperty("DEVICE").SetValue(null, Game.DeviceType.Phone);
			GameHost h = Host(dpi: dpi);
			o += Run(h, "wait 0.1");
			Assert.Equal(device, Game.DEVICE);
			Assert.Equal(size, Camera.main.orthographicSize);
		}
		// Three hosts start but exactly one session-start line appears, so the session is started
		// once across them rather than once per host.
		Assert.Single(o.Split('\n'), l => l.StartsWith("log Flurry session started"));
	}

	[Fact]
	public void Job3_HeadphoneThenMenuThenChaptersUnderFadeWithMusic()
	{
		GameHost h = Host();
		string o = Run(h, "wait 3");
		Assert.Contains("load headphone", o);
		Assert.Contains("play camera: Soundtrack4_outside_hospital", o);
		// Before button_next is clicked the fade exists but is hidden; the click shows it at z -9,
		// scaled 120 by 80, before intro_menu loads.
		Assert.Contains("shown=False", Run(h, "where fade"));
		o = Run(h, "click button_next", "where fade", "wait 3");
		Assert.Contains("fade: at (0, 0, -9) scale=(120, 80, 1) rot=0 active=True shown=True", o);
		Assert.Contains("load intro_menu", o);
		Assert.Contains("log Flurry event: menu screen=intro_menu", o);
		Assert.Contains("load chapters", Run(h, "click button_chapters", "wait 3"));

		// A second tap within the click delay is dropped whole: the next tap clicks its own button.
		h = Host();
		ToMenu(h);
		o = Tap(h, "button_web") + Tap(h, "button_web") + Run(h, "wait 0.5") + Tap(h, "button_chapters") + Run(h, "wait 3");
		// Exactly one url line shows that the second tap on button_web was dropped, not queued;
		// the 0.5 s wait keeps the chapters tap outside the delay.
		Assert.Single(o.Split('\n'), l => l == "url http://www.example.com/");
		Assert.Contains("load chapters", o);
	}

	[Fact]
	public void Job4_BackAndPauseReturnToMenuAndQuitFromIt()
	{
		GameHost h = Host();
		ToMenu(h);
		// Dragging back on the chapters screen must log no ERROR before the click on back returns
		// to the menu.
		Assert.DoesNotContain("ERROR", Run(h, "click button_chapters", "wait 3", "drag back 50 0"));
		Assert.Contains("load intro_menu", Run(h, "click back", "wait 3"));
		Assert.Contains("load intro_menu", Run(h, "click button_help", "wait 3", "back", "wait 3"));
		Assert.Contains("load intro_menu", Run(h, "click button_credits", "wait 3", "back", "wait 3"));
		Assert.Contains("load intro_menu", Run(h, "click button_donate", "wait 3", "back", "wait 3"));
		// Back on the menu itself is what quits: Quit stays false through all the returns above.
		Assert.False(h.Quit);
		Assert.Contains("quit", Run(h, "back"));
		Assert.True(h.Quit);
	}

	[Fact]
	public void Job5_ChapterCardsSwipeSnapStartAndContinue()
	{
		GameHost h = Host();
		// Unlocking two chapters before the host reaches the menu makes The Yard's card appear,
		// while continue stays inactive because no chapter has been started.
		PlayerPrefs.SetInt("UnlockedChapters", 2);
		ToMenu(h);
		string o = Run(h, "click button_chapters", "wait 3");
		Assert.Contains("text title: The Night Ward", o);
		// The description arrives with line breaks inserted at word boundaries, so the card wraps
		// the text before display.
		Assert.Contains("text description: A long night in the old \nhospital ward, when every \nbed still had a name on it.", o);
		Assert.Contains("text title: The Yard", o);
		Assert.DoesNotContain("Back Inside", o);
		Assert.Contains("active=False", Run(h, "where button_continue"));
		// A 400-pixel leftward drag and a one-second settle snap the selector to The Yard, whose
		// title then sits at (0, 16.5, 5).
		Assert.Contains("text=\"The Yard\"", Run(h, "drag chapter_selector -400 0", "wait 1", "where title"));
		Assert.Contains("title: at (0, 16.5, 5)", Run(h, "where title"));
		// Starting saves chapter 2, its level and the integer value of GameTime.FUTURE, and leaves
		// UnlockedChapters at 2.
		o = Run(h, "click button_start", "wait 3", "prefs");
		Assert.Contains("load game_level_root", o);
		Assert.Contains("CurrentChapter = 2", o);
		Assert.Contains("CurrentLevel = hospital_yard", o);
		Assert.Contains("gameTime = " + (int)WarpController.GameTime.FUTURE, o);
		Assert.Contains("UnlockedChapters = 2", o);
		// A new host on the same prefs shows continue active at its set place, because a chapter
		// was started.
		h = Host();
		ToMenu(h);
		o = Run(h, "click button_chapters", "wait 3", "where button_continue");
		Assert.Contains("button_continue: at (7.5, -13.5, 4.5) scale=(12, 3, 1) rot=0 active=True", o);

		// A word longer than a line is broken at the line's end.
		Run(h, "click back", "wait 3");
		// Rows are ;-separated, with the title first, the level third, past or future fourth and
		// the description last; here the long address is cut after 27 characters.
		o = OpenWith(h, "chapters", "Gone;chapter1;hospital_ward;past;See www.example.com/a-very-long-address-without-spaces.\nTwo;chapter2;hospital_yard;future;Two", "button_chapters");
		Assert.Contains("text description: See \nwww.example.com/a-very-long\n-address-without-spaces.", o);
	}

	[Fact]
	public void Job6_HelpIconsWrapDragAndSnap()
	{
		GameHost h = Host();
		ToMenu(h);
		string o = Run(h, "click button_help", "wait 3");
		Assert.Contains("text description: Tap the ground to walk there. \nTap twice quickly to run.", o);
		o = Run(h, "drag help_selector -600 0", "wait 1", "where description");
		Assert.Contains("description: at (0, -4, 5) scale=(10, 10, 1) rot=0 active=True shown=True inmask=True text=\"Tap the time machine to travel \\nbetween the past and the \\nfuture.\"", o);

		Run(h, "back", "wait 3");
		// A help row is name;description; with no space inside the line width, the text is cut
		// after 30 characters.
		o = OpenWith(h, "help", "help_walk;Tapanywhereonthegroundtowalkthere, then wait.", "button_help");
		Assert.Contains("text description: Tapanywhereonthegroundtowalkth\nere, then wait.", o);
	}

	[Fact]
	public void Job7_CreditsRollThenBackToMenu()
	{
		GameHost h = Host();
		ToMenu(h);
		string o = Run(h, "click button_credits", "wait 3");
		// Credit rows are built as clones of a title object and a line object.
		Assert.Contains("text title(Clone): Story and Design", o);
		Assert.Contains("text line(Clone): The writers", o);
		// The roll lasts more than 30 s and returns to the menu by itself within the next 15.
		Assert.DoesNotContain("load intro_menu", Run(h, "wait 30"));
		Assert.Contains("load intro_menu", Run(h, "wait 15"));
	}

	[Fact]
	public void Job8_NewsFeedShowsItsItemAndLinkOrNothingOnFailure()
	{
		string url = "http://127.0.0.1:" + FreePort() + "/";
		using HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// The listener serves a single request with one news item; the second host below uses the
		// default unanswered port instead.
		Task.Run(() =>
		{
			HttpListenerContext c = server.GetContext();
			byte[] b = Encoding.UTF8.GetBytes("<news><item><posted>1</posted><text>Chapter three is out</text><link>http://www.example.com/news</link></item></news>");
			c.Response.OutputStream.Write(b, 0, b.Length);
			c.Response.Close();
		});
		GameHost h = Host(news: url);
		Assert.Contains("text news: Chapter three is out", ToMenu(h));
		Assert.Contains("url http://www.example.com/news", Run(h, "click news"));
		h = Host();
		string o = ToMenu(h);
		// With nothing listening, the failure is logged and the news text is left empty.
		Assert.Contains("log News request failed because: ", o);
		Assert.Contains("text=\"\"", Run(h, "where news"));
	}

	[Fact]
	public void Job9_DonationsStoreWebAndEditorButtons()
	{
		GameHost h = Host();
		ToMenu(h);
		// Without a store, the donate screen shows the error suggesting the web and no thanks
		// text.
		string o = Run(h, "click button_donate", "wait 3", "where error_text");
		Assert.Contains("shown=True inmask=True text=\"Store not available. Try web.\"", o);
		Assert.DoesNotContain("text donation_thanks", o);
		Assert.Contains("url http://www.example.com/donate", Run(h, "click button_web", "click back", "wait 3"));
		try
		{
			string[] ids = { "tsa_e2_usd3", "tsa_e2_usd6", "tsa_e2_usd12", "tsa_e2_usd24" };
			// Prices come from the ids: Substring(8) of tsa_e2_usd6 is "sd6", so its price reads
			// $sd6, the same string the assertions below build; tsa_e2_usd6 is also listed as
			// already purchased.
			GoogleIAB.SetStore(new List<GoogleSkuInfo>(Array.ConvertAll(ids, id => new GoogleSkuInfo { productId = id, price = "$" + id.Substring(8) })),
				new List<GooglePurchase> { new GooglePurchase { productId = "tsa_e2_usd6" } }, false);
			o = Run(h, "click button_donate", "wait 3");
			foreach (string id in ids)
			{
				Assert.Contains("text price: $" + id.Substring(8), o);
			}
			Assert.Equal(10, Engine.AllObjects().FindAll(g => g.name == "heart(Clone)").Count);
			// According to the log lines, button3 fails as unpaid for tsa_e2_usd3, and button2
			// consumes the held tsa_e2_usd6 and then reports it unpaid.
			o = Run(h, "click button3");
			Assert.Contains("log DonationsController.PurchaseFailed(unpaid: tsa_e2_usd3)", o);
			Assert.Contains("text donation_failed: The donation did not go through.", o);
			o = Run(h, "click button2");
			Assert.Contains("ConsumePurchaseSucceeded", o);
			Assert.Contains("PurchaseFailed(unpaid: tsa_e2_usd6)", o);
			Run(h, "click back", "wait 3");
		}
		finally
		{
			// Clearing the stub in finally keeps the editor host below and later tests from seeing
			// these products.
			GoogleIAB.SetStore(null, null, false);
		}
		// On the editor platform the screen lists fixed DKK prices instead of querying a store.
		h = Host(platform: RuntimePlatform.WindowsEditor);
		ToMenu(h);
		o = Run(h, "click button_donate", "wait 3");
		Assert.Contains("text price: DKK 19,00", o);
		Assert.Contains("text price: DKK 159,00", o);
		// A press disables every button until the store answers; the editor's has no store and stays so.
		Assert.Contains("DisableButtons", Run(h, "click button0"));
		// button1's disabled collider after a press on button0 shows the disable reached the other
		// buttons too.
		Assert.False(GameObject.Find("button1").collider.enabled);
		Run(h, "click back", "wait 3");
	}

	[Fact]
	public void Job10_ContinueOnlyAfterAChapterWasStarted()
	{
		GameHost h = Host();
		ToMenu(h);
		// On fresh prefs the continue button is not found at all, not merely inactive; starting a
		// chapter is enough for the next host to show it and load the level root.
		Assert.Contains("button_continue: none", Run(h, "where button_continue"));
		Run(h, "click button_chapters", "wait 3", "click button_start", "wait 3");
		h = Host();
		ToMenu(h);
		Assert.Contains("active=True", Run(h, "where button_continue"));
		Assert.Contains("load game_level_root", Run(h, "click button_continue", "wait 3"));
	}
}
