/*
 * Plays the game's tutorials through its own controls and checks the step after each action. Each
 * test starts a new game. The tests then act through Tap and Do, let game time pass with Run, and
 * read the step enums from the player's tutorial manager. PlayToTheTree is shared by two tests and
 * leaves the main tutorial at the tree. The last test quits, waits for the save file, restarts and
 * continues, and then checks that the steps survived.
 */
using System.Linq;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using Xunit;

// The tutorials: the main one (camera, moving, crafting an axe, the fast slot, a tree, building), the quest
// tutorial of the Apple quest, and the gift and inventory tutorial, played through the game's own controls.
public class TutorialTests : GameTest
{
    /// <summary>
    /// Read anew on each use rather than cached, so after Restart and Boot the test reads whichever
    /// player instance then exists.
    /// </summary>
    private static TutorialManager Tutorial
    {
        get { return MyPlayer.instance.tutorial; }
    }

    /// <summary>
    /// Taps and then runs one second of game time, so the tutorial can react before the next
    /// assertion reads its step.
    /// </summary>
    private void Do(string target, params string[] args)
    {
        Tap(target, args);
        Run(1f);
    }

    // The main tutorial from the first step until the player is to find the tree.
    private void PlayToTheTree()
    {
        Random.InitState(2); // draws by which the oak gives the axe its fibers and the tree stands till its step
        Assert.Equal(TutorialSteps.CameraMovement, Tutorial.TutorialStep);
        // Rotating the camera by the given arguments is what moves the tutorial on from
        // CameraMovement.
        Do("ThirdPersonCameraController.Rotate", "30", "0");
        Assert.Equal(TutorialSteps.PlayerMovement, Tutorial.TutorialStep);
        WalkTo("Oak");
        Assert.Equal(TutorialSteps.OpenInventory1, Tutorial.TutorialStep);
        Do("PanelInteraction.OpenInventory");
        Assert.Equal(TutorialSteps.OpenCraft, Tutorial.TutorialStep);
        // Tap takes only strings, so the tab and item type enums are passed as their integer
        // values.
        Do("PanelOption.ChangeToggle", ((int)OptionTabs.Craft).ToString());
        Do("PanelCraft.SelectType", ((int)ItemInventoryType.Weapon).ToString());
        Assert.Equal(TutorialSteps.ResourcesForAxe, Tutorial.TutorialStep);
        Do("TutorialMessagePanel.OnButtonClick");
        Assert.Equal(TutorialSteps.CraftAxe, Tutorial.TutorialStep);

        // The axe wants three fibers: the player closes the bag, cuts them from the oak and crafts it.
        Do("PanelOption.Hide");
        GatherUntil(() => Count("Fiber") >= 3);
        // Hiding the panel dropped the craft view, so the tab and the Weapon type are selected
        // again before the recipe.
        Do("PanelInteraction.OpenInventory");
        Do("PanelOption.ChangeToggle", ((int)OptionTabs.Craft).ToString());
        Do("PanelCraft.SelectType", ((int)ItemInventoryType.Weapon).ToString());
        // Index 0 is the first recipe under Weapon, which the test relies on being the axe.
        Do("PanelCraft.SelectRecipe", "0");
        Do("PanelCraft.BtnCraftClick");
        Assert.Equal(TutorialSteps.CraftInfo, Tutorial.TutorialStep);
        Do("TutorialMessagePanel.OnButtonClick");
        Do("PanelOption.ChangeToggle", ((int)OptionTabs.Bag).ToString());
        Assert.Equal(TutorialSteps.AxeToFastSlot, Tutorial.TutorialStep);
        var bag = Object.FindObjectOfType<Survival.Interface.Game.Inventory.PanelInventory>();
        // The slot is the one the tutorial highlights: the highlight image's parent's sibling
        // index is taken as the slot index, so no slot number is fixed here.
        Do("PanelInventory.SelectSlot", bag.GetSelectedTutorialImage().parent.GetSiblingIndex().ToString());
        Do("PanelInventory.BtnFastSlotClick");
        Assert.Equal(TutorialSteps.CloseInventory1, Tutorial.TutorialStep);
        Do("PanelOption.Hide");
        Assert.Equal(TutorialSteps.UseAxeFromFastSlot, Tutorial.TutorialStep);
        WalkTo("Tree");
        Do("PanelInteraction.BtnActionClick");
        // The step is FindTree right after the action, and the three seconds that follow carry it
        // on to CutTree, which both callers assert.
        Assert.Equal(TutorialSteps.FindTree, Tutorial.TutorialStep);
        Run(3f);
    }

