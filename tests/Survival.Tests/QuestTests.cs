using System.Collections.Generic;
using System.Linq;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using UnityEngine;
using Xunit;
using Time = Survival.Incendent.Time;

// Quests (data/incendent.xml): the engine that starts, completes and fails them from the action log and the
// timers, and the quest strip and panel that the player works them with.
public class QuestTests : GameTest
{
    /// <summary>
    /// Paths here are the scene paths that Tap and Screen take. QuestsShown expects each list's
    /// boxes to lie under "MainScroll/[" straight after one of these prefixes.
    /// </summary>
    private const string Strip = "SceneQuest/IncendentChecker/MenuQuestContainer/";
    private const string Info = "CanvasQuest/PanelQuest/QuestInfoPanel/";

    /// <summary>
    /// Every helper reads list 0 of Started, Completed and Failed, so a quest held in any other
    /// list is invisible to these tests.
    /// </summary>
    private static CurrentIncendentsCollection Quests
    {
        get { return ParseObjects.instance.CurrentUserIncendents; }
    }

    private static string[] Names(IEnumerable<Incendent> quests)
    {
        return quests.Select(q => q.Name).ToArray();
    }

    /// <summary>
    /// This answers null once the quest has left the started list, which is what
    /// Assert.Null(Started(...)) relies on.
    /// </summary>
    private static Incendent Started(string name)
    {
        return Quests.Started[0].FirstOrDefault(q => q.Name == name);
    }

    private static Incendent Completed(string name)
    {
        return Quests.Completed[0].FirstOrDefault(q => q.Name == name);
    }

    // quest_001 asks for three leaves: the player walks to the bush and picks them.
    private void GatherLeaves()
    {
        WalkTo("Bush");
        GatherUntil(() => Count("Leaf") >= 3);
        // The extra two seconds let the game advance before the caller looks at the quest lists.
        Run(2f);
    }

    // The player opens the strip and taps the quest's box there: the quest panel opens at it (or, for a quest
    // to repeat or to buy time for, its panel).
    private void OpenFromStrip(string quest)
    {
        Tap(Strip + "OpenScrollButton");
        Run(1f);
        // A quest's box is named by the quest's name in brackets, the form that QuestsShown parses
        // back.
        Tap(Strip + "MainScroll/[" + quest + "]");
        Run(1f);
    }

    private void Claim(string quest)
    {
        OpenFromStrip(quest);
        Tap(Info + "Claim/ClaimButton");
        Run(1f);
        // The claim button only opens the reward panel. The reward reaches the player on
        // ClaimReward.
        Tap("RewardPanel.ClaimReward");
        Run(1f);
    }

    private void Skip(string quest)
    {
        OpenFromStrip(quest);
        // With too little gold this tap opens the shop prompt instead of skipping.
        Tap(Info + "ConditionScroll/[#QuestConditionGet]/Skip/SkipButton");
        Run(2f);
    }

    [Fact]
    public void AQuestStartsWhenItsStartConditionsHold()
    {
        NewGame(true);
        // Assert.Equal compares the arrays in order, so the start order of a new game is part of
        // the check.
        Assert.Equal(new[] { "quest_001", "quest_004" }, Names(Quests.Started[0]));

        // quest_002 and quest_003 start on their own within thirty seconds.
        Run(30f);
        Assert.Contains("quest_002", Names(Quests.Started[0]));
        Assert.Contains("quest_003", Names(Quests.Started[0]));
    }

    [Fact]
    public void GatheringWhatAQuestAsksCompletesIt()
    {
        NewGame(true);
        GatherLeaves();

        Assert.NotNull(Completed("quest_001"));
        // A completed quest moves out of the started list rather than staying in both.
        Assert.Null(Started("quest_001"));
        Tap(Strip + "OpenScrollButton");
        Run(1f);
        Assert.Contains(Strip + "MainScroll/[quest_001]/Indicator: Image indicator-done", Screen());
    }

    [Fact]
    public void TheClaimedRewardReachesTheInventoryAndTheBalance()
    {
        NewGame(true);
        GatherLeaves();
        int apples = MyPlayer.instance.items.GetItemCountByTemplateId("Apple");
        float gold = Balance.golds;
        // quest_001 pays 5 apples and 50 gold.
        Claim("quest_001");

        Assert.Equal(apples + 5, MyPlayer.instance.items.GetItemCountByTemplateId("Apple"));
        Assert.Equal(gold + 50f, Balance.golds);
    }

