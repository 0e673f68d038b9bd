/*
 * Sets up local push notifications once at start. It initializes the notification manager, clears
 * earlier notifications, schedules four repeating reminders with localized texts, and then
 * deactivates its own GameObject. The static helpers schedule, cancel or show nothing until isInit
 * has been set by a successful Initialize, so other code can call them at any time.
 */
using System;
using System.Collections.Generic;

using SA.Common.Pattern;
using UnityEngine;
using UTNotifications;

public class PushController : MonoBehaviour {

    private static bool isInit = false;

    private bool m_notificationsEnabled;

    private const string HEADER_KEY = "#DinoPushHeader";

	// Use this for initialization
	void Start () {
        MApplication.instance.Init();

        // start routine
        Init();

    }

    void Init() {

        isInit = Manager.Instance.Initialize(true, 0, false);
        if(!isInit)
        {
            return;
        }
        

        CancelAllLocalNotifications();

        List<PushDate> pushDates = new List<PushDate>();
        pushDates.Add(new PushDate(0, "9:00", "#DinoPushTextMorning", 7, TimeSpan.FromDays(1)));
        pushDates.Add(new PushDate(1, "16:00", "#DinoPushTextDinner", 7, TimeSpan.FromDays(1)));
        pushDates.Add(new PushDate(2, "19:00", "#DinoPushTextEvening", 7, TimeSpan.FromDays(1)));
        pushDates.Add(new PushDate(3, "9:00", "#DinoPushTextWeek", 1, TimeSpan.FromDays(8)));

        // Only the hours and minutes of the local clock count; seconds are dropped.
        TimeSpan currentTime = TimeSpan.FromHours(DateTime.Now.Hour) + TimeSpan.FromMinutes(DateTime.Now.Minute);

        foreach (var pushDate in pushDates)
        {
            TimeSpan timeSpan = TimeSpan.Parse(pushDate.time);
            // This is the delay until the next occurrence of that time of day. Example at 10:30:
            // "9:00" gives -1:30, which is not positive, so one day is added, giving 22:30, or
            // 81000 seconds; "16:00" gives 5:30, or 19800 seconds.
            timeSpan = timeSpan.Add(-currentTime);

            if (timeSpan.TotalSeconds <= 0)
            {
                // For the weekly entry the period added is eight days, not one.
                timeSpan = timeSpan.Add(pushDate.repeatTimeSpan);
            }

            ScheduleNotification(pushDate, (int)timeSpan.TotalSeconds, (int)pushDate.repeatTimeSpan.TotalSeconds);
        }


        // Scheduling happens only once, so the object turns itself off afterwards.
        gameObject.SetActive(false);
    }

#region STATIC
    public static void ScheduleNotification(PushDate date, int time, int repeatDelaySecond)
    {
        string title = Localization.GetText(HEADER_KEY);
        string message = Localization.GetText(date.text);

        ScheduleLocalNotification(date.id, title, message, time, repeatDelaySecond);
    }

    // Settings - metods
    public static void CancelAllLocalNotifications() {
        if(!isInit)
        {
            return;
        }

        Manager.Instance.CancelAllNotifications();
    }


    public static void ScheduleLocalNotification(int id, string title, string message, int seconds, int repeatDelaySecond)
    {
        if (!isInit)
        {
            return;
        }

        // A positive repeat delay makes the notification recur at that interval; zero or less
        // schedules it once.
        if (repeatDelaySecond > 0)
        {
            Manager.Instance.ScheduleNotificationRepeating(seconds, repeatDelaySecond, title, message, id, null, null, -1);
        } 
        else
        {
            Manager.Instance.ScheduleNotification(seconds, title, message, id, null, null, -1);
        }

    }

    public static void ToastNotification(string title)
    {
        if (!isInit)
        {
            return;
        }
        Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(title);
    }
    #endregion STATIC
}


[Serializable]
public class PushDate
{
    public int count;
    public string time;
    public string text;
    public int id;
    public TimeSpan repeatTimeSpan;

    public PushDate(int id, string time, string text, int count, TimeSpan repeatTimeSpan)
    {
        this.id = id;
        this.time = time;
        this.text = text;
        this.count = count;
        this.repeatTimeSpan = repeatTimeSpan;
    }
}
