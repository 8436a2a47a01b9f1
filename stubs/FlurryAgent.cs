// Stand-in of the Flurry analytics plug-in (analytics service, not rebuilt): keeps the session state and
// logs each call through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAgent
{
	bool inSession = false;

	public void onStartSession(string apiKey)
	{
		inSession = true;
		Debug.Log("Flurry session started: " + apiKey);
	}

	public void onEndSession()
	{
		inSession = false;
		Debug.Log("Flurry session ended");
	}

	public void logEvent(string eventName)
	{
		Debug.Log("Flurry event: " + eventName + (inSession ? "" : " (no session)"));
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		logEvent(eventName + " " + string.Join(",", pairs));
	}
}