    [Fact]
    public void PayingSkipsACondition()
    {
        NewGame(true);
        // This first skip fails, because a new game has under 10 gold. After quest_001's 50 gold
        // the second skip costs 10.
        Skip("quest_004");
        GatherLeaves();
        Claim("quest_001");
        float gold = Balance.golds;
        Skip("quest_004");

        Assert.Equal(gold - 10f, Balance.golds);
        Assert.NotNull(Completed("quest_004"));
    }

    [Fact]
    public void SkippingWithoutEnoughGoldOpensTheShopPromptInstead()
    {
        NewGame(true);
        Skip("quest_004");

        // The failed skip takes no gold and leaves the quest started.
        Assert.True(Balance.golds < 10f);
        Assert.NotNull(Started("quest_004"));
        Assert.NotNull(Object.FindObjectOfType<GoToShop>());
        // The shop prompt replaces the quest panel rather than opening over it.
        Assert.Null(Object.FindObjectOfType<QuestInfoPanel>());
    }

    [Fact]
    public void ATimedQuestFailsWhenItsTimeEndsOrTimeIsBoughtOrItIsGivenUp()
    {
        NewGame(true);
        GatherLeaves();
        Claim("quest_001");
        // RunUntil answers false if quest_003 has not failed within 120 seconds.
        Assert.True(EngineLoop.RunUntil(() => Names(Quests.Failed[0]).Contains("quest_003"), 120f));

        // quest_002 can be extended: once its time is over the player buys five more minutes.
        Assert.True(EngineLoop.RunUntil(() => QuestPresenter.CheckIndicator(Started("quest_002"), Object.FindObjectOfType<Survival.Timer.TimerChecker>()) == QuestIndicatorState.Question, 150f));
        float gold = Balance.golds;
        OpenFromStrip("quest_002");
        // Buying time costs 20 gold. Sixty seconds later the quest is still running.
        Tap("AddTimePanel.AddTime");
        Assert.Equal(gold - 20f, Balance.golds);
        Run(60f);
        Assert.NotNull(Started("quest_002"));

        // Another 250 seconds brings the total to 310, past the five bought minutes. The player
        // then gives the quest up.
        Run(250f);
        OpenFromStrip("quest_002");
        Tap("AddTimePanel.Fail");
        Run(1f);
        Assert.Contains("quest_002", Names(Quests.Failed[0]));
    }

    [Fact]
    public void ACompletedQuestIsRepeatedForItsPrice()
    {
        NewGame(true);
        GatherLeaves();
        Claim("quest_001");
        int apples = Count("Apple");

        // Claimed once, it started again by itself and, the leaves still in the bag, it is complete again: its
        // reward is claimed again. Then it is repeated for gold, and the repeated quest is claimed too.
        Claim("quest_001");
        Assert.Equal(apples + 5, Count("Apple"));
        float gold = Balance.golds;
        OpenFromStrip("quest_001");
        Tap("RepeatPanel.RepeatQuest");
        // The first repeat costs 20 gold.
        Assert.Equal(gold - 20f, Balance.golds);
        Run(2f);
        Claim("quest_001");
        Assert.Equal(apples + 10, Count("Apple"));
        Incendent repeated = Completed("quest_001");
        // Each purchase doubles the price, so one purchase at 20 leaves it at 40, with two repeats
        // left.
        Assert.Equal(40f, repeated.Properties.Repeats.Cost);
        Assert.Equal(2, repeated.Properties.Repeats.Count);

        // A completed quest waits for its claim: it started three times, never again while it waited.
        Assert.Equal(3, AppMetrica.Events.Count(e => e == "Quest {\"Start\":\"quest_001\"}"));

        // After a restart the repeat keeps its price and its count: bought at 40, it is offered next at 80, and
        // after its third purchase no more.
        Application.Quit();
        WaitForSave(() => true);
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(1f);
        foreach (float cost in new[] { 40f, 80f })
        {
            // Gold is set to 100 before each purchase so that every price is affordable and shows
            // as 100 less the cost.
            Balance.golds = 100f;
            OpenFromStrip("quest_001");
            Tap("RepeatPanel.RepeatQuest");
            Assert.Equal(100f - cost, Balance.golds);
            Run(2f);
            Claim("quest_001");
        }
        // Three purchases in all (20, 40, 80) use up the count.
        Assert.Equal(0, Completed("quest_001").Properties.Repeats.Count);
        Tap(Strip + "OpenScrollButton");
        Run(1f);
        Assert.DoesNotContain("quest_001", QuestsShown(Screen(), Strip));
    }

