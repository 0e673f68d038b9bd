/*
 * Drives the offer system as a player would, through the shop's Offers tab and OfferChecker's
 * singleton. Most tests open the tab with OpenOffers, select an offer by name and tap Buy or
 * Claim, then read the balances, the presented, bought and looked lists and the screen dump. Tests
 * that need time to pass move Clock.Now forward and call QuitAndContinue before reading again. The
 * rest call OfferChecker's checks directly with a chosen date, reward collection or random seed.
 */
using System.Linq;
using Survival.Interface.Game.Offer;
using UnityEngine;
using Xunit;

public class OfferTests : ShopGameTest
{
    /// <summary>
    /// This is read anew on each access, so code after a QuitAndContinue sees whatever
    /// OfferChecker.Instance holds at that moment.
    /// </summary>
    private static OfferChecker Offers
    {
        get { return OfferChecker.Instance; }
    }

    private static string Selected
    {
        get { return Offers.SelectedOffer.Value.Name; }
    }

    /// <summary>
    /// Returns false when no presented offer has that name, and also when the list is empty.
    /// </summary>
    private static bool Presented(string offer)
    {
        return Offers.PresentedOffers.Any(o => o.Name == offer);
    }

    /// <summary>
    /// The tab is picked by the enum's int value. A null name keeps the panel's own selection,
    /// which the paging test reads as starter_pack.
    /// </summary>
    private void OpenOffers(string select = null)
    {
        Tap("PanelSliderMenu.OpenShop");
        Run(0.5f);
        Tap("PanelOption.ChangeToggle", ((int)OptionTabs.Offers).ToString());
        Run(2f);
        if (select == null) return;
        Tap("PanelOfferBuy.UpdateSelectedOffer", select);
        Run(0.5f);
    }

    [Fact]
    public void ATimedOfferAppearsWhenItsTimeComesAndGoesWhenItEnds()
    {
        NewGame(false);
        // weekend_pack is absent at the start and shown 3 minutes later. It is gone again 14
        // minutes after the start, when it must sit among the expired offers, so its window opens
        // by minute 3 and closes before minute 14.
        Assert.False(Presented("weekend_pack"));

        Clock.Now = Clock.Now.AddMinutes(3);
        QuitAndContinue();
        Assert.True(Presented("weekend_pack"));

        Clock.Now = Clock.Now.AddMinutes(11);
        QuitAndContinue();
        Assert.False(Presented("weekend_pack"));
        Assert.Contains(Offers.ExpiredOffers, o => o.Name == "weekend_pack");
    }

    [Fact]
    public void TheOfferScreenOpensAndPagesThroughTheOffers()
    {
        NewGame(false);
        OpenOffers();
        Assert.Equal("starter_pack", Selected);
        Assert.Contains("Variant_0/TextOffer: Text \"Offer_Starter\"", Screen());
        Assert.Equal(Offers.PresentedOffers.Count, Offers.OfferPanel.OffersScroll.OfferBoxesList.Count);

        Tap("PanelOfferBuy.BtnNextClick");
        Run(0.5f);
        Assert.Equal("noads", Selected);
        Assert.Contains("Variant_7/TextOffer: Text \"Offer_NoAds\"", Screen());

        Tap("PanelOfferBuy.BtnPrevClick");
        Run(0.5f);
        Assert.Equal("starter_pack", Selected);
    }

