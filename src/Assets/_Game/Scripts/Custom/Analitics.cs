/*
 * Static analytics helpers. StartSession enables Firebase and then sets up AppsFlyer. The
 * game-specific methods turn each event into category, action and label strings and pass them to
 * LogEvent, which writes a debug line and sends the same dictionary to both AppMetrica and
 * Firebase. The AppsFlyer methods are a separate path that LogEvent does not call. The first-play
 * methods read and clear flags on MyGameManager, so each event is sent at most once while its flag
 * stays false.
 */
using System.Collections.Generic;
using Purchasing;
using UnityEngine.Purchasing;

public class Analytics
{
    public static void StartSession()
    {
        FirebaseAnalytics.Init();
        FirebaseAnalytics.SetEnabled(true);

        // AppsFlyer is set up after Firebase, in the same call, so one StartSession call sets up
        // all three services used here.
        InitAppsFlayer();
    }

    public static void EndSession()
    {
    }

    /// <summary> 
    /// Запуск игры 
    /// </summary>
    public static void LaunchApp()
    {
        Balance.noAdsTestAB = false;
    }

    /// <summary> 
    /// Начало 1 игры 
    /// </summary>
    public static void FirstLaunchBegin()
    {
        // Clearing the flag before logging means repeated calls send nothing until other code sets
        // the flag back to true.
        if (!MyGameManager.firstLaunchBegin) return;
        MyGameManager.firstLaunchBegin = false;

        LogEvent("Retention", "First_play", "Begin");
    }

    /// <summary> 
    /// Конец 1 игры 
    /// </summary>
    public static void FirstLaunchComplete()
    {
        if (!MyGameManager.firstLaunchComplete) return;
        MyGameManager.firstLaunchComplete = false;

        LogEvent("Retention", "First_play", "Complete");
    }

    /// <summary>
    /// Пропуск обучения
    /// Выполняется 1 раз за игру
    /// </summary>
    public static void TutorialSkip()
    {
        LogEvent("Tutorial", "SKIP", "SKIP");
    }

    /// <summary> 
    /// Старт обучения
    /// Выполняется по этапно
    /// Для анализа проходимости обучения и найти этап обучения в котором игроку что то непонятно
    /// </summary>
    public static void StartTutorialStep(int step)
    {
        LogEvent("Tutorial", "Step_" + step, "Start");
    }

    public static void RateUs(int star)
    {
        // Example: star 4 sends category "Rate Us" with action "Star 4" and label "4".
        LogEvent("Rate Us", "Star " + star, star.ToString());
    }

    public static void SetDifficult(Difficult diff)
    {
        LogEvent("Game", "Difficult", diff.ToString());
    }

    public static void ResourceEvent(ShopTemplate template, string place)
    {
        // A null template logs nothing, so callers may pass a template that failed to resolve.
        if (template == null) return;
        Purchase("From Gold", place, template.GetNameNotLocalization());
    }

    public static void BuyInapp(string name)
    {
        Purchase("Inapp", name);
    }

    public static void BuyOffer(string name)
    {
        Purchase("Offer", name);
    }

    /// <summary>
    /// The two-argument form reports under "Purchases", with eventCategory as the action and
    /// receipt as the label.
    /// </summary>
    public static void Purchase(string eventCategory, string receipt)
    {
        LogEvent("Purchases", eventCategory, receipt);
    }

    /// <summary>
    /// The three-argument form uses the four-part LogEvent, so the label and action are nested
    /// under eventCategory.
    /// </summary>
    public static void Purchase(string eventCategory, string eventAction, string eventLabel)
    {
        LogEvent("Purchases", eventCategory, eventAction, eventLabel);
    }

    public static void QuestStart(string questName)
    {
        LogEvent("Quest", "Start", questName);
    }

    public static void QuestComplete(string questName)
    {
        LogEvent("Quest", "Complete", questName);
    }

    public static void PurchaseError(string eventCategory, string receipt)
    {
        LogEvent("Purchase Error", eventCategory, receipt);
    }

    public static void ShowAds(string eventCategory, string eventLabel)
    {
        LogEvent("ADS", eventCategory, eventLabel);
    }

    public static void OfferStatistic(string eventCategory, string eventLabel)
    {
        LogEvent("Offer", eventCategory, eventLabel);
    }

