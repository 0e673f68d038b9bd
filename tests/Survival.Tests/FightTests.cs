using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

// Gather and fight from the game's HUD: the player walks with the stick, the HUD picks what is in reach, the
// action and attack buttons gather, strike and shoot (the player's clips send their events); the daily gift.
public class FightTests : GameTest
{
    // A new game with the tutorial skipped: the player stands at the spawn point, stick in hand.
    private PanelInteraction Play()
    {
        NewGame(true);
        return SceneController.instance.panelInteraction;
    }

    // What the player got elsewhere (a shop, a chest), taken in hand.
    private static void Equip(string item, int count)
    {
        MyPlayer.instance.AddItem(item, count, "Shop");
        MyPlayer.instance.EquipItem(MyPlayer.instance.items.GetItemWithName(item), true);
        Run(1f);
    }

    [Fact]
    public void ATreeCutDownGivesItsLootAndGrowsAgainInItsTime()
    {
        Play();
        GameObject tree = CutTheTree();
        Assert.False(tree.activeSelf);
        Assert.True(Count("Fiber") > 0);
        // A felled tree comes back after 300 seconds of game time.
        Run(300f);
        Assert.True(tree.activeSelf);
    }

    // The tree wants an axe: without one the hand strikes it with its own strength, one point a blow.
    [Fact]
    public void WithoutAnAxeATreeTakesTheHandsStrength()
    {
        PanelInteraction hud = Play();
        MyPlayer.instance.DeleteItem("Primal_Axe", 1);
        // Walking east stops once the action icon shows the axe, which means the tree is in reach.
        WalkUntil("100,0", () => hud.imgAction.sprite.name == "spAxe");
        Tap("PanelInteraction.BtnActionClick");
        Run(4f);
        var tree = GameObject.Find("Tree").GetComponent<ResourceObject>();
        ResourcesTemplateAction left = MyPlayer.instance.resources.GetResourceCount(tree.uniqueId, ParseObjects.instance.resources.GetResource(tree.typeId));
        // A bare-hand blow takes exactly one from the tree's count.
        Assert.Equal(left.count_max - 1, left.count);
        Assert.True(tree.gameObject.activeSelf);
    }

    // At the tree the player drops food from the bag, taps the box it falls in, then the tree: the action strikes the tree.
    [Fact]
    public void TheTreeTappedAfterADropBoxIsStruck()
    {
        PanelInteraction hud = Play();
        WalkUntil("100,0", () => hud.imgAction.sprite.name == "spAxe");
        Tap("PanelSliderMenu.OpenInventory");
        Tap("PanelInventory.SelectSlot", MyPlayer.instance.items.Items.FindIndex(i => i.itemInfo.itemName == "Blue_Lychee").ToString());
        Tap("PanelInventory.BtnDropClick");
        Tap("PanelOption.Hide");
        Run(1f);
        // Tapping the box makes it the action's target; tapping the tree afterwards must switch
        // the target back to the tree.
        TapAt(Object.FindObjectOfType<DropboxController>().transform);
        Assert.Equal("spDropbox", hud.imgAction.sprite.name);
        var tree = GameObject.Find("Tree").GetComponent<ResourceObject>();
        ResourcesTemplateAction left = MyPlayer.instance.resources.GetResourceCount(tree.uniqueId, ParseObjects.instance.resources.GetResource(tree.typeId));
        TapAt(tree.transform);
        Assert.Equal("spAxe", hud.imgAction.sprite.name);
        GatherUntil(() => left.count < left.count_max);
        Assert.True(left.count < left.count_max);
    }

    private void TapAt(Transform target)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(target.position + Vector3.up * 0.5f);
        Tap("PanelInteraction.OnPointerDown", at.x + "," + at.y);
        Run(0.5f);
    }

    [Fact]
    public void ARaptorRunsAtThePlayerAndBites()
    {
        Play();
        WalkUntil("100,0", () => Stat(StatEnum.HP) < 100f);
        Assert.Contains("Image PlayerAttacked", Screen());
    }

    [Fact]
    public void ARaptorFoughtToDeathLeavesItsMeat()
    {
        PanelInteraction hud = Play();
        Equip("Golden_Sword", 1);
        int despawned = 0;
        Events.instance.AddListener<EventAnimalDespawn>(e => despawned = e.objectUniqueId);
        GameObject raptor = GameObject.Find("Raptor");
        WalkUntil("100,0", () => hud.imgAttack.sprite.name == "spSwordAttack");
        // The attack is held down until the raptor's despawn event arrives, or 30 seconds have
        // passed.
        Tap("PanelInteraction.BtnAttackDown");
        Assert.True(EngineLoop.RunUntil(() => despawned != 0, 30f));
        Tap("PanelInteraction.BtnAttackUp");
        Run(0.5f);
        Assert.Equal(raptor.GetComponent<AnimalObject>().uniqueId, despawned);
        // The raptor leaves 2 raw meat, and the target panel shows it at 0 HP.
        Assert.Equal(2, Count("Raw_Meat"));
        string[] screen = Screen().Split('\n').Select(l => l.Trim()).ToArray();
        Assert.Contains("TargetHP/textName: Text \"Raptor\"", screen);
        Assert.Contains("TargetHP/sliderHP: Slider 0", screen);
        // After five more seconds the body is gone.
        Run(5f);
        Assert.False(raptor.activeSelf);
    }

    [Fact]
    public void ABowShotUsesAnArrow()
    {
        Play();
        Equip("Primal_Bow", 1);
        Equip("Primal_Arrow", 10);
        Tap("PanelInteraction.BtnAttackClick");
        Run(2f);
        // One shot spends one arrow: 10 becomes 9.
        Assert.Equal(9, Count("Primal_Arrow"));
    }

    // A shot whose arrow has no bullet among the game's prefabs does not go off, and nothing breaks.
    [Fact]
    public void AShotWithoutItsBulletIsNotFired()
    {
        Play();
        // Registering null at the bullet's path leaves the shot without a prefab. It must log no
        // error and keep all 10 arrows.
        Resources.Register("prefab/Bullet/Primal_Arrow", null);
        Equip("Primal_Bow", 1);
        Equip("Primal_Arrow", 10);
        Tap("PanelInteraction.BtnAttackClick");
        Run(2f);
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal(10, Count("Primal_Arrow"));
    }

    // The time server of this machine that SURVIVAL_NTP_SERVER points the game at: it answers Now.
    [Fact]
    public void TheDailyGiftIsGivenOnceAndAgainAfterADay()
    {
        using (var time = new LocalNtp())
        {
            NewGame(false);
            Tap("PanelInteraction.OnGiftClick");
            Tap("RewardPanel.ClaimReward");
            Run(1.5f);
            // The first claim gives 100 dodo eggs and starts a wait just under 24 hours.
            Assert.Equal(100, Count("DodoEgg"));
            PanelInteraction hud = SceneController.instance.panelInteraction;
            Assert.False(hud.GiftButton.interactable);
            Assert.StartsWith("23:59:", hud.GiftTimer.text);
            Application.Quit();

            // The clock moves a day and a minute ahead, past the wait. The second claim adds 400
            // gold.
            time.Now = time.Now.AddHours(24).AddMinutes(1);
            Restart();
            Boot();
            Tap("PanelMenu.BtnContinueClick");
            Run(1.5f);
            hud = SceneController.instance.panelInteraction;
            Assert.True(hud.GiftButton.interactable);
            float gold = Balance.golds;
            Tap("PanelInteraction.OnGiftClick");
            Tap("RewardPanel.ClaimReward");
            Assert.Equal(gold + 400, Balance.golds);
        }
    }
}