    [Fact]
    public void ANewGameRunsTheMainTutorialStepByStepToItsEnd()
    {
        NewGame(false);
        PlayToTheTree();
        Assert.Equal(TutorialSteps.CutTree, Tutorial.TutorialStep);
        // Cuts until the step leaves CutTree, however many hits that takes.
        GatherUntil(() => Tutorial.TutorialStep != TutorialSteps.CutTree);
        Assert.Equal(TutorialSteps.ResourcesInfo, Tutorial.TutorialStep);
        // Tap is used instead of Do so only 0.2 s passes; a full second would miss the moments the
        // hand is sampled at.
        Tap("TutorialMessagePanel.OnButtonClick");
        Run(0.2f);
        // The hand shows the build button: pressed while it moves, from the start.
        var hand = Object.FindObjectOfType<HandTween>();
        Vector2 at = hand.Hand.anchoredPosition;
        Run(0.2f);
        Assert.Equal(hand.PressSprite, hand.HandImage.sprite);
        // The two positions are 0.2 s apart, so the hand must have moved in that time.
        Assert.NotEqual(at, hand.Hand.anchoredPosition);
        Run(0.6f);
        Do("JoystickController.BuildClick");
        Assert.Equal(TutorialSteps.HouseFilter, Tutorial.TutorialStep);
        Do("CanvasTutorial/TutorialController/TextBack/Description"); // a tap anywhere goes on
        // The second build press after the filter hint leads to the closing message.
        Do("JoystickController.BuildClick");
        Assert.Equal(TutorialSteps.GoodLuck, Tutorial.TutorialStep);
        Do("TutorialMessagePanel.OnButtonClick");

        Assert.Equal(TutorialSteps.End, Tutorial.TutorialStep);
        // The end of the main tutorial also sets tutorialQuest and shows the joystick panel.
        Assert.True(Tutorial.tutorialQuest);
        Assert.True(SceneController.instance.tutorialObject.panelJoystick.activeInHierarchy);
    }

    [Fact]
    public void WalkingAwayFromTheTreeSendsTheTutorialBackToFindingIt()
    {
        NewGame(false);
        PlayToTheTree();
        Assert.Equal(TutorialSteps.CutTree, Tutorial.TutorialStep);

        // Leaving the tree's area turns CutTree back into FindTree.
        WalkTo("Bush");
        Assert.Equal(TutorialSteps.FindTree, Tutorial.TutorialStep);
        WalkTo("Tree");
        // Two seconds back at the tree are enough for the step to become CutTree again.
        Run(2f);
        Assert.Equal(TutorialSteps.CutTree, Tutorial.TutorialStep);
    }