    [Fact]
    public void QuestStateIsKeptOverASaveAndLoad()
    {
        NewGame(true);
        GatherLeaves();
        // These names are taken before the quit so the loaded list can be compared in order.
        string[] started = Names(Quests.Started[0]);
        Application.Quit();
        WaitForSave(() => true);

        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(1f);
        Assert.NotNull(Completed("quest_001"));
        Assert.Equal(started, Names(Quests.Started[0]));
        // The timer start of quest_002 still fires after a load.
        Run(30f);
        Assert.NotNull(Started("quest_002"));
    }

    [Fact]
    public void TheStripAndThePanelShowTheQuestsSorted()
    {
        NewGame(true);
        Run(30f);
        Tap(Strip + "OpenScrollButton");
        Run(1f);
        string strip = Screen();
        Tap(Strip + "OpenMenuButton");
        Run(1f);
        string panel = Screen();

        // Timed with a price first, then repeatable for a price, then timed, then by progress.
        string[] order = { "quest_002", "quest_001", "quest_003", "quest_004" };
        Assert.Equal(order, QuestsShown(strip, Strip));
        // The strip and the panel must agree on the order.
        Assert.Equal(order, QuestsShown(panel, "CanvasQuest/PanelQuest/"));
    }

    // The panel's strip scrolls to a quest over the time asked, then says it is there.
    [Fact]
    public void ThePanelScrollsToAQuestAndThenCallsBack()
    {
        NewGame(true);
        OpenFromStrip("quest_004");
        bool scrolled = false;
        // This scrolls to index 1 over half a second. The callback must not come at 0.25 s and
        // must have come by 0.75 s.
        Object.FindObjectOfType<PanelQuest>().MainScroll.ScrollTo(1, 0.5f, () => scrolled = true);
        Run(0.25f);
        Assert.False(scrolled);
        Run(0.5f);
        Assert.True(scrolled);
    }

    [Fact]
    public void ThePanelTakesInEveryConditionOfAQuest()
    {
        NewGame(true);
        // quest_001 asked in four conditions of three leaf actions: all done, their shares sum to a hair under
        // one, and the claim opens all the same.
        Incendent leaves = Started("quest_001");
        // Each of the four conditions holds three copies of the first leaf action.
        leaves.Completes = Enumerable.Range(0, 4)
            .Select(c => new Condition { Actions = Enumerable.Repeat(leaves.Completes[0].Actions[0], 3).ToList() }).ToList();
        GatherLeaves();
        int apples = Count("Apple");
        Claim("quest_001");
        Assert.Equal(apples + 5, Count("Apple"));

        // quest_004's description names what each of its conditions asks, the rope of the second one too.
        Incendent hunt = Started("quest_004");
        // The "&what&" description is filled per condition, in the conditions' order.
        hunt.Quest.Properties.Description = "&what&";
        hunt.Completes.Add(new Condition { Actions = new List<Action> { new Get { Amount = 1, Whats = new ActionEntityWhat[] { new ActionEntityWhatItem { Name = "Rope" } } } } });
        OpenFromStrip("quest_004");
        Assert.Contains(Info + "QuestDescriptionText: Text \"GameIconRaw_MeatInfoGameIconRopeInfo\"", Screen());
    }

    // quest_001 as a quest with no properties, and quest_004 with a button to press besides its meat: the strip and
    // the panel show them, and quest_001 is claimed.
    [Fact]
    public void AQuestWithoutPropertiesOrWithAButtonConditionIsShown()
    {
        NewGame(true);
        // A quest with null Properties must still be shown and paid out.
        Started("quest_001").Properties = null;
        Started("quest_004").Completes[0].Actions.Add(new ButtonAction { Amount = 1, Text = "#QuestConditionButton" });
        GatherLeaves();
        int apples = Count("Apple");
        Claim("quest_001");
        Assert.Equal(apples + 5, Count("Apple"));

        OpenFromStrip("quest_004");
        // The button is never pressed, so quest_004 shows 0%.
        Assert.Contains(Info + "ProgressPercent: Text \"0%\"", Screen());
        // quest_001 has been claimed and so has left the panel's list.
        Assert.DoesNotContain("quest_001", QuestsShown(Screen(), "CanvasQuest/PanelQuest/"));
    }

