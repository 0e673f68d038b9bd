/*
 * These tests cover a player's death and what comes after it. Each test starts with NewGame(true)
 * and drives the game through the host's Tap, Walk and Run calls, then checks the player's stats,
 * bag and chest, or what the screen lists. The shared helpers work together: DieByTheRaptor brings
 * the player to death, Dead tells whether the death panel is up, and TapTwice acts on an object
 * through the screen. The chest test saves with Application.Quit and WaitForSave, then reloads
 * through Restart, Boot and the menu's Continue button.
 */
using UnityEngine;
using Xunit;

// Death and what follows it: the death screen's two ways back, the drop box of the hard mode, and the placed chest.
public class DeathTests : GameTest
{
    // The player taps the object where the screen shows it: the first tap selects it, the second acts on it.
    private void TapTwice(string name)
    {
        // The point half a unit above the object's position is projected to screen pixels and
        // passed on as "x,y".
        Vector3 at = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position + Vector3.up * 0.5f);
        Tap("PanelInteraction.OnPointerDown", at.x + "," + at.y);
        Tap("PanelInteraction.OnPointerDown", at.x + "," + at.y);
        // This gives the game 1.5 seconds to act on the second tap before the caller reads the
        // result.
        Run(1.5f);
    }

    private static bool Dead()
    {
        // A player counts as dead exactly while a death panel exists in the scene.
        return Object.FindObjectOfType<Survival.Interface.Game.Die.PanelDie>() != null;
    }

    // East of the spawn point the raptor's ground: the player walks there and waits for the end, which comes once.
    private void DieByTheRaptor()
    {
        // The count is taken before walking, so the last check proves that exactly one death was
        // added.
        int deaths = MyPlayer.instance.statistic.Deads;
        // Walking stops as soon as HP drops below 100, which is the first hit taken.
        WalkUntil("100,0", () => Stat(StatEnum.HP) < 100f);
        Assert.True(EngineLoop.RunUntil(Dead, 60f), "the player did not die");
        // The extra five seconds give a second death time to be counted, which the equality would
        // then catch.
        Run(5f);
        Assert.Equal(deaths + 1, MyPlayer.instance.statistic.Deads);
    }

    [Fact]
    public void ADeadPlayerComesBackByAVideo()
    {
        NewGame(true);
        DieByTheRaptor();
        // The resurrect button must restore full HP and close the death panel at once, with no Run
        // in between.
        Tap("PanelDie.BtnResurrectClick");
        Assert.Equal(Stat(StatEnum.MAX_HP), Stat(StatEnum.HP));
        Assert.False(Dead());
    }

    [Fact]
    public void ADeadPlayerWakesAtTheBed()
    {
        NewGame(true);
        Walk("-100,0", 0.5f);
        TapTwice("Bed");
        Tap("PanelSavePosition.SaveClick");
        Vector3 bed = MyPlayer.instance.bedPosition;
        DieByTheRaptor();
        Tap("PanelDie.BtnMoveToPointClick");
        Assert.False(Dead());
        // The bed lies west of the spawn point, so finding the player there proves the move and
        // not a plain respawn at the start.
        Assert.True(bed.x < -0.5f);
        Assert.Equal(bed, SceneIsland.instance.player.position);
        Assert.Equal(Stat(StatEnum.MAX_HP), Stat(StatEnum.HP));
    }

    [Fact]
    public void InTheHardModeTheBagIsLeftInABoxWhereThePlayerDied()
    {
        NewGame(true);
        // a hard game, as its save holds it (no screen of the game sets it)
        MyPlayer.instance.difficult.difficult = Difficult.HARD;
        // The player is not moved toward anything here; the test waits up to 600 seconds for the
        // death that its message calls starving.
        Assert.True(EngineLoop.RunUntil(Dead, 600f), "the player did not starve");
        Tap("PanelDie.BtnMoveToPointClick");
        // After waking, the axe is no longer in the bag, because it was left behind in the box.
        Assert.Null(MyPlayer.instance.items.GetItemWithName("Primal_Axe"));
        Tap("PanelAfterResurrect.Hide");
        Run(1f);
        Tap("PanelInteraction.BtnActionClick");
        Run(0.5f);
        Assert.Contains("PanelLoot/Content/Item_0_0/imgIcon: Image Primal_Pickaxe", Screen());
        Tap("PanelLoot.BtnTakeAllClick");
        Run(0.5f);
        Assert.NotNull(MyPlayer.instance.items.GetItemWithName("Primal_Axe"));
        Assert.Equal(15, Count("Blue_Lychee"));
        // Taking everything from the box removes the box itself.
        Assert.Null(Object.FindObjectOfType<DropboxController>());
    }

    [Fact]
    public void ItemsPutInAChestAreTakenOutAfterASaveAndLoad()
    {
        NewGame(true);
        TapTwice("Chest");
        // The left slot button moves the first bag item into the chest, which shows it on the
        // right.
        Tap("PanelPlayerChestLeftSlotTemplate.BtnClick");
        Assert.Null(MyPlayer.instance.items.GetItemWithName("Primal_Pickaxe"));
        Assert.Contains("PanelPlayerChest/Right/Content/Item_0_0/imgIcon: Image Primal_Pickaxe", Screen());
        Tap("PanelPlayerChest.Hide");
        // Quitting starts the save that WaitForSave waits for.
        Application.Quit();
        WaitForSave(() => true);

        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(1f);
        TapTwice("Chest");
        Assert.Contains("PanelPlayerChest/Right/Content/Item_0_0/imgIcon: Image Primal_Pickaxe", Screen());
        Tap("PanelPlayerChestRightSlotTemplate.BtnClick");
        Assert.NotNull(MyPlayer.instance.items.GetItemWithName("Primal_Pickaxe"));
        Assert.Equal(0, MyPlayer.instance.playerChest.GetItemsCount(1));
    }

    [Fact]
    public void NeitherTheChestNorTheBagTakesMoreThanItHolds()
    {
        NewGame(true);
        int bag = MyPlayer.instance.bag.size;
        // This fills every free bag entry with axes. For example, with a bag size of 20 and 5
        // items already held, it adds 15 axes.
        MyPlayer.instance.AddItem("Primal_Axe", bag - MyPlayer.instance.items.Items.Count, "Shop");
        TapTwice("Chest");
        // The loop runs MAX_SIZE + 1 times, one more than the chest holds, so the last tap must be
        // refused.
        for (int i = 0; i <= PlayerChestManager.MAX_SIZE; i++)
        {
            Tap("PanelPlayerChestLeftSlotTemplate.BtnClick");
        }
        Assert.Equal(PlayerChestManager.MAX_SIZE, MyPlayer.instance.playerChest.GetItemsCount(1));
        Assert.Equal(bag - PlayerChestManager.MAX_SIZE, MyPlayer.instance.items.Items.Count);

        // The bag is refilled to full, so taking an item out of the chest must be refused.
        MyPlayer.instance.AddItem("Primal_Axe", PlayerChestManager.MAX_SIZE, "Shop");
        Tap("PanelPlayerChestRightSlotTemplate.BtnClick");
        Assert.Equal(PlayerChestManager.MAX_SIZE, MyPlayer.instance.playerChest.GetItemsCount(1));
        Assert.Equal(bag, MyPlayer.instance.items.Items.Count);
    }
}
