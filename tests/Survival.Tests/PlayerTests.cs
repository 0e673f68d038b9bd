using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The player model (MyPlayer) as the game calls it: the bag, eating, wear, equipment and the stats it gives,
// the player's state in the encrypted save files; and the mistake the bag checks.
public class PlayerTests : GameTest
{
    [Fact]
    public void BagStacksDeletesEatsAndWearsOut()
    {
        Boot();
        MyPlayer player = MyPlayer.instance;
        player.AddItem("Fiber", 120, "test");
        player.AddItem("Fiber", 40, "test");
        // Stacks hold 50. 120 fills 50, 50, 20; the next 40 tops up the 20 to 50 and leaves 10.
        Assert.Equal(new[] { 50, 50, 50, 10 }, player.items.GetItemsWithName("Fiber").Select(i => i.itemCount));
        int free = player.bag.size - player.items.Items.Count;
        // Each free slot takes one full stack of 50 leaves; one leaf more is refused.
        Assert.True(player.CheckAddItem("Leaf", free * 50));
        Assert.False(player.CheckAddItem("Leaf", free * 50 + 1));
        player.DeleteItem("Fiber", 60);
        // 160 less 60 leaves 100.
        Assert.Equal(100, Count("Fiber"));

        player.AddItem("Apple", 2, "test");
        player.AddFood(-50f);
        player.UseItem(player.items.GetItemWithName("Apple"));
        Assert.Equal(65f, Stat(StatEnum.FOOD));
        Assert.Equal(1, Count("Apple"));

        // each hit wears the axe in hand by its attack; worn out, it breaks and the spare one is taken
        player.AddItem("Primal_Axe", 2, "test");
        PlayerItemsTemplate axe = player.items.GetItemWithName("Primal_Axe");
        player.EquipItem(axe, true);
        player.UpdateDurabilityWeapon(30f, new[] { EquipedSlot.RightArm });
        // At the rate of this first hit, 19 more hits take the remaining 95.
        Assert.Equal(95, axe.itemDurability);
        for (int i = 0; i < 19; i++)
        {
            player.UpdateDurabilityWeapon(30f, new[] { EquipedSlot.RightArm });
        }
        Assert.DoesNotContain(axe, player.items.Items);
        // The spare axe is equipped in place of the broken one.
        Assert.True(player.items.GetItemWithName("Primal_Axe").isEquipped);

        // arrows are spent from the stack in the quiver first, though a smaller one lies before it in the bag
        player.AddItem("Primal_Arrow", 60, "test");
        List<PlayerItemsTemplate> arrows = player.items.GetItemsWithName("Primal_Arrow");
        player.EquipItem(arrows[0], true);
        // 60 arrows make stacks of 50 and 10. With the first in the quiver, 45 come from it (5
        // left); with the second in it, one comes from that (9 left).
        player.DeleteItem("Primal_Arrow", 45);
        player.EquipItem(arrows[1], true);
        player.DeleteItem("Primal_Arrow", 1);
        Assert.Equal(new[] { 5, 9 }, arrows.Select(i => i.itemCount));
    }

    [Fact]
    public void EquippingRecomputesTheStatsFromTheItems()
    {
        // No Boot here: MyPlayer is used without a scene.
        MyPlayer player = MyPlayer.instance;
        player.AddItem("Golden_Sword", 1, "test");
        player.AddItem("Leather_Helmet", 1, "test");
        player.AddItem("Leather_Armor", 1, "test");
        player.EquipItem(player.items.GetItemWithName("Golden_Sword"), true);
        player.EquipItem(player.items.GetItemWithName("Leather_Helmet"), true);
        Assert.Equal(25f, Stat(StatEnum.ATTACK));
        Assert.Equal(110f, Stat(StatEnum.MAX_HP));
        Assert.Equal(110f, Stat(StatEnum.HP));
        Assert.Equal(5f, Stat(StatEnum.DEFENSE));
        // the armor's extra adds to every armor worn, itself included
        player.EquipItem(player.items.GetItemWithName("Leather_Armor"), true);
        // Removing the helmet takes defense from 19 to 12: its own 5 plus an extra of 2. The armor
        // alone gives 12, that is 10 plus its extra on itself.
        Assert.Equal(19f, Stat(StatEnum.DEFENSE));

        player.UnEquipItem(EquipedSlot.Head);
        Assert.Equal(100f, Stat(StatEnum.MAX_HP));
        Assert.Equal(12f, Stat(StatEnum.DEFENSE));
        player.UnEquipAll();
        // Bare hands leave an attack of 1.
        Assert.Equal(1f, Stat(StatEnum.ATTACK));
        Assert.Equal(0f, Stat(StatEnum.DEFENSE));

        // a value of at most one multiplies the stat; the first item to give the stat gives that value
        var ring = new PlayerItemsTemplate { itemInfo = new ItemTemplate { stats = new[] { new ItemStat { name = StatEnum.SPEED, value = 0.5f } } } };
        Assert.Equal(0.5f, player.stats.CalculateStats(new List<PlayerItemsTemplate> { ring })[StatEnum.SPEED]);
        // an extra for named items names them in the item's info
        var amulet = new ItemTemplate { stats_modify = new[] { new ItemStatModify { name = StatEnum.DEFENSE, value = 2f, modify = "Leather_Helmet" } } };
        string helmet = ParseObjects.instance.items.GetTemplate("Leather_Helmet").GetNameLocalization();
        Assert.EndsWith(" 2 (" + helmet + ")\n", amulet.GetExtraLocalization());
    }