    [Fact]
    public void TheAppleQuestTutorialRunsWhenItsQuestStarts()
    {
        NewGame(false);
        // The Apple quest tutorial already waits at its first step before the main tutorial is
        // skipped.
        Assert.Equal(AppleQuestTutorialStep.PressQuestMenu, Tutorial.AppleQuestTutorialStep);
        Do("TutorialController.SkipTutorial");

        Do("SceneQuest/IncendentChecker/MenuQuestContainer/OpenMenuButton");
        Assert.Equal(AppleQuestTutorialStep.SelectQuestInfo, Tutorial.AppleQuestTutorialStep);
        Do("CanvasQuest/PanelQuest/MainScroll/[quest_001]");
        // Each NextStep tap passes one info panel, and two of them reach CloseQuest.
        Do("TutorialNextStepPanel.NextStep");
        Do("TutorialNextStepPanel.NextStep");
        Assert.Equal(AppleQuestTutorialStep.CloseQuest, Tutorial.AppleQuestTutorialStep);
        Do("PanelQuest.Hide");
        Assert.Equal(AppleQuestTutorialStep.Progress, Tutorial.AppleQuestTutorialStep);

        WalkTo("Bush");
        GatherUntil(() => Count("Leaf") >= 3);
        // Extra time lets the leaves register as quest progress before the step is read.
        Run(2f);
        Assert.Equal(AppleQuestTutorialStep.PressArrow, Tutorial.AppleQuestTutorialStep);
        Do("SceneQuest/IncendentChecker/MenuQuestContainer/OpenScrollButton");
        Do("SceneQuest/IncendentChecker/MenuQuestContainer/MainScroll/[quest_001]");
        Assert.Equal(AppleQuestTutorialStep.ClaimReward, Tutorial.AppleQuestTutorialStep);
        Do("CanvasQuest/PanelQuest/QuestInfoPanel/Claim/ClaimButton");
        Do("TutorialNextStepPanel.NextStep");
        Assert.Equal(AppleQuestTutorialStep.End, Tutorial.AppleQuestTutorialStep);
    }

    [Fact]
    public void TheGiftTutorialGivesItsGift()
    {
        NewGame(false);
        // global:: names the top-level TutorialController and its own nested TutorialSteps, not
        // the TutorialSteps from the imported namespace.
        Assert.Equal(global::TutorialController.TutorialSteps.GiftAndJoystic, global::TutorialController.instance.TutorialStep);

        Do("PanelInteraction.OnGiftClick");
        Do("RewardPanel.ClaimReward");
        // Claiming the gift puts 100 DodoEgg into the inventory.
        Assert.Equal(100, Count("DodoEgg"));
        Do("PanelInteraction.OpenInventory");
        Assert.Equal(global::TutorialController.TutorialSteps.DinoInventory, global::TutorialController.instance.TutorialStep);
    }

    [Fact]
    public void TheTutorialIsSkipped()
    {
        NewGame(false);
        // The joystick panel stays hidden while the main tutorial runs.
        Assert.False(SceneController.instance.tutorialObject.panelJoystick.activeInHierarchy);

        Do("TutorialController.SkipTutorial");
        Assert.Equal(TutorialSteps.End, Tutorial.TutorialStep);
        Assert.True(SceneController.instance.tutorialObject.panelJoystick.activeInHierarchy);
        Assert.True(SceneController.instance.tutorialObject.PanelSliders.activeInHierarchy);
    }

    [Fact]
    public void TheTutorialsProgressIsKeptOverASaveAndLoad()
    {
        NewGame(false);
        Do("TutorialController.SkipTutorial");
        Do("SceneQuest/IncendentChecker/MenuQuestContainer/OpenMenuButton");
        // Quitting starts the save, and the test polls until tutorial.xml exists before
        // restarting.
        Application.Quit();
        WaitForSave(() => System.IO.File.Exists(DataPath + "/data/tutorial.xml"));

        Restart();
        Boot();
        Do("PanelMenu.BtnContinueClick");
        Assert.True(Tutorial.tutorialQuest);
        Assert.Equal(TutorialSteps.End, Tutorial.TutorialStep);
        // SelectQuestInfo is the step reached by pressing the quest menu before the quit, so the
        // Apple quest step was saved too.
        Assert.Equal(AppleQuestTutorialStep.SelectQuestInfo, Tutorial.AppleQuestTutorialStep);
        Assert.True(SceneController.instance.tutorialObject.panelJoystick.activeInHierarchy);
    }
}
