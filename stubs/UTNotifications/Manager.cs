// Stand-in for UTNotifications (local notifications of the device): nothing reaches a device; the
// notifications scheduled are kept in Manager.Instance.Scheduled (for the tests) and printed.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string text;
        public int triggerInSeconds;
        public int intervalSeconds;
    }

    public class Manager
    {
        private static Manager instance;
        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        static Manager()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static Manager Instance
        {
            get { return instance ?? (instance = new Manager()); }
        }

        /// <summary>
        /// Ignores its arguments and returns true in this stub, unlike UTNotifications, which sets
        /// up the device's notification service.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            ScheduleNotificationRepeating(triggerInSeconds, 0, title, text, id, userData, notificationProfile, badgeNumber);
        }

        /// <summary>
        /// userData, notificationProfile and badgeNumber are dropped here, while UTNotifications
        /// applies them to the notification.
        /// </summary>
        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled.RemoveAll(n => n.id == id);
            Scheduled.Add(new ScheduledNotification { id = id, title = title, text = text, triggerInSeconds = firstTriggerInSeconds, intervalSeconds = intervalSeconds });
            Debug.Log("UTNotifications: #" + id + " in " + firstTriggerInSeconds + " s" + (intervalSeconds > 0 ? ", every " + intervalSeconds + " s" : "") + ": " + title + " - " + text);
        }
    }
}
