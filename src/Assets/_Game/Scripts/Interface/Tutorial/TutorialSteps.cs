/*
 * Names the tutorial tracks and their ordered steps. TutorialStage selects which track a button
 * advances. Each step enum lists one track's steps, with None = -1 first and End last, so the real
 * steps count up from 0.
 */
namespace Survival.Interface.Game.Tutorial
{
    public enum TutorialStage
    {
        Main,
        Apple,
        Energy,
        Rope,
        Bonfire,
        Hunt,
        Dino
    }

    /// <summary>
    /// Order matters here, because TutorialManager.isEnable compares steps by range. A step
    /// inserted before CameraMovement or after GoodLuck would count as tutorial-off.
    /// </summary>
    public enum TutorialSteps
    {
        None = -1,

        CameraMovement = 0,
        PlayerMovement,

        OpenInventory1,
        OpenCraft,
        SwitchToWeaponCategiry,
        ResourcesForAxe,
        CraftAxe,
        CraftInfo,
        GoToInventory,

        AxeToFastSlot,
        CloseInventory1,
        UseAxeFromFastSlot,
        FindTree,

        CutTree,
        ResourcesInfo,

        BuilderMode,
        HouseFilter,
        ExitBuilderMode,

        /// <summary>
        /// GoodLuck is the last step that counts as active. End follows it and turns the main
        /// tutorial off.
        /// </summary>
        GoodLuck,

        End
    }

    public enum AppleQuestTutorialStep
    {
        None = -1,
        PressQuestMenu,
        SelectQuestInfo,
        QuestConditionInfo,
        QuestRewardInfo,
        CloseQuest,
        Progress,
        PressArrow,
        PressQuestIcon,
        ClaimReward,
        FinalStep,
        End,
    }

    public enum EnergyQuestTutorialStep
    {
        None = -1,
        LowEnergy,
        OpenQuest,
        AcceptQuest,
        Progress,
        ClaimReward,
        End,
    }

    public enum RopeQuestTutorialStep
    {
        None = -1,
        Prepare,
        Progress,
        End,
    }

    public enum BonfireQuestTutorialStep
    {
        None = -1,
        Progress,
        LetsMakeFire,
        CloseInventory,
        BuildMode,
        BonfireMenu,
        SelectBonfire,
        FindPlace,
        CloseBuildingMode,
        Final,
        End,
    }

    public enum HuntQuestTutorialStep
    {
        None = -1,
        Progress,
        OpenInventory,
        ResourcesInfo,
        EggsInfo,
        CloseMenu,
        End,
    }
    
    public enum DinoQuestTutorialStep
    {
        None = -1,
        OpenDinoMenu,
        SelectGalimim,
        TameGalimim,
        CallGalimim,
        CloseMenu,
        MountInfo,
        MountUp,
        PetInfo,
        End,
    }
    

    public enum GlowTarget
    {
        InventorySlot,
        PetButton,
        CraftButton,
        Instruments,
        InventoryButton,
        TabOptionSlot,
        AxeSlot,
        Apple,
        Rope,
        InventoryMenu
    }
}
