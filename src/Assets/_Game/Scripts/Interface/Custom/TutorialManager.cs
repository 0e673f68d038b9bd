/*
 * Holds tutorial progress: the main step, one step field for each quest tutorial, and flags read
 * by other code. isEnable is true only when no quest tutorial is running and the main step lies
 * between CameraMovement and GoodLuck inclusive. This means None and End both count as off.
 */
using Survival;
using Survival.Interface.Game.Tutorial;


public class TutorialManager
{
    public int tutorialStep = -1;
    public TutorialSteps TutorialStep = TutorialSteps.None;

    public AppleQuestTutorialStep AppleQuestTutorialStep = AppleQuestTutorialStep.End;
    public EnergyQuestTutorialStep EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;
    public RopeQuestTutorialStep RopeQuestTutorialStep = RopeQuestTutorialStep.None;
    public BonfireQuestTutorialStep BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;
    public HuntQuestTutorialStep HuntQuestTutorialStep = HuntQuestTutorialStep.None;
    public DinoQuestTutorialStep DinoQuestTutorialStep = DinoQuestTutorialStep.End;
    public bool tutorialQuest;

    public ResourceAddItem neadItem;
    public int SelectItemId;

    public bool isEnable => !tutorialQuest && TutorialStep >= TutorialSteps.CameraMovement && TutorialStep <= TutorialSteps.GoodLuck;

    public bool CanSkip;

    public bool CanBreakStep;

    public bool CloseInventory;
    public bool OpenInventory;
    public bool QuestFirstLook;
}