    // quest_004 counts the raw meat got since it started, up to the amount drawn for it between its amount and
    // its maximum (here 7 of 5 to 8, as its save keeps it).
    [Fact]
    public void AHuntCountsTheMeatGotSinceItStartedUpToItsDrawnAmount()
    {
        // LocalNtp gives the game network time, which StartTime and the meat's times are measured
        // against.
        using (new LocalNtp())
        {
            NewGame(true);
            Action hunt = Started("quest_004").Completes[0].Actions[0];
            hunt.MaxAmount = 8f;
            // The drawn amount is 7, inside its range of 5 to 8.
            hunt.CurrentAmount = 7f;

            // This meat is got before the quest started, so it must not count.
            GetMeat(5, Started("quest_004").Properties.StartTime.AddMinutes(-1));
            // Five pieces are under the 7 asked for, so the quest stays started. Three more make 8
            // and complete it.
            GetMeat(5, MyNetworkTime.Instance.GetTimeUTC());
            Run(2f);
            Assert.NotNull(Started("quest_004"));
            GetMeat(3, MyNetworkTime.Instance.GetTimeUTC());
            Run(2f);
            Assert.NotNull(Completed("quest_004"));
        }
    }

    private static void GetMeat(int amount, System.DateTime time)
    {
        AtomicActionChecker.AddAction(new AtomicGet { Time = time, Position = new Coordinate(),
            What = new ActionEntityWhatItem { Name = "Raw_Meat", Amount = amount }, From = new ActionEntityWhereFromDino { Name = "Dodo" } });
    }

    // A quest that starts after 30 s lived without dying and asks to hold out 1000 s more: a death fails it as it
    // starts, and leaves the other quests as they were.
    [Fact]
    public void ADeathFailsAQuestThatAsksToStayAlive()
    {
        NewGame(true);
        // The template is changed, not a running quest, because quest_002 only starts after 30
        // seconds.
        Incendent timed = ParseObjects.instance.incendent.Incindents[0].Incindents.First(q => q.Name == "quest_002");
        ((Time)timed.Starts[0].Actions[0]).Accumulate = true;
        timed.Completes[0].Actions.Add(new Time { Amount = 1000f, Accumulate = true });
        // The death is logged at the start, before quest_002 has begun.
        AtomicActionChecker.AddAction(new AtomicDeath { Time = MyNetworkTime.Instance.GetTimeUTC(), Position = new Coordinate() });
        // Thirty-five seconds is past the 30 seconds at which quest_002 starts.
        Run(35f);

        Assert.Equal(new[] { "quest_002" }, Names(Quests.Failed[0]));
        // quest_003 started meanwhile, and the death left it running.
        Assert.Equal(new[] { "quest_001", "quest_004", "quest_003" }, Names(Quests.Started[0]));
    }

    // The quest panel's presenter, once destroyed, hears no more of the quest lists.
    [Fact]
    public void ADestroyedQuestPresenterNoLongerFollowsTheQuests()
    {
        NewGame(true);
        var presenter = new GameObject("Presenter").AddComponent<CountingPresenter>();
        Run(1f);
        int updates = presenter.Updates;
        Object.Destroy(presenter.gameObject);
        // quest_002's start changes the started list, which a live presenter would be told of.
        Run(30f);
        Assert.Contains("quest_002", Names(Quests.Started[0]));
        Assert.Equal(updates, presenter.Updates);
    }

    private class CountingPresenter : QuestPresenter
    {
        public int Updates;

        public override void UpdateQuestScroll()
        {
            Updates++;
        }
    }

    private static string[] QuestsShown(string screen, string list)
    {
        // The offset 12 is the length of "MainScroll/[". A box prints several lines, so Distinct
        // keeps each name once, in the order first seen.
        return screen.Split('\n').Where(l => l.StartsWith(list + "MainScroll/["))
            .Select(l => l.Substring(list.Length + 12, l.IndexOf(']') - list.Length - 12)).Distinct().ToArray();
    }

    // The glow of a finished quest's claim stops when the panel shows one not finished.
    [Fact]
    public void TheClaimGlowStopsForAnUnfinishedQuest()
    {
        NewGame(true);
        GatherLeaves();
        OpenFromStrip("quest_001");
        Transform glow = Object.FindObjectOfType<Survival.Quest.ChestGlow>().GlowEffect.transform;
        Run(0.5f);
        Assert.NotEqual(Vector3.one, glow.localScale);

        Tap("CanvasQuest/PanelQuest/MainScroll/[quest_004]");
        Run(0.5f);
        // A stopped glow keeps one scale over the next half second.
        Vector3 scale = glow.localScale;
        Run(0.5f);
        Assert.Equal(scale, glow.localScale);
    }
}
