/*
 * Exercises the in-game shop: paging through items, which templates are offered, buying for gold,
 * real-money and free video slots, timed sales and their ribbons, and keeping purchases across a
 * restart. ShopGameTest gives each test instance a LocalNtp clock, which is disposed after the
 * base. Tests move Clock.Now forward to end a sale or a slot's wait, then call QuitAndContinue so
 * the game starts again and reads the new time. Shop state is checked through Screen lines
 * filtered by path with Shown, and through static values such as Balance and SalesChecker. Several
 * tests seed UnityEngine.Random before opening the shop so the same sale is drawn each run.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop's game: a new game started with network time from a clock on this machine.
public abstract class ShopGameTest : GameTest
{
    /// <summary>
    /// The clock is a field initializer, so it exists before any test boots the game. Tests change
    /// its Now to move time forward.
    /// </summary>
    protected readonly LocalNtp Clock = new LocalNtp();


    // Quit as the player does, then a new start of the program on the same save, continuing the game.
    protected void QuitAndContinue()
    {
        // Quitting starts the save. Restart and Boot then load the game from that save, Continue
        // resumes it, and two seconds of running follow.
        Application.Quit();
        WaitForSave(() => true);
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(2f);
    }

    /// <summary>
    /// The page is passed to Tap as its enum name; ShopItemType.GOLD, for example, becomes "GOLD".
    /// The runs let the shop open and then switch pages.
    /// </summary>
    protected void OpenShop(ShopItemType page)
    {
        Tap("PanelSliderMenu.OpenShop");
        Run(0.5f);
        Tap("PanelShop.SetSelectType", page.ToString());
        Run(1f);
    }

    /// <summary>
    /// Keeps only the Screen lines that contain the path, joined by newlines, so Contains checks
    /// are limited to one part of the screen. The result is an empty string when no line matches.
    /// </summary>
    protected string Shown(string path)
    {
        return string.Join("\n", Screen().Split('\n').Where(l => l.Contains(path)));
    }

    /// <summary>
    /// The base is disposed first, so the game is shut down while its clock still exists.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        Clock.Dispose();
    }
}

public class ShopTests : ShopGameTest
{
    /// <summary>
    /// The path of the page scroller's slots, without the index; Item_0, Item_1 and so on follow
    /// it.
    /// </summary>
    private const string Slot = "PageScroller/Item_";

    [Fact]
    public void TheShopOpensOnAPageAndPagesThroughIt()
    {
        NewGame(false);
        OpenShop(ShopItemType.ITEM);
        // The first item page holds the axe in slot 0 and the torch in slot 2. The next page
        // starts with Apple and selects PageMarker_1, and PrevPage goes back to the axe.
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Primal_Axe\"", Shown(Slot));
        Assert.Contains("Item_2/textCurrencyAdd: Text \"#Torch\"", Shown(Slot));

        Tap("ShopPageScroller.NextPage");
        Run(1f);
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Apple\"", Shown(Slot));
        Assert.Contains("Item_1/textCurrencyAdd: Text \"#Blue_Lychee\"", Shown(Slot));
        Assert.Contains("PageMarker_1: Image PageSelected", Shown("PageMarkers"));

        Tap("ShopPageScroller.PrevPage");
        Run(1f);
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Primal_Axe\"", Shown(Slot));
        // each slot is placed by its animation, out of the page's layout
        Assert.All(UnityEngine.Object.FindObjectsOfType<PanelShopSlotTemplate>(), s => Assert.True(Assert.Single(s.GetComponents<LayoutElement>()).ignoreLayout));
    }

    // The egg map, once bought, is not offered: the pages close up over it and show each item once.
    [Fact]
    public void AnItemNotOfferedLeavesNoItemOnTwoPages()
    {
        NewGame(false);
        // The axe is marked as the egg map and the egg map is set as owned, so the axe drops out.
        // Everything moves up one slot: the pickaxe is at 0 and Apple is at 2. The next page then
        // starts with Blue_Lychee, so Apple is not shown a second time.
        ParseObjects.instance.shop.GetTemplate("item_primal_axe").isEggMap = true;
        Balance.eggMap = true;
        OpenShop(ShopItemType.ITEM);
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Primal_Pickaxe\"", Shown(Slot));
        Assert.Contains("Item_2/textCurrencyAdd: Text \"#Apple\"", Shown(Slot));

        Tap("ShopPageScroller.NextPage");
        Run(1f);
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Blue_Lychee\"", Shown(Slot));
    }

    [Fact]
    public void ATemplateAskedForAtLeastACountOfAnItemHasThatMany()
    {
        // Reads the shop data directly, without booting the game. Asking for 10 Apples finds
        // item_apple, and asking for 5 Torches finds no template, which gives null.
        ShopCollection shop = ShopCollection.LoadFromTextAsset("data/shop");
        Assert.Equal("item_apple", shop.GetTemplateWithItemCount("Apple", 10).name);
        Assert.Null(shop.GetTemplateWithItemCount("Torch", 5));
    }

    [Fact]
    public void BuyingForGoldTakesTheGoldAndTheClaimedRewardGoesToTheBag()
    {
        NewGame(false);
        UnityEngine.Random.InitState(0); // the sale drawn is gold_bonus: none on the axe
        // 150 gold less the axe's cost of 100 leaves 50. The axe is only shown as a reward at
        // first: the bag's count grows by one when the reward is claimed, and the panel closes
        // then.
        Balance.golds = 150;
        int axes = MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe");
        OpenShop(ShopItemType.ITEM);

        Tap("PanelShopSlotTemplate.ClickItem");
        Run(3f);
        Assert.Equal(50f, Balance.golds);
        Assert.Contains("OfferRewardBox_0/GoodImage: Image Primal_Axe", Shown("RewardPanel"));
        Assert.Equal(axes, MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe"));

        Tap("RewardPanel.ClaimReward");
        Assert.Equal(axes + 1, MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe"));
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void WithoutEnoughGoldTheShopTurnsToItsGoldPageAndGivesNothing()
    {
        NewGame(false);
        UnityEngine.Random.InitState(0); // the sale drawn is gold_bonus: none on the axe
        // 99 gold is one short of the axe's cost. The click turns the shop to its gold page, with
        // the free gold slot first, and leaves the gold and the bag unchanged.
        Balance.golds = 99;
        int axes = MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe");
        OpenShop(ShopItemType.ITEM);

        Tap("PanelShopSlotTemplate.ClickItem");
        Run(1f);
        Assert.Equal(ShopItemType.GOLD, SceneOption.instance.panelShop.selectType);
        Assert.Contains("Item_0/textCurrencyAdd: Text \"#Shop_Gold_Free\"", Shown(Slot));
        Assert.Equal(99f, Balance.golds);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Equal(axes, MyPlayer.instance.items.GetItemCountByTemplateId("Primal_Axe"));
    }

    [Fact]
    public void ARealMoneyPurchaseIsDeclinedByTheBillingAndGivesNothing()
    {
        NewGame(false);
        OpenShop(ShopItemType.SPECIAL);
        // The first slot of the SPECIAL page is the no-ads entry. Its purchase fails, so
        // PurchaseFailed shows, noAds stays false and no reward panel opens.
        Assert.Contains("Item_0/textCurrencyAdd: Text \"Shop_NoAds\"", Shown(Slot));

        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.Contains("PurchaseFailed", Screen());
        Assert.False(Balance.noAds);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void AFreeSlotGivesItsGoldAfterTheVideoAndThenWaitsItsTime()
    {
        // The free gold slot plays a video, then offers x50. Claiming it gives 50 gold and starts
        // the slot's timer. Only the prefix "3:59:5" is checked, because the seconds depend on how
        // long the runs took.
        NewGame(false);
        OpenShop(ShopItemType.GOLD);
        Assert.Contains("Item_0/textCost: Text \"Free\"", Shown(Slot));

        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.Contains("OfferRewardBox_0/GoodAmount: Text \"x50\"", Shown("RewardPanel"));
        Tap("RewardPanel.ClaimReward");
        Assert.Equal(50f, Balance.golds);
        Assert.Contains("Item_0/Timer/TimerText: Text \"3:59:5", Shown(Slot));
    }

    [Fact]
    public void AFreeSlotWithoutAVideoGivesNothingAndDoesNotWait()
    {
        NewGame(false);
        // With no video to show, the not-loaded popup opens, no gold is given, nothing is stored
        // in PurchasesSave and the slot shows no timer.
        Appodeal.SetNoFill(Appodeal.REWARDED_VIDEO, true);
        OpenShop(ShopItemType.GOLD);

        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.True(SceneOther.instance.panelRewardNotLoad.gameObject.activeSelf);
        Assert.Equal(0f, Balance.golds);
        Assert.Empty(ParseObjects.instance.PurchasesSave.Items);
        Assert.DoesNotContain("Item_0/Timer/TimerText", Shown(Slot));
    }

    // The free slot's video gives the bonus its ribbon shows while the sale runs, and its own amount after.
    [Fact]
    public void ATimedSaleShowsAndGivesItsBonusAndEndsAfterItsTime()
    {
        NewGame(false);
        UnityEngine.Random.InitState(0); // the next sale drawn by weight is gold_bonus (x1.5 on the gold page)
        OpenShop(ShopItemType.GOLD);
        Assert.Equal("gold_bonus", SalesChecker.Instance.CurrentSale.ActiveSale.Name);
        // gold_bonus multiplies by 1.5: the free slot's 50 becomes 75, so the ribbon reads +25 and
        // the reward is x75.
        Assert.Contains("Item_0/BonusRibbon/BonusText: Text \"+25\"", Shown(Slot));
        Assert.Contains("Item_1/BonusRibbon/BonusText: Text \"+250\"", Shown(Slot));
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.Contains("OfferRewardBox_0/GoodAmount: Text \"x75\"", Shown("RewardPanel"));
        Tap("RewardPanel.ClaimReward");

        // Moving the clock 241 minutes on and restarting puts the game past the sale. No sale is
        // active, no ribbon shows, and the same slot gives its own x50.
        Clock.Now = Clock.Now.AddMinutes(241);
        QuitAndContinue();
        OpenShop(ShopItemType.GOLD);
        Assert.Null(SalesChecker.Instance.CurrentSale.ActiveSale);
        Assert.DoesNotContain("BonusText", Shown(Slot));
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.Contains("OfferRewardBox_0/GoodAmount: Text \"x50\"", Shown("RewardPanel"));
    }

    // The sale ribbons of an entry: a category bonus shows the extra it gives, a good's new price its percent off.
    [Fact]
    public void TheSaleRibbonsOfAnEntryShowWhatTheSaleGives()
    {
        NewGame(false);
        OpenShop(ShopItemType.ITEM);
        SalesPanelAddon addon = SceneOption.instance.panelShop.SalesAddon;
        ShopTemplate apple = ParseObjects.instance.shop.GetTemplate("item_apple");
        // A two-category bonus sale is set directly. For the apple's x10, 10 × 1.5 = 15, so the
        // ribbon shows +5 and the bonus manager gives 15. For gold_pack_1, the quantity ribbon
        // stays hidden.
        SalesChecker.Instance.CurrentSale.ActiveSale = new CategoryBonusSale { CategoriesSale = new[]
        {
            new CategoryBonusSaleParams { SaleCategory = ShopCategory.Resources, SaleQuantityCoef = 1.5f },
            new CategoryBonusSaleParams { SaleCategory = ShopCategory.GOLD, SaleQuantityCoef = 1.5f }
        } };
        addon.UpdateShopItemSale(apple);
        Assert.Equal("x10", addon.MainItemsCounText.text);
        Assert.Equal("+5", addon.AddedItemCountText.text);
        Assert.Equal(15, EssencesBonusManager.Instance.CheckForBonus(apple).items[0].amount);
        addon.UpdateShopItemSale(ParseObjects.instance.shop.GetTemplate("gold_pack_1"));
        Assert.False(addon.NewQuantityRibbon.activeSelf);

        // axe_discount from AutoSales shows the axe at 50, and -50% of its cost of 100.
        SalesChecker.Instance.CurrentSale.ActiveSale = ParseObjects.instance.Sales.AutoSales.First(s => s.Name == "axe_discount");
        addon.UpdateShopItemSale(ParseObjects.instance.shop.GetTemplate("item_primal_axe"));
        Assert.Equal("50", addon.NewPriceText.text);
        Assert.Equal("-50%", addon.PricePercentCoefText.text);
    }

    // axe_discount: the axe costs 50 instead of 100 while the sale runs, and 100 again after it.
    [Fact]
    public void ADiscountSaleChargesItsNewCostWhileItRuns()
    {
        NewGame(false);
        UnityEngine.Random.InitState(1); // the next sale drawn by weight is axe_discount
        // 60 gold less the discounted 50 leaves 10. After 61 minutes and a restart, the axe costs
        // 100 again. The same 60 gold is then too little, so the shop turns to the gold page and
        // the gold is untouched.
        Balance.golds = 60;
        OpenShop(ShopItemType.ITEM);
        Assert.Equal("axe_discount", SalesChecker.Instance.CurrentSale.ActiveSale.Name);
        Assert.Contains("Item_0/textCost: Text \"50\"", Shown(Slot));
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Assert.Equal(10f, Balance.golds);
        Assert.Contains("OfferRewardBox_0/GoodImage: Image Primal_Axe", Shown("RewardPanel"));
        Tap("RewardPanel.ClaimReward");

        Clock.Now = Clock.Now.AddMinutes(61);
        QuitAndContinue();
        Balance.golds = 60;
        OpenShop(ShopItemType.ITEM);
        Assert.Contains("Item_0/textCost: Text \"100\"", Shown(Slot));
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(1f);
        Assert.Equal(60f, Balance.golds);
        Assert.Equal(ShopItemType.GOLD, SceneOption.instance.panelShop.selectType);
    }

    [Fact]
    public void PurchasesAreKeptOverASaveAndLoad()
    {
        NewGame(false);
        OpenShop(ShopItemType.GOLD);
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Tap("RewardPanel.ClaimReward");

        // After 61 minutes and a restart, the 50 gold and a single gold_free entry in
        // PurchasesSave are still there. The slot's timer continues from the saved purchase
        // instead of starting over.
        Clock.Now = Clock.Now.AddMinutes(61);
        QuitAndContinue();
        Assert.Equal(50f, Balance.golds);
        Assert.Equal("gold_free", ParseObjects.instance.PurchasesSave.Items.Single().name);
        OpenShop(ShopItemType.GOLD);
        Run(1f);
        Assert.Contains("Item_0/Timer/TimerText: Text \"2:59:", Shown(Slot));
    }

    // Any slot of a page is pressed by its path, as the screen shows it.
    [Fact]
    public void TheSecondSlotOfAPageIsBoughtByItsPath()
    {
        NewGame(false);
        Balance.golds = 150;
        OpenShop(ShopItemType.ITEM);
        // Taps the slot by its full screen path with index 1, so the pickaxe is bought with the
        // 150 gold.
        Tap("PanelOption/PanelShop/PanelShopGold/" + Slot + "1");
        Run(3f);
        Assert.Contains("OfferRewardBox_0/GoodImage: Image Primal_Pickaxe", Shown("RewardPanel"));
    }
}
