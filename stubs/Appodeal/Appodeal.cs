// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api/Common). No ad network is reached: after
// initialize the asked ad types are "loaded" on the next frame; show plays a loaded ad by calling the
// listener's shown/finished/closed callbacks one a frame through the frame loop, then loads the next one.
// Tests may make a type find no ad (SetNoFill): it then fails to load and isLoaded answers false.
using System;
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClicked();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoFinished(int amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedListener;
        private static int initialized, loaded, noFill;
        private static readonly Queue<Action> pending = new Queue<Action>();
        public static readonly List<string> DisabledNetworks = new List<string>();

        static Appodeal()
        {
            EngineLoop.Updated += () => { if (pending.Count > 0) pending.Dequeue()(); };
            EngineLoop.Resetting += () =>
            {
                interstitialListener = null;
                rewardedListener = null;
                initialized = loaded = noFill = 0;
                pending.Clear();
                DisabledNetworks.Clear();
            };
        }

        // For tests: the ad types in adTypes find no ad (true) or find one again (false).
        public static void SetNoFill(int adTypes, bool value)
        {
            noFill = value ? noFill | adTypes : noFill & ~adTypes;
            if (value) loaded &= ~adTypes;
            else Load(adTypes & initialized & ~loaded);
        }

        public static void setTesting(bool test)
        {
            // Only logs here; Appodeal's SDK switches to test ads.
            Debug.Log("Appodeal: testing " + test);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
        }

        public static void disableNetwork(string network)
        {
            // Only records the name for tests to read; Appodeal's SDK stops using that network.
            DisabledNetworks.Add(network);
        }

        public static void initialize(string appKey, int adTypes)
        {
            // The app key is only logged here; Appodeal's SDK uses it to register the app.
            Debug.Log("Appodeal: initialize " + appKey);
            initialized |= adTypes;
            Load(adTypes & ~loaded);
        }

        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) == adTypes && adTypes != 0;
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        public static bool show(int adTypes, string placement)
        {
            if (!isLoaded(adTypes)) return false;
            loaded &= ~adTypes;
            Debug.Log("Appodeal: show " + adTypes + " " + placement);
            if (adTypes == INTERSTITIAL && interstitialListener != null)
            {
                pending.Enqueue(() => interstitialListener.onInterstitialShown());
                pending.Enqueue(() => interstitialListener.onInterstitialClosed());
            }
            else if (adTypes == REWARDED_VIDEO && rewardedListener != null)
            {
                pending.Enqueue(() => rewardedListener.onRewardedVideoShown());
                pending.Enqueue(() => rewardedListener.onRewardedVideoFinished(1, placement));
                pending.Enqueue(() => rewardedListener.onRewardedVideoClosed(true));
            }
            Load(adTypes);
            return true;
        }

        public static void trackInAppPurchase(double amount, string currency)
        {
            // Only logs here; Appodeal's SDK reports the purchase to its service.
            Debug.Log("Appodeal: in-app purchase " + amount + " " + currency);
        }

        private static void Load(int adTypes)
        {
            foreach (int type in new[] { INTERSTITIAL, REWARDED_VIDEO })
            {
                if ((adTypes & type) == 0) continue;
                pending.Enqueue(() =>
                {
                    bool fill = (noFill & type) == 0;
                    if (fill) loaded |= type;
                    if (type == INTERSTITIAL && interstitialListener != null)
                    {
                        if (fill) interstitialListener.onInterstitialLoaded(false);
                        else interstitialListener.onInterstitialFailedToLoad();
                    }
                    if (type == REWARDED_VIDEO && rewardedListener != null)
                    {
                        if (fill) rewardedListener.onRewardedVideoLoaded();
                        else rewardedListener.onRewardedVideoFailedToLoad();
                    }
                });
            }
        }
    }
}
