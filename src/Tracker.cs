/*
 * Static front for FlurryAgent analytics. StartSession opens a session with Game.FLURRY_KEY only
 * once, until EndSession clears the flag, and LogEvent can attach one parameter-value pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tracker
{
    static bool isInitialized = false;
    static FlurryAgent flurry = new FlurryAgent();
    static bool isStarted = false;
    
    public static void Initialize()
    {
        isInitialized = true;
    }
    
    public static void StartSession()
    {
        if (!isInitialized)
            Initialize();

        if(!isStarted)
        {
            flurry.onStartSession(Game.FLURRY_KEY);
            isStarted = true;
        }
    }
    
    public static void EndSession()
    {
        // Initialization is only a flag, set by Initialize or by any StartSession or LogEvent
        // call.
        if (!isInitialized) return;
        flurry.onEndSession();
        isStarted = false;
    }
    
    public static void LogEvent(string theEvent, string parameter, string value)
    {
        if (!isInitialized)
            Initialize();
        
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add(parameter, value);
        
        flurry.logEvent(theEvent, paramDict);
    }
    
    public static void LogEvent(string theEvent)
    {
        if (!isInitialized)
            Initialize();
        
        flurry.logEvent(theEvent);
    }
}
