// Stand-in for the AppsFlyer v4 Unity plug-in: no server is reached; the launch and each event are kept in
// Events (for the tests) and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();
    private static string devKey, appId;

    static AppsFlyer()
    {
        EngineLoop.Resetting += () => { Events.Clear(); devKey = appId = null; };
    }

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appId = id;
    }

    public static void init(string key)
    {
        devKey = key;
    }

    public static void trackAppLaunch()
    {
        Record("launch app=" + appId + " key=" + devKey);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Record(eventName + " " + string.Join(" ", eventValues.Select(p => p.Key + "=" + p.Value)));
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Record(eventName + " " + eventValue);
    }

    private static void Record(string line)
    {
        Events.Add(line);
        Debug.Log("AppsFlyer: " + line);
    }
}
