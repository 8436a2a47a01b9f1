using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// A test with a prefs file of its own, removed afterwards.
public abstract class PrefsTest : IDisposable
{
	protected string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	public void Dispose()
	{
		File.Delete(prefs);
	}
}

// Typed commands for the tests, as a player types them into host/.
public static class Play
{
	public static GameObject Hero
	{
		get { return GameObject.Find("hero"); }
	}

	public static string Run(GameHost h, params string[] commands)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string c in commands)
		{
			h.Run(c).ForEach(l => sb.Append(l).Append('\n'));
		}
		return sb.ToString();
	}

	// Runs frames until done(output so far) holds (at most 20 s).
	public static string Until(GameHost h, Func<string, bool> done)
	{
		string o = "";
		for (int i = 0; i < 1000 && !done(o); i++)
		{
			o += Run(h, "wait 0.02");
		}
		Assert.True(done(o), o);
		return o;
	}

	// The same for a line, which may already be in the output before.
	public static string Until(GameHost h, string line, string before = "")
	{
		return before + Until(h, o => (before + o).Contains(line));
	}
}
