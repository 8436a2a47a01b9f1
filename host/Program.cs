using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Options
{
	public string Scene = "splash";
	public float Dpi = 0;
	public RuntimePlatform Platform = RuntimePlatform.Android;
	public string Prefs = "game.prefs";
	// The news feed is fetched from this machine unless --news-url says otherwise.
	public string NewsUrl = "http://127.0.0.1:8080/news.xml";
}

// Does the engine player's part: scenes, frames, the player's input and what the screen shows.
public class GameHost
{
	// Frames run after a click: past the menu's 0.2 s click delay and the game's 0.12 s double-tap wait.
	const int SETTLE = 15;
	static List<string> lines = new List<string>();
	static bool live;

	public Options Options;
	public bool Quit;

	public GameHost(Options o)
	{
		Options = o;
		Engine.Reset();
		Engine.Output -= Collect;
		Engine.Output += Collect;
		// Each start begins with the device's own sleep setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		lines.Clear();
		Screen.width = 960;
		Screen.height = 640;
		Screen.dpi = o.Dpi;
		Application.platform = o.Platform;
		PlayerPrefs.FilePath = o.Prefs;
		// FadeController first, so a Fade asked for in the game's first frame is kept; MenuLevelManager before it,
		// so the menu's first Fade is taken over by FadeAway instead of loading the first screen twice.
		Engine.ExecutionOrder[typeof(MenuLevelManager)] = -2;
		Engine.ExecutionOrder[typeof(FadeController)] = -1;
		MenuScenes.Register(this);
		GameScenes.Register(this);
		Application.LoadLevel(o.Scene);
		Frames(2);
	}

	static void Collect(string line)
	{
		if (live)
		{
			Console.WriteLine(line);
		}
		else
		{
			lines.Add(line);
		}
	}

