/*
 * Wraps the Appodeal SDK as a lazily created singleton that shows interstitial and rewarded video
 * ads, pauses the game while one is on screen, and hands out rewards when a rewarded video
 * finishes. Init registers the instance as the SDK's callback listener and starts a UniRx timer.
 * The reward interstitial is allowed only after that timer sets isTimeToShowRewardInterstitional,
 * and each reward interstitial or finished rewarded video restarts the timer. The show methods
 * store a path and place, which the finish callback reads and clears to choose the reward.
 */
using System;
using UniRx;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using Survival;
using Survival.Interface.RewardedChest;
using Survival.Interface.Game.Offer;

public class MyAppodeal: IInterstitialAdListener, IRewardedVideoAdListener
{
	private static MyAppodeal _instance;

	public bool isShow = true;

	public bool isInit;
	public string path = string.Empty;

	private string appKey = BuildSettings.AppodealAppKey;

	const float timerDelay = 5f;
	/// <summary>
	/// Minutes until the reward interstitial is first allowed after Init; timeRewardInterstitional
	/// is the wait in minutes after each later restart.
	/// </summary>
	double timeRewardInterstitionalStart = 5;
	double timeRewardInterstitional = 5f;
	System.IDisposable timerRewarInterstitional;
	public bool isTimeToShowRewardInterstitional = false;

	public static MyAppodeal instance{
		get {
			if (_instance == null) {
				_instance = new MyAppodeal();
			}
			return _instance;
		}
	}

