/*
 * Wraps Firebase Analytics: LogEvent drops events until Init has been called, turns event and
 * parameter names into Firebase form and turns each value into a string. Nested dictionaries are
 * flattened recursively into one string.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;

// Обёртка над Firebase Analytics: события вида "категория {действие: метка}"
public static class FirebaseAnalytics
{
    /// <summary>
    /// Set only by Init and never cleared.
    /// </summary>
    private static bool isInit;

    public static void Init()
    {
        isInit = true;
    }

    public static void SetEnabled(bool value)
    {
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(value);
    }

    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        // Events before Init are dropped, not queued.
        if (!isInit)
        {
            return;
        }

        // Firebase принимает имена из букв, цифр и '_', значения - строки
        List<Parameter> list = new List<Parameter>();
        foreach (KeyValuePair<string, object> item in parameters)
        {
            list.Add(new Parameter(ToName(item.Key), ToValue(item.Value)));
        }
        Firebase.Analytics.FirebaseAnalytics.LogEvent(ToName(eventName), list.ToArray());
    }

    private static string ToName(string name)
    {
        // Only trims and replaces spaces: " level up " becomes "level_up"; other characters pass
        // through.
        return name.Trim().Replace(' ', '_');
    }

    private static string ToValue(object value)
    {
        // A nested map {a: 1, b: {c: 2}} becomes "a:1,b:c:2", in the map's enumeration order.
        IDictionary map = value as IDictionary;
        if (map == null)
        {
            // Null becomes an empty string.
            return value == null ? string.Empty : value.ToString();
        }

        List<string> pairs = new List<string>();
        foreach (DictionaryEntry entry in map)
        {
            pairs.Add(entry.Key + ":" + ToValue(entry.Value));
        }
        return string.Join(",", pairs.ToArray());
    }
}