    // An item whose template the data no longer has (a save of another version) leaves its slot empty.
    [Fact]
    public void AnItemWithoutItsTemplateLeavesItsSlotEmpty()
    {
        var item = new PlayerItemsTemplate();
        var slot = Slot<Survival.Interface.Game.Player.PanelPlayerSlotTemplate>();
        slot.SetTemplate(item);
        Assert.False(slot.imgIcon.gameObject.activeSelf);
        var chestSlot = Slot<Survival.Interface.Game.PlayerChest.PanelPlayerChestLeftSlotTemplate>();
        chestSlot.SetTemplate(item);
        Assert.False(chestSlot.imgIcon.gameObject.activeSelf);
    }

    // A slot as the lists make it: a toggle and a button, with its icon.
    private static T Slot<T>() where T : Survival.Interface.SlotTemplate
    {
        var go = new GameObject("Item");
        go.AddComponent<UnityEngine.UI.Toggle>();
        go.AddComponent<UnityEngine.UI.Button>();
        T slot = go.AddComponent<T>();
        slot.imgIcon = new GameObject("imgIcon").AddComponent<UnityEngine.UI.Image>();
        return slot;
    }

    [Fact]
    public void MoreThanTheBagHoldsIsDropped()
    {
        MyPlayer player = MyPlayer.instance;
        var dropped = new List<SavePlayerItems>();
        string message = null;
        Events.instance.AddListener<EventPlayerDropItem>(e => dropped.AddRange(e.items));
        Events.instance.AddListener<EventSystemMsg>(e => message = e.msg);
        // One item more than the bag holds, all offered at once. The whole lot is dropped, not
        // only the overflow.
        player.AddItem(PlayerItemsColection.ItemFoSave("Fiber", 50 * player.bag.size + 1), "test");
        Assert.Empty(player.items.Items);
        Assert.Equal(50 * player.bag.size + 1, dropped.Sum(i => i.itemCount));
        Assert.Equal("InventoryIsFull", message);
    }

    [Fact]
    public void StateIsSavedEncryptedAndReadBackTheOldCopyWhenDamaged()
    {
        string items = Path.Combine(DataPath, "data", "items.xml");
        NewGame(false);
        MyPlayer player = MyPlayer.instance;
        player.AddItem("Leather_Helmet", 1, "test");
        player.EquipItem(player.items.GetItemWithName("Leather_Helmet"), true);
        Balance.Add(Currency.GOLD, 40);
        // y of 0.01 against 0 in the check below lies within Near's 0.5.
        UserControlPerson.instance.SetPosition(new Vector3(3f, 0.01f, 4f), Quaternion.identity);
        SceneIsland.instance.saveManager.SaveSceneData();
        // SaveSceneData writes items.xml on a background thread, so the test waits for it before
        // going on.
        WaitForSave(() => File.Exists(items));
        player.AddItem("Fiber", 7, "test");
        Application.Quit();
        WaitForSave(() => File.Exists(Path.Combine(DataPath, "data", "itemsOld.xml")));
        // The file is encrypted, so no item name appears in its text, even though the Fiber was
        // added before Quit.
        Assert.DoesNotContain("Fiber", File.ReadAllText(items));

        Restart();
        Boot();
        Assert.Equal(7, Count("Fiber"));
        Assert.True(MyPlayer.instance.items.GetItemWithName("Leather_Helmet").isEquipped);
        Assert.Equal(110f, Stat(StatEnum.MAX_HP));
        Assert.Equal(40f, Balance.golds);
        Assert.True(Near(new Vector3(3f, 0f, 4f), SceneIsland.instance.player.position));

        // A damaged items.xml makes the next start read itemsOld.xml, the state from
        // SaveSceneData: the helmet, but no Fiber.
        File.WriteAllText(items, "damaged");
        Restart();
        Boot();
        Assert.Equal(0, Count("Fiber"));
        Assert.Equal(1, Count("Leather_Helmet"));
    }
}