	public void Init(){
		// Only free builds with a non-empty key set up ads; otherwise isInit stays false and the
		// show methods report success without showing anything.
		if (!BuildSettings.isFree || (appKey == string.Empty)) return;
		MyDebug.Log ("MyAppodeal Init");
		Appodeal.setTesting (false);
		Appodeal.setInterstitialCallbacks (this);
		Appodeal.setRewardedVideoCallbacks (this);
		if (BuildSettings.Market == Markets.RUSTORE)
        {
			Appodeal.disableNetwork("chartboost");
			Appodeal.disableNetwork("mailru");
			Appodeal.disableNetwork("startapp");
			Appodeal.disableNetwork("inmobi");
		}
		Appodeal.initialize (appKey, Appodeal.INTERSTITIAL| Appodeal.REWARDED_VIDEO);


        // Disposing the previous subscription keeps a repeated Init from leaving two timers
        // running.
        if (timerRewarInterstitional != null)
        {
			timerRewarInterstitional.Dispose();
		}

		timerRewarInterstitional = Observable.Timer(System.TimeSpan.FromMinutes(timeRewardInterstitionalStart), Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(x => { 
					instance.isTimeToShowRewardInterstitional = true; 
				});

		instance.isInit = true;
	}

	public static void SetShow(bool value)
	{
		instance.isShow = value;
	}

	public static void SetPath(string path)
	{
		instance.path = path;
	}

	public static bool statusInterstitial(){
		return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
	}

	public static bool showInterstitial(string path = ""){
		// With no-ads bought, callers get true as if the ad had played.
		if (Balance.noAds)return true;
		// The reward interstitial path is gated by the timer flag. Once it is allowed, the flag is
		// cleared and a new timer is started before the load check below, so a failed show still
		// waits out the full interval.
		if (path == "RewardInterstitional")
        {
			if (!instance.isTimeToShowRewardInterstitional)
				return false;
            else
            {
				SceneController.instance.panelInteraction.UpdateNoads();
			}
			instance.isTimeToShowRewardInterstitional = false;

			if (instance.timerRewarInterstitional != null)
				instance.timerRewarInterstitional.Dispose();

			instance.timerRewarInterstitional = Observable.Timer(System.TimeSpan.FromMinutes(instance.timeRewardInterstitional), Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(x =>
				{
				    instance.isTimeToShowRewardInterstitional = true;
				});
		}
		MyDebug.Log("showInterstitial");
		// Not being initialised, or having ads switched off, counts as a successful show.
		if (!instance.isInit || !Balance.showAds) {
			instance.isShow = true;
			return instance.isShow;
		}
		if (!statusInterstitial())return false;
		if (path != string.Empty)SetPath(path);
		instance.isShow = Appodeal.show(Appodeal.INTERSTITIAL);
		// AddCoinInterstitial and the view event happen only when the SDK reports the show and a
		// path is set.
		if(instance.isShow && instance.path != string.Empty){
			Balance.AddCoinInterstitial();
			MyAnalytics.ViewShowAds("Interstitial", instance.path);
		}
		return instance.isShow;
	}

	public void onInterstitialLoaded(bool IsLoad){
		MyDebug.Log ("Interstitial loaded");
	}

	public void onInterstitialFailedToLoad(){
	}

	public void onInterstitialShown(){
        GamePause();
        instance.isShow = true;
		SetPath(string.Empty);
		MyDebug.Log ("Interstitial opened");
	}

	public void onInterstitialClicked(){
		MyDebug.Log ("Interstitial clicked");
	}

	public void onInterstitialClosed(){
        GameResume();
        MyDebug.Log ("Interstitial closed");
	}

	public static bool statusRewardedVideo(){
		return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
	}

	private static string _place = string.Empty;

	/// <summary>
	/// _place is stored on every call, even when nothing is shown, and RewardedVideoFinished reads
	/// it later.
	/// </summary>
	public static bool showRewardedVideo(string path = "", string place = ""){
		_place = place;
		if (!instance.isInit) {
			instance.isShow = true;
			return instance.isShow;
		}
		if (!statusRewardedVideo())return false;
		if (path != string.Empty)SetPath(path);
		// isShow is set to true whatever the show call returns, and GamePause checks this flag.
		instance.isShow = true;
		Appodeal.show (Appodeal.REWARDED_VIDEO, instance.path);
		if(instance.isShow && instance.path != string.Empty){
			MyAnalytics.ViewShowAds("Rewarded Video", instance.path);
		}
		return instance.isShow;
	}

	public void onRewardedVideoLoaded(){
		MyDebug.Log ("Rewarded Video loaded");
	}

	public void onRewardedVideoFailedToLoad(){
		MyDebug.Log ("Rewarded Video failed");
	}

	public void onRewardedVideoShown(){
        GamePause();
        MyDebug.Log ("Rewarded Video opened");
	}

	public void onRewardedVideoClosed(bool IsClosed){
		// The game resumes here only when the argument is false; RewardedVideoFinished resumes the
		// game on its own path.
		if (!IsClosed) GameResume();
		MyDebug.Log ("CLOSE REWARD");
	}

	public void onRewardedVideoFinished(int amount, string name){
		// Reward handling is queued through DoOnMainThread rather than run inside this callback.
		DoOnMainThread.AddAction(() => {
			RewardedVideoFinished();
		});
	}

	void RewardedVideoFinished(){
		// A finished rewarded video also restarts the reward interstitial timer, pushing the next
		// one back by timeRewardInterstitional minutes.
		instance.isTimeToShowRewardInterstitional = false;

		if (instance.timerRewarInterstitional != null)
			instance.timerRewarInterstitional.Dispose();

		instance.timerRewarInterstitional = Observable.Timer(System.TimeSpan.FromMinutes(instance.timeRewardInterstitional), Scheduler.MainThreadIgnoreTimeScale)
			.Subscribe(x =>
			{
				instance.isTimeToShowRewardInterstitional = true;
			});

        GameResume();
        // The path is read and cleared first; an empty path ends here with no reward and no
        // analytics event.
        string _path = instance.path;
		instance.path = string.Empty;

		if (_path == string.Empty)
			return;

        if (_path.CompareTo("Add_HP") == 0)
        {
            SlidersController.Instance.RewardVideoAddHp();
        }
        else if (_path.CompareTo("Add_Food") == 0)
        {
            SlidersController.Instance.RewardVideoAddFood();
        }
        else if (_path.CompareTo("Add_Dino_HP") == 0) 
        {
            SlidersController.Instance.RewardVideoAddDinoHp();
        }
        else if (_path == "Parachute")
        {
            // Parachute, like the place handlers below, pauses the game again right after the
            // resume above.
            RewardedVideoChecker.Instance.VideoHasShown();
            GamePause();
        }
        else if (_path == "Resurrect")
        {
        }
        else if (_place != string.Empty)
        {
            GamePause();
            switch (_place)
            {
                case "shop":
                    SceneOption.instance.panelShop.OnAdsShow();
                    break;
                case "offer":
                    OfferChecker.Instance.OnAdsShow(OfferChecker.Instance.SelectedOffer.Value);
                    break;
                default:
                    break;
            }
        }

		MyAnalytics.RewardShowAds(_path);
	}

	public static void OnApplicationFocus(bool focusStatus){
	}

	public static void TrackInAppPurchase(Currency currency, int amount)
	{
		Appodeal.trackInAppPurchase(amount, currency.ToString());
    }

    public static void GamePause()
    {
        // When isShow is false the game is left running.
        if (!instance.isShow)
            return;

        MApplication.pause = true;
        MApplication.fullMenu = true; 
        MyMusic.pauseAll();
    }

    public static void GameResume()
    {
        MApplication.pause = false;
        MApplication.fullMenu = false;
        MyMusic.resumeAll(); 
    }
}
