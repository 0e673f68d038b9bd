// Stand-in for Yandex AppMetrica's Unity plug-in: no server is reached; each reported event is kept in
// Events (name and parameters as JSON-like text, for the tests) and printed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppMetrica
{
    private static readonly AppMetrica instance = new AppMetrica();
    public static readonly List<string> Events = new List<string>();

    static AppMetrica()
    {
        EngineLoop.Resetting += Events.Clear;
    }

    public static AppMetrica Instance
    {
        get { return instance; }
    }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        string line = message + " " + Format(parameters);
        Events.Add(line);
        Debug.Log("AppMetrica: " + line);
    }

    private static string Format(object value)
    {
        var map = value as IDictionary;
        if (map == null) return "\"" + value + "\"";
        return "{" + string.Join(",", map.Keys.Cast<object>().Select(k => "\"" + k + "\":" + Format(map[k]))) + "}";
    }
}