    public static void SpinRoulette(Currency currency, int count)
    {
        // Any currency other than GOLD is labelled "Crystal".
        var label = currency == Currency.GOLD ? "Gold" : "Crystal";
        var sublabel = count + " times";
        // Example: GOLD with count 3 sends "Roulette" with {"Gold": {"Spin": "3 times"}}.
        LogEvent("Roulette", label, "Spin", sublabel);
    }

    public static void RouletteAwards(Currency currency, RouletteAwards crash)
    {
        var label = currency == Currency.GOLD ? "Gold" : "Crystal";
        // Each dropped item and each money entry is sent as its own event, so if both lists are
        // empty nothing is sent.
        foreach (var item in crash.items)
            LogEvent("Roulette Drop", label, item.name, item.amount.ToString());
        foreach (var item in crash.moneys)
            LogEvent("Roulette Drop", label, item.currency.ToString(), item.amount.ToString());
    }

    public static void DinoTame(string name)
    {
        LogEvent("Dinosaurs", "Tame", name);
    }

    public static void DinoResurrect(string name)
    {
        LogEvent("Dinosaurs", "Resurrect", name);
    }

    public static void DinoColor(string name, NPCColorEnum color)
    {
        LogEvent("Dinosaurs", "Color", name, color.ToString());
    }

    public static void PushOpen(string name)
    {
        LogEvent("Push", "Open", name);
    }


    /// <summary>
    /// Builds a one-entry dictionary mapping action to label. Example: ("Quest", "Start", "Apple")
    /// sends event "Quest" with {"Start": "Apple"} to both services.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel)
    {
        MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel);
        var events = new Dictionary<string, object>();
        events.Add(eventAction, eventLabel);
        AppMetrica.Instance.ReportEvent(eventCategory, events);
        FirebaseAnalytics.LogEvent(eventCategory, events);
    }

    /// <summary>
    /// Nests the data as {action: {label: subLabel}}, keeping the parts grouped under one event
    /// name for both services.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel)
    {
        MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel);
        var eventsList = new Dictionary<string, object>();
        eventsList.Add(eventLabel, eventSubLabel);
        var events = new Dictionary<string, object>();
        events.Add(eventAction, eventsList);
        AppMetrica.Instance.ReportEvent(eventCategory, events);
        FirebaseAnalytics.LogEvent(eventCategory, events);
    }

    public static void TestEvent()
    {
        LogEvent("TEST", "TEST", "TEST");
    }

    private static void InitAppsFlayer()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        // The app ID is taken from BuildSettings.bundle, so it follows the build's bundle setting.
        AppsFlyer.setAppID(BuildSettings.bundle);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        // trackAppLaunch comes after init, so the launch is reported once the SDK has its key and
        // app ID.
        AppsFlyer.trackAppLaunch();
    }

    /// <summary>
    /// Sends the data twice: as a rich event with "Action" and "Label" keys, and as a plain event
    /// whose value is "action_label".
    /// </summary>
    public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel)
    {
        var dic = new Dictionary<string, string>();
        dic.Add("Action", eventAction);
        dic.Add("Label", eventLabel);
        AppsFlyer.trackRichEvent(eventCategory, dic);
        AppsFlyer.trackEvent(eventCategory, eventAction + "_" + eventLabel);
    }

    public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel,
        string eventSubLabel)
    {
        var dic = new Dictionary<string, string>();
        dic.Add("Action", eventAction);
        dic.Add("Label", eventLabel);
        dic.Add("SubLabel", eventSubLabel);
        AppsFlyer.trackRichEvent(eventCategory, dic);
        // The plain event joins the parts with underscores, e.g. "Spin_Gold_3 times".
        AppsFlyer.trackEvent(eventCategory, eventAction + "_" + eventLabel + "_" + eventSubLabel);
    }

    public static void AppsFlyerLogPurchases(ProductMetadata product, string content_type, string content_id)
    {
        var dic = new Dictionary<string, string>();
        // The invariant culture keeps the decimal separator a dot whatever the device locale is.
        var revenue = product.localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture);
        dic.Add("af_revenue", revenue);
        dic.Add("af_content_type", content_type);
        dic.Add("af_content_id", content_id);
        dic.Add("af_currency", product.isoCurrencyCode);
        AppsFlyer.trackRichEvent("Purchase", dic);
    }
}
