/*
 * Opens external links after a one-second guard. OpenUrl calls its callback with true at once and
 * starts a single-shot one-second timer. If the app loses focus before the timer fires, the wait
 * is cancelled. Otherwise the timer posts the same callback with false through DoOnMainThread.
 * Each OpenUrl helper passes this flag to the matching GameURL builder, so a second URL is opened
 * when focus never changed.
 */
using System;
using UnityEngine;
using System.Timers;

public class MyOpenURL
{
    static private MyOpenURL _instance;
    protected System.Timers.Timer aTimer;
    protected Action<bool> lastAction;
    protected bool isWaiting;

    public MyOpenURL(){
    }

    static public MyOpenURL instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyOpenURL();
            }
            return _instance;
        }
    }

    static public void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            // Clearing the flag makes the pending timer do nothing, so the false callback is not
            // sent.
            instance.isWaiting = false;
        }
    }

    protected void OnTimedEvent(System.Object sender, System.EventArgs e)
    {
        // System.Timers.Timer raises Elapsed on a thread-pool thread, so the callback is queued
        // for the main thread.
        if (instance.isWaiting)
        {
            DoOnMainThread.AddAction(() => {
                instance.isWaiting = false;
                lastAction(false);
            });
        }
    }
    
    static public void OpenUrl(Action<bool> action)
    {
        // Calls made while a wait is pending are ignored.
        if (instance.isWaiting)
        {
            return;
        }

        instance.lastAction = action;
        instance.lastAction(true);

        instance.isWaiting = true;

        instance.aTimer = new System.Timers.Timer(1000);

        instance.aTimer.Elapsed -= instance.OnTimedEvent;
        instance.aTimer.Elapsed += instance.OnTimedEvent;
        // AutoReset false makes the timer fire once.
        instance.aTimer.AutoReset = false;
        instance.aTimer.Enabled = true;
    }
    static public void OpenUrlMoreApps()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlMoreApps(val));
                Application.OpenURL(GameURL.urlMoreApps(val));
            }
        );
    }
    static public void OpenUrlReview()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlReview(val));
                Application.OpenURL(GameURL.urlReview(val));
            }
        );
    }
    static public void OpenUrlHelp()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlHelp(val));
                Application.OpenURL(GameURL.urlHelp(val));
            }
        );
    }
    static public void OpenUrlVKontakte()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlVK(val));
                Application.OpenURL(GameURL.urlVK(val));
            }
        );
    }
    static public void OpenUrlFacebook()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlFB(val));
                Application.OpenURL(GameURL.urlFB(val));
            }
        );
    }
    static public void OpenUrlYoutube()
    {
        OpenUrl(
            (val) => {
                Debug.Log(GameURL.urlYoutube(val));
                Application.OpenURL(GameURL.urlYoutube(val));
            }
        );
    }
}
