// Stand-in for Firebase Analytics (Firebase.Analytics): no server is reached; while collection is enabled
// each logged event is kept in Events (name and parameters, for the tests) and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name, value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();
        /// <summary>
        /// Always on at start here; Firebase keeps the setting across app sessions.
        /// </summary>
        private static bool enabled = true;

        static FirebaseAnalytics()
        {
            EngineLoop.Resetting += () => { Events.Clear(); enabled = true; };
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            FirebaseAnalytics.enabled = enabled;
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!enabled) return;
            string line = name + " " + string.Join(" ", parameters.Select(p => p.name + "=" + p.value));
            Events.Add(line.TrimEnd());
            Debug.Log("Firebase: " + line);
        }
    }
}
