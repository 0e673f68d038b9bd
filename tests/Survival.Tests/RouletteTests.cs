/*
 * Drives the shop's roulette and the rewards around it through the same taps and timed runs: gold
 * spins and their awards, each egg's daily spin count kept in PlayerPrefs, the day's milestone
 * award, the shop opened when gold is short, the daily reward across clock moves and the
 * five-minute parachute chest. ShownAwards reads the reward panel's visible boxes and Owned reads
 * the matching balance or bag count. ClaimAwards joins the two: it takes a snapshot, claims,
 * checks that each award arrived, and turns the amounts back into a number of draws.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Shop;
using Survival.Interface.RewardedChest;
using UnityEngine;
using Xunit;

public class RouletteTests : ShopGameTest
{
    private static int Spins
    {
        // PlayerPrefs.GetInt answers 0 for a missing key, so a day without spins reads as 0.
        get { return PlayerPrefs.GetInt("RouletteCountGOLD"); }
    }

    private void OpenRoulette()
    {
        Tap("PanelSliderMenu.OpenShop");
        Run(0.5f);
        // The tab is picked by its enum value, passed as text.
        Tap("PanelOption.ChangeToggle", ((int)OptionTabs.Roulette).ToString());
        Run(1f);
    }

    // The awards the reward panel shows: GOLD, SAPPHIRE or an item's name, with the amount.
    private static Dictionary<string, int> ShownAwards()
    {
        // Boxes are keyed by their image path, so two visible boxes of one award would make
        // ToDictionary throw and fail the test.
        return RewardPanel.Instance.OfferRewardBoxes.Where(b => b.gameObject.activeInHierarchy).ToDictionary(b => b.ImagePath.Value, b => b.Amount.Value);
    }

    private static float Owned(string award)
    {
        // GOLD and SAPPHIRE are read from the balance; any other award is counted in the bag by
        // template id.
        if (award == "GOLD") return Balance.golds;
        if (award == "SAPPHIRE") return Balance.crystalEgg;
        return MyPlayer.instance.items.GetItemCountByTemplateId(award);
    }

    // Claims the shown awards and checks each arrived; answers how many draws of the gold egg's table they make.
    private int ClaimAwards()
    {
        // Each award's amount per draw. Integer division turns a total back into draws, so 300
        // GOLD counts as 2, and an award missing here throws KeyNotFoundException.
        var per = new Dictionary<string, int> { { "Apple", 5 }, { "Torch", 2 }, { "Primal_Pickaxe", 1 }, { "GOLD", 150 }, { "SAPPHIRE", 1 }, { "KentrosaurusEgg", 15 } };
        Dictionary<string, int> awards = ShownAwards();
        // Taken before the claim, so each award is checked as an exact gain.
        Dictionary<string, float> before = awards.Keys.ToDictionary(a => a, Owned);
        Tap("RewardPanel.ClaimReward");
        foreach (var award in awards)
        {
            Assert.Equal(before[award.Key] + award.Value, Owned(award.Key));
        }
        return awards.Sum(a => a.Value / per[a.Key]);
    }

    // The player has done the apple quest's tutorial in an earlier game, and skips the main one: its end
    // shows the daily reward, the offers, and starts the parachute chest's timer.
    private void EndTheTutorials()
    {
        MyPlayer.instance.tutorial.AppleQuestTutorialStep = Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.End;
        Tap("TutorialController.SkipTutorial");
        Run(2f);
        Tap("PanelOfferBuy.Hide");
        Run(1f);
    }

    [Fact]
    public void OneAndTenSpinsTakeTheirPriceGiveTheirDrawsAndCountForTheDay()
    {
        NewGame(false);
        Balance.golds = 1000;
        OpenRoulette();

        Tap("PanelRouletteEgg.BtnCrash1Egg");
        // One spin costs 100 gold, and ten cost 900.
        Assert.Equal(900f, Balance.golds);
        Run(4f);
        Assert.Equal(1, ClaimAwards());
        Assert.Equal(1, Spins);
        // The day slider moves 0.1 per spin, and after eleven spins it stays at 1, since a Slider
        // keeps its value within its range.
        Assert.Contains("Egg_GOLD/PanelRouletteDay/slider: Slider 0.1", Screen());

        float gold = Balance.golds;
        Tap("PanelRouletteEgg.BtnCrash10Egg");
        Assert.Equal(gold - 900f, Balance.golds);
        Run(4f);
        Assert.Equal(10, ClaimAwards());
        Assert.Equal(11, Spins);
        Assert.Contains("Egg_GOLD/PanelRouletteDay/slider: Slider 1", Screen());
        // Eleven spins leave the second milestone's icon ready to take.
        Assert.Contains("sliderTransform/Item_1/imgIcon: Image spCanTake", Screen());
    }

    // Spins counted on an earlier day: each egg's count starts again when that egg is shown.
    [Fact]
    public void EachEggsDailyCountStartsAgain()
    {
        NewGame(false);
        PlayerPrefs.SetInt("RouletteCountGOLD", 5);
        PlayerPrefs.SetInt("RouletteCountSAPPHIRE", 5);
        OpenRoulette();
        // Opening the roulette resets the shown gold egg's count to 0.
        Assert.Equal(0, Spins);

        Tap("PanelRoulette.BtnClickRight");
        Run(0.5f);
        // The sapphire egg's count is reset once the right arrow shows that egg.
        Assert.Equal(0, PlayerPrefs.GetInt("RouletteCountSAPPHIRE"));
    }

    [Fact]
    public void ADayMilestoneAwardIsTakenOnceReached()
    {
        NewGame(false);
        // 900 gold buys exactly ten spins, which reach the first milestone.
        Balance.golds = 900;
        OpenRoulette();
        Tap("PanelRouletteEgg.BtnCrash10Egg");
        Run(4f);
        ClaimAwards();
        Assert.Contains("sliderTransform/Item_0/imgIcon: Image spCanTake", Screen());

        float gold = Balance.golds;
        // Taking the milestone gives 100 gold and marks it taken, and the repeated take below
        // gives nothing.
        Tap("PanelRouletteDayAward.ShowAwardInfo");
        Tap("PanelRouletteDayAwardInfo.BtnTakeClick");
        Assert.Equal(gold + 100f, Balance.golds);
        Assert.Contains("sliderTransform/Item_0/imgIcon: Image spTaked", Screen());

        Tap("PanelRouletteDayAward.ShowAwardInfo");
        Tap("PanelRouletteDayAwardInfo.BtnTakeClick");
        Assert.Equal(gold + 100f, Balance.golds);
    }

    [Fact]
    public void SpinningWithoutEnoughGoldOpensTheShop()
    {
        NewGame(false);
        // One gold short of a spin: nothing is spent or counted, and the roulette gives way to the
        // shop on its gold page.
        Balance.golds = 99;
        OpenRoulette();

        Tap("PanelRouletteEgg.BtnCrash1Egg");
        Assert.Equal(99f, Balance.golds);
        Assert.Equal(0, Spins);
        Assert.False(SceneRoulette.instance.panelRoulette.gameObject.activeSelf);
        Assert.True(SceneOption.instance.panelShop.gameObject.activeInHierarchy);
        Assert.Equal(ShopItemType.GOLD, SceneOption.instance.panelShop.selectType);
    }

    [Fact]
    public void TheDailyRewardIsTakenOnceADayAndTheNextDayGivesTheNext()
    {
        NewGame(false);
        EndTheTutorials();
        Assert.False(SceneOther.instance.dailyRewardManager.gameObject.activeSelf);

        // Moving the clock 61 minutes on and reloading brings up the reward, with 50 gold for day
        // 0.
        Clock.Now = Clock.Now.AddMinutes(61);
        QuitAndContinue();
        Assert.Contains("Day_0/textCount: Text \"50\"", Shown("DailyRewardManager"));
        Tap("DailyRewardManager.TakeReward");
        Assert.Equal(50f, Balance.golds);

        // A minute later, on the same day, the reward stays hidden; the next day gives 100 more,
        // 150 in all.
        Clock.Now = Clock.Now.AddMinutes(1);
        QuitAndContinue();
        Assert.False(SceneOther.instance.dailyRewardManager.gameObject.activeSelf);

        Clock.Now = Clock.Now.AddDays(1);
        QuitAndContinue();
        Tap("DailyRewardManager.TakeReward");
        Assert.Equal(150f, Balance.golds);
    }

    // The player eats after the first chest, so as to live to the next.
    [Fact]
    public void TheParachuteChestComesEveryFiveMinutesAndGivesItsRewardAfterTheVideo()
    {
        NewGame(false);
        EndTheTutorials();
        for (int chest = 0; chest < 2; chest++)
        {
            // Five minutes of play bring each chest.
            Run(300f);
            Assert.True(RewardedVideoChecker.Instance.RewardChest.gameObject.activeInHierarchy);
            Tap("CanvasRewardedChest/RewardChest/Chest");
            Run(0.5f);
            Assert.True(RewardedVideoChecker.Instance.ParachutePanel.activeInHierarchy);
            Tap("RewardedVideoChecker.ShowVideo");
            Run(2f);
            Dictionary<string, int> awards = ShownAwards();
            // Each chest gives two awards, one of them GOLD or SAPPHIRE.
            Assert.Equal(2, awards.Count);
            Assert.Contains(awards.Keys, a => a == "GOLD" || a == "SAPPHIRE");
            ClaimAwards();
            for (int lychee = 0; lychee < 15; lychee++) Tap("PanelFood.BtnEatClick");
        }
        // the chest swings and its parachute sways in one loop each, not one per fall
        Assert.Equal(1, RewardedVideoChecker.Instance.Chest.transform.DOKill());
        Assert.Equal(1, RewardedVideoChecker.Instance.Parachute.transform.DOKill());
    }
}
