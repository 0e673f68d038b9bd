using UnityEngine;
using Xunit;

// The player on the game screen: the stick and the jump button, swimming and diving, hunger, the bag's quick
// slot, a craft place, the HP bar's quick use; and the mistake the craft screen checks.
public class CharacterTests : GameTest
{
    /// <summary>
    /// Read anew on each use, so every check sees where the player stands after the last Run.
    /// </summary>
    private static Vector3 Position
    {
        get { return SceneIsland.instance.player.position; }
    }

    [Fact]
    public void WalksWithTheStickAndJumps()
    {
        NewGame(true);
        // A drag of "0,100" pushes the stick straight up, which walks the player along +z; two
        // seconds of it must cover more than 2 units.
        Tap("Joystick.OnDrag", "0,100");
        Run(2);
        Assert.True(Position.z > 2f, "walked " + Position);
        Tap("UserControlPerson.JumpClick");
        Run(0.3f);
        Assert.True(Position.y > 1f, "jumped " + Position);
        // Releasing the stick and waiting two seconds lets the jump land; the player must be back
        // within 0.05 of the ground at y = 0.
        Tap("Joystick.OnPointerUp", "0,0");
        Run(2);
        Assert.InRange(Position.y, 0f, 0.05f);
    }

    [Fact]
    public void UnderWaterOxygenFallsThenHp()
    {
        NewGame(true);
        // Running is switched on so that eight seconds along +z reach the lake.
        Tap("UserControlPerson.RunClick");
        Tap("Joystick.OnDrag", "0,100");
        Run(8);
        Tap("Joystick.OnPointerUp", "0,0");
        ThirdPersonCharacter character = UserControlPerson.instance.m_Character;
        Assert.True(character.onWater, "swims in the lake " + Position);
        Assert.DoesNotContain("PanelUnderwater", Screen());

        // The dive button is held for one second and then released. Ten seconds under water should
        // take oxygen from 100 to about 90, with five points of slack either way.
        Tap("PanelInteraction.BtnMoveDownPointerDown");
        Run(1);
        Tap("PanelInteraction.BtnMovePointerUp");
        Run(10);
        Assert.True(character.inWater);
        Assert.InRange(Stat(StatEnum.OXYGEN), 85f, 95f);
        Assert.Contains("PanelUnderwater/DarkPanel", Screen());
        // After 95 more seconds, oxygen is gone and HP has started to fall. The range only asks
        // that HP has dropped and that the player is still alive.
        Run(95);
        Assert.Equal(0f, Stat(StatEnum.OXYGEN));
        Assert.InRange(Stat(StatEnum.HP), 50f, 99f);
    }

    [Fact]
    public void HungerDrainsFoodThenHp()
    {
        NewGame(true);
        float food = Stat(StatEnum.FOOD);
        Run(30);
        // Food drains about 10 points in 30 seconds, one point every three seconds, with one point
        // of slack each way. HP is untouched while any food is left.
        Assert.InRange(Stat(StatEnum.FOOD), food - 11f, food - 9f);
        Assert.Equal(100f, Stat(StatEnum.HP));
        // This leaves exactly 1 food, which is gone early in the next ten seconds; the rest of
        // that time comes off HP.
        MyPlayer.instance.AddFood(1f - Stat(StatEnum.FOOD));
        Run(10);
        Assert.Equal(0f, Stat(StatEnum.FOOD));
        Assert.InRange(Stat(StatEnum.HP), 90f, 99f);
        // Carriage returns are stripped so the line matches whatever line endings the screen dump
        // uses.
        Assert.Contains("PanelSliders/FoodBar: Image FoodBar 0\n", Screen().Replace("\r", ""));
    }

