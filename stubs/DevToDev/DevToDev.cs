// Stand-in for the DevToDev analytics SDK: no server is reached; each event is kept in Analytics.Events
// (name and parameters as one line, for the tests) and printed.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
    public class CustomEventParams
    {
        internal readonly List<string> values = new List<string>();

        public void AddParam(string key, string value)
        {
            values.Add(key + "=" + value);
        }

        public void AddParam(string key, int value)
        {
            values.Add(key + "=" + value);
        }
    }

    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        static Analytics()
        {
            EngineLoop.Resetting += Events.Clear;
        }

        public static void CustomEvent(string eventName)
        {
            Record(eventName);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Record(eventName + " " + string.Join(" ", eventParams.values));
        }

        public static void Tutorial(int step)
        {
            Record("tutorial step=" + step);
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Record("payment id=" + paymentId + " price=" + inAppPrice + " name=" + inAppName + " currency=" + inAppCurrencyISOCode);
        }

        private static void Record(string line)
        {
            Events.Add(line.TrimEnd());
            Debug.Log("DevToDev: " + line);
        }
    }
}
