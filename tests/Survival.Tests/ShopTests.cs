using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using UnityEngine;
using Xunit;

// The shop's game: a new game started with network time from a clock on this machine.
public abstract class ShopGameTest : GameTest
{
    protected readonly LocalNtp Clock = new LocalNtp();

    protected void NewGame()
    {
        Boot();
        Tap("PanelMenu.BtnNewGameClick");
        Run(5f);
    }

    // Quit as the player does, then a new start of the program on the same save, continuing the game.
    protected void QuitAndContinue()
    {
        Application.Quit();
        WaitForSave(() => true);
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(2f);
    }

    protected void OpenShop(ShopItemType page)
    {
        Tap("PanelSliderMenu.OpenShop");
        Run(0.5f);
        Tap("PanelShop.SetSelectType", page.ToString());
        Run(1f);
    }

    protected string Shown(string path)
    {
        return string.Join("\n", Screen().Split('\n').Where(l => l.Contains(path)));
    }

    public override void Dispose()
    {
        base.Dispose();
        Clock.Dispose();
    }
}

// An NTP server on this machine that MyNetworkTime asks at each start (SURVIVAL_NTP_SERVER): it answers a
// fixed date, which a test moves on to let time pass between two starts.
public sealed class LocalNtp : IDisposable
{
    public DateTime Now = new DateTime(2030, 6, 3, 10, 0, 0, DateTimeKind.Utc);
    private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly string before = Environment.GetEnvironmentVariable("SURVIVAL_NTP_SERVER");

    public LocalNtp()
    {
        Environment.SetEnvironmentVariable("SURVIVAL_NTP_SERVER", "127.0.0.1:" + ((IPEndPoint)udp.Client.LocalEndPoint).Port);
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
        try
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                udp.Receive(ref from);
                double seconds = (Now - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                var reply = new byte[48];
                reply[0] = 0x1C;
                Put(reply, 40, (uint)seconds);
                Put(reply, 44, (uint)((seconds % 1) * 4294967296.0));
                udp.Send(reply, reply.Length, from);
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private static void Put(byte[] data, int at, uint value)
    {
        data[at] = (byte)(value >> 24);
        data[at + 1] = (byte)(value >> 16);
        data[at + 2] = (byte)(value >> 8);
        data[at + 3] = (byte)value;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("SURVIVAL_NTP_SERVER", before);
        udp.Close();
    }
}

public class ShopTests : ShopGameTest
{
    private const string Slot = "PageScroller/Item_";

    [Fact]
    public void TheShopOpensOnAPageAndPagesThroughIt()
    {
        NewGame();
        OpenShop(ShopItemType.ITEM);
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
    }

    [Fact]
    public void BuyingForGoldTakesTheGoldAndTheClaimedRewardGoesToTheBag()
    {
        NewGame();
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
        NewGame();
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
        NewGame();
        OpenShop(ShopItemType.SPECIAL);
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
        NewGame();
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
    public void ATimedSaleShowsItsBonusOnTheSlotsAndEndsAfterItsTime()
    {
        NewGame();
        UnityEngine.Random.InitState(0); // the next sale drawn by weight is gold_bonus (x1.5 on the gold page)
        OpenShop(ShopItemType.GOLD);
        Assert.Equal("gold_bonus", SalesChecker.Instance.CurrentSale.ActiveSale.Name);
        Assert.Contains("Item_0/BonusRibbon/BonusText: Text \"+25\"", Shown(Slot));
        Assert.Contains("Item_1/BonusRibbon/BonusText: Text \"+250\"", Shown(Slot));

        Clock.Now = Clock.Now.AddMinutes(31);
        QuitAndContinue();
        OpenShop(ShopItemType.GOLD);
        Assert.Null(SalesChecker.Instance.CurrentSale.ActiveSale);
        Assert.DoesNotContain("BonusText", Shown(Slot));
    }

    [Fact]
    public void PurchasesAreKeptOverASaveAndLoad()
    {
        NewGame();
        OpenShop(ShopItemType.GOLD);
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(2f);
        Tap("RewardPanel.ClaimReward");

        Clock.Now = Clock.Now.AddMinutes(61);
        QuitAndContinue();
        Assert.Equal(50f, Balance.golds);
        Assert.Equal("gold_free", ParseObjects.instance.PurchasesSave.Items.Single().name);
        OpenShop(ShopItemType.GOLD);
        Run(1f);
        Assert.Contains("Item_0/Timer/TimerText: Text \"2:59:", Shown(Slot));
    }
}
