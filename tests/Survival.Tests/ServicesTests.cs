/*
 * Drives the game through its outside services and checks what each one records: scheduled
 * notifications, network time, the cross-promo banner, interstitial and rewarded ads, analytics
 * events from the tutorial and from purchases, and the rate-us panel. Most tests start with Boot
 * or NewGame from GameTest, act through Tap and Run, and then read the lists the services expose
 * (Scheduled, Events, Shows, Clicks), the Screen text, or what the game printed, which Console
 * captures. Tests that change a shared static setting, such as the banner folder or the current
 * culture, put the old value back in a finally block so later tests see it unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using PelteTra.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UTNotifications;
using Xunit;

// Ads, analytics, the cross-promo banner, network time and notifications, over their stand-ins.
public class ServicesTests : GameTest
{
    [Fact]
    public void NotificationsAreScheduledOnStart()
    {
        Boot();
        // Sorting by id makes the checks independent of the order the game scheduled them in. Four
        // notifications are expected, and the last has a longer repeat interval than the other
        // three.
        var scheduled = Manager.Instance.Scheduled.OrderBy(n => n.id).ToList();
        Assert.Equal(new[] { 0, 1, 2, 3 }, scheduled.Select(n => n.id));
        Assert.Equal(new[] { 86400, 86400, 86400, 691200 }, scheduled.Select(n => n.intervalSeconds));
        // Each notification's first trigger must fall between one second away and one full
        // interval away.
        Assert.All(scheduled, n => Assert.InRange(n.triggerInSeconds, 1, n.intervalSeconds));
    }

    [Fact]
    public void NetworkTimeComesFromTheLocalServerElseTheFallback()
    {
        // The using block disposes the local clock before the Restart, so the second boot has no
        // server and must fall back. During the first boot, the network time may be up to 60
        // seconds after the clock's Now.
        using (var clock = new LocalNtp())
        {
            Boot();
            Assert.True(MyNetworkTime.Instance.isNetworkTime);
            Assert.InRange((MyNetworkTime.Instance.GetTimeUTC() - clock.Now).TotalSeconds, 0, 60);
        }

        Restart();
        Boot();
        Assert.False(MyNetworkTime.Instance.isNetworkTime);
        // With no server, GetTimeUTC returns exactly the NISTDate.UTC_TIME value, so an equality
        // check is enough.
        Assert.Equal(NISTDate.UTC_TIME, MyNetworkTime.Instance.GetTimeUTC());
    }

    [Fact]
    public void TheCrossPromoBannerLoadsIsCachedShowsIsClickedAndIsClosed()
    {
        // A 4×2 PNG is written into a banners folder and the settings are pointed at it.
        // BannerFolder is set through the type, so the finally block restores it for the other
        // tests.
        string folder = Path.Combine(DataPath, "banners");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "com.norsavio.dinos.png"), new Texture2D(4, 2).EncodeToPNG());
        string before = QuariToSettings.BannerFolder;
        QuariToSettings.BannerFolder = folder;
        try
        {
            Boot();
            Tap("QuariToExample.LoadAndShowAds");
            Run(0.2f);
            // The banner is cached under a .jpg name even though the source is a .png, and it is
            // listed in cachedBanners.xml. A timeScale of 0 shows that the game stands still while
            // the banner is up.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "QuariTo/banners/com.norsavio.dinos.jpg")));
            Assert.Contains("com.norsavio.dinos", File.ReadAllText(Path.Combine(Application.persistentDataPath, "QuariTo/data/cachedBanners.xml")));
            Assert.Contains("QuariTo/QuariToCanvas/Banner: Image", Screen());
            Assert.Equal(0f, Time.timeScale);

            // Clicking is captured because the store link appears only as an OpenURL line in the
            // console. One show, numbered #1, and one click are recorded, and after the click the
            // canvas is gone and time runs again.
            string opened = Console(() =>
            {
                Tap("QuariToCanvasBanner.Click");
                Run(0.2f);
            });
            Assert.Equal(new[] { "com.norsavio.dinos#1" }, QuariToServer.Shows);
            Assert.Single(QuariToServer.Clicks);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.norsavio.dinos", opened);
            Assert.DoesNotContain("QuariToCanvas", Screen());
            Assert.Equal(1f, Time.timeScale);

            // A second show closed with Close must also remove the canvas and set timeScale back
            // to 1.
            Tap("QuariToExample.LoadAndShowAds");
            Run(0.2f);
            Tap("QuariToCanvasBanner.Close");
            Run(0.2f);
            Assert.DoesNotContain("QuariToCanvas", Screen());
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            QuariToSettings.BannerFolder = before;
        }
    }

    [Fact]
    public void AnInterstitialPausesAndResumesTheGame()
    {
        Boot();
        // Boot alone must bring an interstitial within 60 seconds of game time, with
        // MApplication.pause as the sign. The music it paused must be silent while the ad shows
        // and playing again within a second after.
        Assert.True(EngineLoop.RunUntil(() => MApplication.pause, 60f), "no interstitial was shown");
        MyMusic[] paused = MyMusic.musicsResume.ToArray();
        Assert.NotEmpty(paused);
        Assert.All(paused, m => Assert.False(m.audio.isPlaying));
        Assert.Contains("ADS_VIEWED type=No Ads Offer", DevToDev.Analytics.Events);

        Assert.True(EngineLoop.RunUntil(() => !MApplication.pause, 1f), "the game was not resumed");
        Assert.All(paused, m => Assert.True(m.audio.isPlaying));
    }

    [Fact]
    public void ARewardedVideoRestoresTheHP()
    {
        NewGame(false);
        Tap("TutorialController.SkipTutorial");
        // After this -60 HP change, the add-HP video must bring HP back up to exactly MAX_HP.
        MyPlayer.instance.AddHP("Enemy_Raptor", -60f);
        Tap("SlidersController.AddHPButton");
        Tap("SlidersController.BtnAddStatYes");
        Run(0.5f);

        Assert.Equal(Stat(StatEnum.MAX_HP), Stat(StatEnum.HP));
        Assert.Contains("ADS_REWARDED type=Add_HP", DevToDev.Analytics.Events);
    }

    [Fact]
    public void AVideoThatIsNotLoadedShowsThePopupAndGivesNothing()
    {
        NewGame(false);
        Tap("TutorialController.SkipTutorial");
        Appodeal.SetNoFill(Appodeal.REWARDED_VIDEO, true);
        MyPlayer.instance.AddHP("Enemy_Raptor", -60f);
        Tap("SlidersController.AddHPButton");
        Tap("SlidersController.BtnAddStatYes");
        Run(0.5f);

        Assert.True(SceneOther.instance.panelRewardNotLoad.gameObject.activeSelf);
        // HP stays at 40, the value left after the -60, and no ADS_ event is logged, so a video
        // that never loads gives nothing.
        Assert.Equal(40f, Stat(StatEnum.HP));
        Assert.DoesNotContain(DevToDev.Analytics.Events, e => e.StartsWith("ADS_"));
    }

    [Fact]
    public void AnalyticsRecordATutorialStepAndAPurchase()
    {
        NewGame(false);
        // A new game's first session and first tutorial step are reported to both DevToDev and
        // AppMetrica. CompletePurchaseForTests returns true once gold_pack_1 has gone through.
        Assert.Contains("LAUNCH_SESSION_START session=0", DevToDev.Analytics.Events);
        Assert.Contains("tutorial step=1", DevToDev.Analytics.Events);
        Assert.Contains("Tutorial {\"V1\":\"Step_1\"}", AppMetrica.Events);

        Assert.True(UnityPurchasing.CompletePurchaseForTests("gold_pack_1"));
        Assert.Contains("BANK_PACK_BUY id=gold_pack_1", DevToDev.Analytics.Events);
        Assert.Contains(DevToDev.Analytics.Events, e => e.StartsWith("payment id=test-1 ") && e.Contains("name=gold_pack_1"));
        Assert.Contains("Shop and bank {\"Bank\":{\"Buy\":\"gold_pack_1\"}}", AppMetrica.Events);
    }

    // The revenue of a purchase goes to AppsFlyer as it is, with a point, where the locale writes a comma.
    [Fact]
    public void APurchasesRevenueIsSentWithAPointInAnyLocale()
    {
        // The decimal separator of a clone of the invariant culture is made a comma and set as the
        // current culture. A culture-dependent format of 1234567.89m would then give "1234567,89",
        // so the assertion that "1234567.89" appears shows the revenue is written without regard
        // to the culture.
        CultureInfo before = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Analytics.AppsFlyerLogPurchases(new ProductMetadata { localizedPrice = 1234567.89m, isoCurrencyCode = "RUB" }, "bank", "gold_pack_1");
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
        Assert.Contains(AppsFlyer.Events, e => e.StartsWith("Purchase af_revenue=1234567.89 "));
    }

    [Fact]
    public void RatingTheGameOpensTheReviewOnceAndIsNotAskedAgain()
    {
        NewGame(false);
        // the tutorial's dodo, tamed, and the first ride in its saddle
        foreach (string control in new[] { "PanelInteraction.OnGiftClick", "RewardPanel.ClaimReward", "PanelInteraction.OpenInventory", "PanelOption.ChangeToggle 2", "PanelPetTame.TameClick", "PanelOption.Hide" })
        {
            // Each entry is split on spaces: the first word names the control and the rest are its
            // arguments. For example, "PanelOption.ChangeToggle 2" becomes
            // Tap("PanelOption.ChangeToggle", "2").
            string[] words = control.Split(' ');
            Tap(words[0], words.Skip(1).ToArray());
            Run(0.5f);
        }
        Run(2f);
        Tap("PanelInteractionTame.BtnSaddleClick");
        // The first saddle after taming opens the rate-us panel.
        Assert.True(SceneOther.instance.panelRateUs.gameObject.activeSelf);

        string opened = Console(() =>
        {
            Tap("PanelRateUs.StarButtonClick", "4");
            Tap("PanelRateUs.RateButtonClick");
            Run(0.1f);
        });
        // After 4 stars and Rate, rateUs reads 5, and the market link is opened on exactly one
        // line.
        Assert.Equal(5, MyGameManager.rateUs);
        Assert.Single(opened.Split('\n'), l => l.StartsWith("OpenURL: market://details?id=com.norsavio.survival"));
        Assert.DoesNotContain("PanelRateUs", Screen());

        // Unsaddling and saddling again must not bring the panel back once the game has been
        // rated.
        Tap("PanelInteractionTame.BtnUnSaddleClick");
        Tap("PanelInteractionTame.BtnSaddleClick");
        Assert.DoesNotContain("PanelRateUs", Screen());
    }

    // What the game printed (Debug.Log, Application.OpenURL) while the action ran.
    private static string Console(Action action)
    {
        // System.Console.Out is swapped for a StringWriter while the action runs. The finally
        // block restores the old writer even if the action throws, so later output is not lost.
        // What was printed is returned as one string.
        TextWriter before = System.Console.Out;
        var printed = new StringWriter();
        System.Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(before);
        }
        return printed.ToString();
    }
}
