/*
 * Static access to the player's balance held in ParseObjects.instance.CurrentBalance. Every setter
 * writes the value and then calls Save, which assigns the balance back and raises
 * EventUpdateBalance. Each change, including each Add, therefore saves and notifies. Only GOLD,
 * SAPPHIRE and ANCILLARY have stored amounts: Get returns 0 for the rest and Add ignores them.
 */
using System;
using Survival.Save;

// Баланс игрока: валюты и покупки без рекламы, хранятся в data/balance
public static class Balance
{
    // монеты за просмотр межстраничной рекламы
    private const int COIN_INTERSTITIAL = 1;

    // группа A/B-теста без рекламы
    public static bool noAdsTestAB;

    /// <summary>
    /// Read on every access, so a replaced balance object is picked up at once.
    /// </summary>
    private static BalanceDataCollection Data
    {
        get { return ParseObjects.instance.CurrentBalance; }
    }

    public static float golds
    {
        get { return Data.Golds; }
        set { Data.Golds = value; Save(); }
    }

    public static float crystalEgg
    {
        get { return Data.CrystalEggs; }
        set { Data.CrystalEggs = value; Save(); }
    }

    public static float ancillary
    {
        get { return Data.Ancillary; }
        set { Data.Ancillary = value; Save(); }
    }

    public static bool noAds
    {
        get { return Data.NoAds; }
        set { Data.NoAds = value; Save(); }
    }

    public static bool eggMap
    {
        get { return Data.EggMap; }
        set { Data.EggMap = value; Save(); }
    }

    public static bool showAds
    {
        // Ads are shown only when neither the purchase nor the test group turns them off.
        get { return !noAds && !noAdsTestAB; }
    }

    public static float Get(Currency currency)
    {
        switch (currency)
        {
            case Currency.GOLD:
                return golds;
            case Currency.SAPPHIRE:
                return crystalEgg;
            case Currency.ANCILLARY:
                return ancillary;
            // ADS, REAL and any other value have no stored amount.
            default:
                return 0;
        }
    }

    public static void Add(Currency currency, int amount)
    {
        switch (currency)
        {
            case Currency.GOLD:
                // Goes through the property, so each Add saves and raises one event.
                golds += amount;
                break;
            case Currency.SAPPHIRE:
                crystalEgg += amount;
                break;
            case Currency.ANCILLARY:
                ancillary += amount;
                break;
        }
    }

    // валюта другого перечисления (по имени значения)
    public static void Add(Enum currency, int amount)
    {
        Currency value;
        // Matches by value name: a value named GOLD in another enum adds gold; names Currency
        // lacks are ignored.
        if (Enum.TryParse(currency.ToString(), out value))
        {
            Add(value, amount);
        }
    }

    public static void Add(ShopTemplateActionsMoney[] moneys)
    {
        // A null array adds nothing.
        if (moneys == null)
        {
            return;
        }
        foreach (ShopTemplateActionsMoney money in moneys)
        {
            Add(money.currency, money.amount);
        }
    }

    public static void AddCoinInterstitial()
    {
        Add(Currency.GOLD, COIN_INTERSTITIAL);
    }

    public static string GetNameLocalization(Currency currency)
    {
        // For GOLD the key is "#GameIconGOLDInfo".
        return Localization.GetText("#GameIcon" + currency + "Info");
    }

    public static string GetDescriptionLocalization(Currency currency)
    {
        return Localization.GetText("#GameIcon" + currency + "Info2");
    }

    private static void Save()
    {
        // Assigning the same object back runs CurrentBalance's setter on every change before
        // listeners are told.
        ParseObjects.instance.CurrentBalance = Data;
        Events.instance.Raise(new EventUpdateBalance());
    }
}
