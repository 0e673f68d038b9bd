/*
 * XML snapshot of the tutorial progress kept in TutorialManager. The TutorialManager constructor
 * copies its nine values in, and GetTutorial builds a new manager from them.
 * LoadFromPersistentData and SaveCurrentTutorial move the snapshot to and from data/tutorial,
 * keeping a backup on save. Every value is an attribute on the root element, so any attribute
 * missing from an older file keeps the initializer shown here.
 */
using System;
using System.Xml.Serialization;
using Survival.Interface.Game.Tutorial;

namespace Survival.Save
{
    // Прогресс обучения и обучающих квестов (data/tutorial)
    [Serializable]
    [XmlRoot("save_tutorial")]
    public class SaveTutorial
    {
        private const string ROOT = "save_tutorial";
        private const string PATH = "data/tutorial";

        [XmlAttribute("step")]
        public TutorialSteps TutorialStep = TutorialSteps.None;
        /// <summary>
        /// Apple and dino quests default to End, while the other quests default to None.
        /// </summary>
        [XmlAttribute("apple")]
        public AppleQuestTutorialStep AppleQuestTutorialStep = AppleQuestTutorialStep.End;
        [XmlAttribute("energy")]
        public EnergyQuestTutorialStep EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;
        [XmlAttribute("rope")]
        public RopeQuestTutorialStep RopeQuestTutorialStep = RopeQuestTutorialStep.None;
        [XmlAttribute("bonfire")]
        public BonfireQuestTutorialStep BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;
        [XmlAttribute("hunt")]
        public HuntQuestTutorialStep HuntQuestTutorialStep = HuntQuestTutorialStep.None;
        [XmlAttribute("dino")]
        public DinoQuestTutorialStep DinoQuestTutorialStep = DinoQuestTutorialStep.End;
        [XmlAttribute("quest")]
        public bool tutorialQuest;
        [XmlAttribute("quest_first_look")]
        public bool QuestFirstLook;

        /// <summary>
        /// XmlSerializer needs this constructor, and it keeps the defaults above.
        /// </summary>
        public SaveTutorial()
        {
        }

        /// <summary>
        /// This is a field-by-field copy. A step added to TutorialManager must also be added here,
        /// in GetTutorial and as an attribute, or it will not be saved.
        /// </summary>
        public SaveTutorial(TutorialManager tutorial)
        {
            TutorialStep = tutorial.TutorialStep;
            AppleQuestTutorialStep = tutorial.AppleQuestTutorialStep;
            EnergyQuestTutorialStep = tutorial.EnergyQuestTutorialStep;
            RopeQuestTutorialStep = tutorial.RopeQuestTutorialStep;
            BonfireQuestTutorialStep = tutorial.BonfireQuestTutorialStep;
            HuntQuestTutorialStep = tutorial.HuntQuestTutorialStep;
            DinoQuestTutorialStep = tutorial.DinoQuestTutorialStep;
            tutorialQuest = tutorial.tutorialQuest;
            QuestFirstLook = tutorial.QuestFirstLook;
        }

        public TutorialManager GetTutorial()
        {
            // Each call returns a new manager. The caller must keep it, and later changes to it do
            // not reach this snapshot.
            TutorialManager tutorial = new TutorialManager();
            tutorial.TutorialStep = TutorialStep;
            tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep;
            tutorial.EnergyQuestTutorialStep = EnergyQuestTutorialStep;
            tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep;
            tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep;
            tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep;
            tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep;
            tutorial.tutorialQuest = tutorialQuest;
            tutorial.QuestFirstLook = QuestFirstLook;
            return tutorial;
        }

        public static SaveTutorial LoadFromPersistentData()
        {
            return SaveFile.Load<SaveTutorial>(ROOT, PATH);
        }

        public static void SaveCurrentTutorial(SaveTutorial tutorial)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, tutorial, PATH);
        }
    }
}