	// Runs one typed command; returns the lines printed since the last command.
	public List<string> Run(string command)
	{
		string[] a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (a.Length > 0 ? a[0] : "")
		{
			case "wait":
				Frames((int)Math.Round(F(a[1]) / 0.02f));
				break;
			case "click":
				Click(Point(a));
				Frames(SETTLE);
				break;
			case "dclick":
				Vector2 p = Point(a);
				Click(p);
				Click(p);
				Frames(SETTLE);
				break;
			case "drag":
				Vector2 from = Point(a);
				Vector2 d = new Vector2(F(a[a.Length - 2]), F(a[a.Length - 1]));
				Press(from);
				for (int i = 1; i <= 10; i++)
				{
					Input.mousePosition = from + d * (i / 10f);
					Frames(1);
				}
				Input.SetMouseButton(0, false);
				Frames(SETTLE);
				break;
			case "hold":
				Press(Point(a));
				Frames((int)Math.Round(F(a[a.Length - 1]) / 0.02f));
				Input.SetMouseButton(0, false);
				Frames(SETTLE);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Frames(1);
				break;
			case "where":
				Where(a[1]);
				break;
			case "prefs":
				foreach (KeyValuePair<string, string> kv in PlayerPrefs.All())
				{
					lines.Add(kv.Key + " = " + kv.Value);
				}
				break;
			case "gizmos":
				Gizmos.Drawn.Clear();
				Engine.BroadcastAll("OnDrawGizmos");
				lines.AddRange(Gizmos.Drawn);
				break;
			case "quit":
				Application.Quit();
				Stopped();
				break;
			default:
				lines.Add("commands: wait S | click NAME|X Y | dclick NAME|X Y | drag NAME DX DY | hold NAME S | back | where NAME | prefs | gizmos | quit");
				break;
		}
		List<string> printed = new List<string>(lines);
		lines.Clear();
		return printed;
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	void Frames(int n)
	{
		for (int i = 0; i < n && !Quit; i++)
		{
			Engine.Step();
			Stopped();
		}
	}

	// An application quit ends the run after every behaviour's OnApplicationQuit, then the scene is torn down.
	bool Stopped()
	{
		if (Engine.QuitRequested && !Quit)
		{
			Quit = true;
			Engine.BroadcastAll("OnApplicationQuit");
			Engine.Reset();
		}
		return Quit;
	}

	void Press(Vector2 p)
	{
		Input.mousePosition = p;
		Input.SetMouseButton(0, true);
		Frames(1);
	}

	void Click(Vector2 p)
	{
		Press(p);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	// Screen point of "X Y", or of the named object (the one nearest the screen centre when several share it).
	Vector2 Point(string[] a)
	{
		float x, y;
		if (a.Length > 2 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			return new Vector2(x, y);
		}
		GameObject go = Find(a[1]);
		if (go == null)
		{
			throw new ArgumentException("no active object " + a[1]);
		}
		Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(s.x, s.y);
	}

	static GameObject Find(string name)
	{
		if (name.Contains("/"))
		{
			return GameObject.Find(name);
		}
		GameObject best = null;
		float bestD = float.MaxValue;
		foreach (GameObject go in Engine.AllObjects())
		{
			if (go.name == name && go.activeInHierarchy)
			{
				Vector3 s = Camera.main ? Camera.main.WorldToScreenPoint(go.transform.position) : Vector3.zero;
				float dist = Mathf.Abs(s.x - Screen.width / 2) + Mathf.Abs(s.y - Screen.height / 2);
				if (dist < bestD)
				{
					best = go;
					bestD = dist;
				}
			}
		}
		return best;
	}

	void Where(string name)
	{
		GameObject go = Find(name) ?? Engine.AllObjects().Find(o => o.name == name);
		if (go == null)
		{
			lines.Add(name + ": none");
			return;
		}
		Vector3 p = go.transform.position, s = go.transform.lossyScale;
		Quaternion q = go.transform.rotation;
		Renderer r = go.renderer;
		TextMesh t = go.GetComponent<TextMesh>();
		Camera c = Camera.main;
		Material m = r != null ? r.sharedMaterial : null;
		Texture art = m != null ? m.mainTexture : null;
		// The z rotation is the turn of the object's x axis in the screen plane.
		float rot = (float)(Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.y * q.y + q.z * q.z)) * 180 / Math.PI);
		string sounds = string.Join(",", go.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name + "@" + a.volume.ToString("0.00", CultureInfo.InvariantCulture)));
		lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}: at ({1:0.##}, {2:0.##}, {3:0.##}) scale=({4:0.##}, {5:0.##}, {6:0.##}) rot={7:0.#} active={8} shown={9} inmask={10}{11}{12}{13}",
			name, R(p.x), R(p.y), R(p.z), R(s.x), R(s.y), R(s.z), R(rot), go.activeInHierarchy, r != null && r.enabled, c != null && (c.cullingMask & (1 << go.layer)) != 0,
			t != null ? " text=\"" + t.text.Replace("\n", "\\n") + "\"" : "",
			art != null ? string.Format(CultureInfo.InvariantCulture, " art={0} offset=({1:0.##}, {2:0.##})", art.name, R(m.mainTextureOffset.x), R(m.mainTextureOffset.y)) : "",
			sounds != "" ? " sounds=" + sounds : ""));
	}

	// Rounded to hundredths, without a negative zero.
	static float R(float v)
	{
		return (float)Math.Round(v, 2) + 0f;
	}

	static void Main(string[] args)
	{
		Options o = new Options();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string v = args[i + 1];
			switch (args[i])
			{
				case "--scene": o.Scene = v; break;
				case "--dpi": o.Dpi = F(v); break;
				case "--platform": o.Platform = Enum.Parse<RuntimePlatform>(v, true); break;
				case "--prefs": o.Prefs = v; break;
				case "--news-url": o.NewsUrl = v; break;
			}
		}
		live = true;
		GameHost h = new GameHost(o);
		string cmd;
		while (!h.Quit && (cmd = Console.ReadLine()) != null)
		{
			if (cmd.Trim() == "")
			{
				continue;
			}
			Console.WriteLine("> " + cmd);
			try
			{
				h.Run(cmd).ForEach(Console.WriteLine);
			}
			catch (Exception e)
			{
				lines.Clear();
				Console.WriteLine("error " + e.Message);
			}
		}
		// The end of the input closes the game, as the player's quit does.
		if (!h.Quit)
		{
			h.Run("quit").ForEach(Console.WriteLine);
		}
	}
}