    [Fact]
    public void EquipsAWeaponFromTheBagAndTakesItOff()
    {
        NewGame(true);
        ThirdPersonCharacter character = UserControlPerson.instance.m_Character;
        Tap("PanelSliderMenu.OpenInventory");
        // The axe's slot is found by name, so the test does not depend on the order of the
        // starting bag.
        int axe = MyPlayer.instance.items.Items.FindIndex(i => i.itemInfo.itemName == "Primal_Axe");
        Tap("PanelInventory.SelectSlot", axe.ToString());
        // One button toggles the quick slot: the first tap equips the axe (attack 5, WeaponType
        // 2), the second takes it off again (attack 1, WeaponType 0).
        Tap("PanelInventory.BtnFastSlotClick");
        Run(1);
        Assert.Equal(5f, Stat(StatEnum.ATTACK));
        Assert.Equal(2f, character.m_Animator.GetFloat("WeaponType"));
        Assert.NotNull(character.EquipmentController.rightHand.Find("Primal_Axe"));

        Tap("PanelInventory.BtnFastSlotClick");
        Run(1);
        Assert.Equal(1f, Stat(StatEnum.ATTACK));
        Assert.Equal(0f, character.m_Animator.GetFloat("WeaponType"));
        Assert.Null(character.EquipmentController.rightHand.Find("Primal_Axe"));
    }

    [Fact]
    public void CraftsAtTheTannery()
    {
        NewGame(true);
        MyPlayer.instance.AddItem("Rope", 2, "test");
        MyPlayer.instance.AddItem("Leaf", 5, "test");
        // A second and a half down the stick from spawn brings the tannery within reach of the
        // action button.
        Walk("0,-100", 1.5f);
        Run(0.5f);
        Tap("PanelInteraction.BtnActionClick");
        Run(0.5f);
        Assert.True(SceneOption.instance.panelCraft.isActiveAndEnabled);
        Assert.Contains("CraftPlaceHeader/textName: Text \"Tannery\"", Screen());

        // The tannery's first recipe is the leather helmet, and it uses up all 2 rope and 5 leaf.
        Tap("PanelCraft.SelectRecipe", "0");
        Tap("PanelCraft.BtnCraftClick");
        Assert.Equal(1, Count("Leather_Helmet"));
        Assert.Equal(0, Count("Rope"));
        Assert.Equal(0, Count("Leaf"));
    }

    [Fact]
    public void CraftingWithoutAnIngredientIsRefused()
    {
        NewGame(true);
        MyPlayer.instance.AddItem("Fiber", 3, "test");
        Tap("PanelSliderMenu.OpenCraft");
        // SelectRecipe takes an index into the recipe list, so the pickaxe is looked up by name.
        int pickaxe = System.Array.FindIndex(ParseObjects.instance.recipes.Recipes, r => r.recipe_name == "Primal_Pickaxe");
        Tap("PanelCraft.SelectRecipe", pickaxe.ToString());
        // The craft button is disabled, and tapping it anyway changes nothing: only the starting
        // pickaxe remains, and the 3 fiber are kept.
        Assert.False(SceneOption.instance.panelCraft.CraftButton.interactable);
        Tap("PanelCraft.BtnCraftClick");
        Assert.Equal(1, Count("Primal_Pickaxe"));
        Assert.Equal(3, Count("Fiber"));
    }

    [Fact]
    public void ACraftedTorchShowsItsIconInTheBag()
    {
        NewGame(true);
        MyPlayer.instance.AddItem("Fiber", 1, "test");
        MyPlayer.instance.AddItem("Leaf", 1, "test");
        Tap("PanelSliderMenu.OpenCraft");
        // The fourth recipe of the craft menu is the torch, made from the one fiber and one leaf
        // added above.
        Tap("PanelCraft.SelectRecipe", "3");
        Tap("PanelCraft.BtnCraftClick");
        // The craft screen is closed first so that the screen dump shows the bag.
        Tap("PanelOption.Hide");
        Tap("PanelInteraction.OpenInventory");
        Assert.Contains("/imgIcon: Image Torch", Screen());
    }

    [Fact]
    public void QuickUsesAnAppleFromTheHpBar()
    {
        NewGame(true);
        MyPlayer.instance.AddItem("Apple", 2, "test");
        // HP goes from 100 to 40, which the bar shows as 0.4. One apple then brings HP to 45 and
        // leaves one of the two apples.
        MyPlayer.instance.AddHP("hit", -60f);
        Assert.Contains("PanelSliders/HPBar: Image HPBar 0.4", Screen());
        Tap("SlidersController.AddHPButton");
        Assert.Equal(45f, Stat(StatEnum.HP));
        Assert.Equal(1, Count("Apple"));
    }
}