    [Fact]
    public void AnOfferBoughtForGoldGivesItsRewardsAndAOneTimeOfferDoesNotComeBack()
    {
        NewGame(false);
        Balance.golds = 150;
        // The axe count is taken beforehand, so any axe already held does not affect the check.
        int axes = MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe");
        OpenOffers("starter_pack");

        Tap("PanelOfferBuy.BtnBuy");
        Run(3f);
        // 150 − 100 = 50, so starter_pack costs 100 gold here, and the price is taken before the
        // reward is claimed.
        Assert.Equal(50f, Balance.golds);
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(axes + 1, MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe"));
        Assert.Equal(5f, Balance.crystalEgg);
        Run(1.5f);
        Assert.False(Presented("starter_pack"));
        Assert.NotEqual("starter_pack", Selected);
    }

    // An auto offer comes within its own dates only, also once the offers' delay after the first start has passed.
    [Fact]
    public void AnAutoOfferOutsideItsDatesDoesNotCome()
    {
        NewGame(false);
        AutoOffer offer = Offers.CachedAutoOfferLists[0].IndividualAutoOffers.First(o => !Offers.ActiveAutoOffers.Any(a => a.Name == o.Name));
        System.DateTime later = Offers.FirstTimeLaunch.AddMinutes(5);
        Assert.True(Offers.AutoOfferConditionsCheck(offer, later));
        // Only the end date changes between the two checks; it is moved to a day before the date
        // asked about. The false answer therefore comes from the dates alone.
        offer.TimeParams.EndTime = later.AddDays(-1);
        Assert.False(Offers.AutoOfferConditionsCheck(offer, later));
    }

    // The offer chained to a bought one gets its time drawn once, however long the game has run before.
    [Fact]
    public void APurchaseDrawsTheTimeOfItsChainedOfferOnce()
    {
        NewGame(false);
        Run(5f);
        TimedOffer chained = Offers.CachedTimedOffers.First(o => o.Name == "weekend_pack");
        chained.ChainParams = new OfferChainParams { ChainName = "starter_pack", TimeMin = 60, TimeMax = 120 };
        // After seeding with 1, this draws one Range(60, 120) to stand for the chained offer's
        // time and keeps the value that comes next. After reseeding, the purchase must use up
        // exactly one draw for Random.value to match. With no draw, or with more than one, the
        // stream would be at a different point.
        Random.InitState(1);
        Random.Range(60f, 120f);
        float next = Random.value;
        Random.InitState(1);
        Offers.CheckBuyOffer(Offers.GetOffer("starter_pack"));
        Assert.Equal(next, Random.value);
    }

    // Simple rewards with money only: that money is given.
    [Fact]
    public void AnOffersSimpleRewardsOfMoneyOnlyAreGiven()
    {
        NewGame(false);
        // The selected offer's simple rewards are replaced with 70 gold only. The goods split must
        // then give no items and a single money entry of 70.
        Offers.SelectedOffer.Value.SimpleRewards = new RewardCollection { Money = new[] { new ShopTemplateActionsMoney("gold", Currency.GOLD, 70) } };
        Offers.GetGoodsCollections(Offers.SelectedOffer.Value, out var items, out var moneys, out var pets);
        Assert.Empty(items);
        Assert.Equal(70, moneys.Single().amount);
    }

    [Fact]
    public void WatchingAVideoForAnOfferGivesItsReward()
    {
        NewGame(false);
        OpenOffers("video_gold");
        Assert.Equal("video_gold", Selected);

        Tap("PanelOfferBuy.BtnBuy");
        Run(2f);
        Assert.Contains("OfferRewardBox_0/GoodAmount: Text \"x100\"", Screen());
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(100f, Balance.golds);
        Assert.Equal(2, Offers.GetOffer("video_gold").AdsProperty.CurrentCount);
    }

    [Fact]
    public void ACardGivesItsIntervalOncePerDay()
    {
        NewGame(false);
        // Crystal eggs go from 50 to 0 and gold to 100 on purchase, so the card costs 50 eggs.
        // Each claim adds 50 gold: 100 → 150, then 200 the next day.
        Balance.crystalEgg = 50;
        OpenOffers("gold_card");
        Assert.Contains("OfferCardBox_0", Screen());
        Assert.DoesNotContain("OfferCardBox_1", Screen());
        Tap("PanelOfferBuy.BtnBuy");
        Run(3f);
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(0f, Balance.crystalEgg);
        Assert.Equal(100f, Balance.golds);

        Tap("PanelOfferBuy.BtnClaimCard");
        Run(3f);
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(150f, Balance.golds);
        // The button reads Locked right after a claim and Claim again a day and one minute later.
        Assert.Equal(ClaimButtonState.Locked, Offers.ClaimButtonStateCheck());

        Clock.Now = Clock.Now.AddDays(1).AddMinutes(1);
        QuitAndContinue();
        OpenOffers("gold_card");
        Assert.Equal(ClaimButtonState.Claim, Offers.ClaimButtonStateCheck());
        Tap("PanelOfferBuy.BtnClaimCard");
        Run(3f);
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(200f, Balance.golds);
    }

    [Fact]
    public void TheNoAdsOfferOpensFromItsNag()
    {
        NewGame(false);
        var nag = Object.FindObjectOfType<NoAdsOffer>();
        // The nag panel appears by itself within 20 seconds of a new game. Its button then opens
        // the offers with noads selected.
        Assert.True(EngineLoop.RunUntil(() => nag.panel.activeSelf, 20f));

        Tap("NoAdsOffer.BtnNoAdsClick");
        Run(2f);
        Assert.Equal("noads", Selected);
        Assert.Contains("Variant_7/TextOffer: Text \"Offer_NoAds\"", Screen());
    }

    [Fact]
    public void TheOffersStateIsKeptOverASaveAndLoad()
    {
        NewGame(false);
        System.DateTime firstLaunch = Offers.FirstTimeLaunch;
        Balance.golds = 100;
        OpenOffers("starter_pack");
        Tap("PanelOfferBuy.BtnBuy");
        Run(3f);
        Tap("RewardPanel.ClaimReward");
        Tap("PanelOfferBuy.BtnNextClick");
        Run(0.5f);
        // The looked offers must come back in the same order, element by element, along with the
        // first launch time and the bought starter_pack.
        string[] looked = Offers.LookedOffers.Select(o => o.Name).ToArray();

        QuitAndContinue();
        Assert.Equal(firstLaunch, Offers.FirstTimeLaunch);
        Assert.Contains(Offers.BuyedOffers, o => o.Name == "starter_pack");
        Assert.Equal(looked, Offers.LookedOffers.Select(o => o.Name));
        Assert.False(Presented("starter_pack"));
    }

    [Fact]
    public void ARealMoneyOfferDeclinedByTheBillingGivesNothing()
    {
        NewGame(false);
        OpenOffers("gold_chest");

        Tap("PanelOfferBuy.BtnBuy");
        Run(2f);
        // The billing's refusal shows PurchaseFailed and changes nothing else: no reward panel, no
        // gold, no bought entry, and gold_chest stays on offer.
        Assert.Contains("PurchaseFailed", Screen());
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Equal(0f, Balance.golds);
        Assert.DoesNotContain(Offers.BuyedOffers, o => o.Name == "gold_chest");
        Assert.True(Presented("gold_chest"));
    }
}
