using System.Collections.Generic;
using Survival.Incendent;
using Survival.Quest;
using Survival.Timer;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Quests and tutorials: the quest engine, the HUD quest strip and the quest panel (UI_Controller), the
    // tutorials (UI_Tutorial), as their scenes hold them.
    public static partial class Scenes
    {
        static partial void QuestParts(string scene)
        {
            switch (scene)
            {
                case "Island_1":
                    QuestResources();
                    break;
                case "UI_Controller":
                    QuestEngine();
                    QuestStrip();
                    QuestPanel();
                    TutorialTargets();
                    break;
                case "UI_Tutorial":
                    Tutorials();
                    break;
            }
        }

        // The bush the Apple quest and its tutorial send the player to, and a tree for the tutorial's axe, among
        // the region's resources.
        private static void QuestResources()
        {
            QuestResource("Bush", 10008, 0, new Vector3(-8f, 0f, 6f));
            QuestResource("Oak", 10004, 1, new Vector3(-8f, 0f, -4f));
        }

        private static void QuestResource(string name, int typeId, int number, Vector3 position)
        {
            Transform t = Place(name, position);
            t.SetParent(Object.FindObjectOfType<SpawnResourceController>().transform, true);
            t.gameObject.tag = "Resources";
            t.gameObject.layer = LayerMask.NameToLayer("Resources");
            t.gameObject.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            var resource = t.gameObject.AddComponent<ResourceObject>();
            resource.typeId = typeId;
            resource.uniqueId = SurvivalClient.EditorHelper.SetUniqueIdResources.GetMinValue(typeId) + 1 + number;
            resource.staticMat = resource.dissolvingMat = resource.outlineMat = new Material[0];
        }

        private static void QuestEngine()
        {
            var quests = Root<SceneQuest>("SceneQuest").gameObject;
            // The checker and the quest strip with it wait inactive until the interface is loaded (SceneQuest
            // turns them on).
            Child(quests, "IncendentChecker").AddComponent<IncendentChecker>().gameObject.SetActive(false);
            Child(quests, "AtomicActionChecker").AddComponent<AtomicActionChecker>();
            Child(quests, "TimerChecker").AddComponent<TimerChecker>();
            Child(quests, "IncendentInstaller").AddComponent<IncendentInstaller>();
            // The achievements and leaderboard that the quest panel's buttons open.
            Root<GameCenter>("GameCenter");
        }

        // The quest strip on the game screen, beside the controls (the tutorial locks those alone).
        private static void QuestStrip()
        {
            GameObject strip = Child(GameObject.Find("SceneQuest").transform.Find("IncendentChecker").gameObject, "MenuQuestContainer");
            var container = strip.AddComponent<MenuQuestContainer>();
            container.AddTimePanel = QuestItem<AddTimePanel>(strip, "AddTimePanel");
            container.AddTimePanel.CurrencySprites = new Sprite[2];
            container.AddTimePanel.gameObject.SetActive(false);
            container.RepeatPanel = QuestItem<RepeatPanel>(strip, "RepeatPanel");
            container.RepeatPanel.CurrencySprites = new Sprite[2];
            container.RepeatPanel.gameObject.SetActive(false);
            var scroll = QuestItem<MainScreenQuestScroll>(strip, "MainScroll");
            scroll.adapterParams = new MainScreenQuestScroll.MyParams { scrollRect = scroll.gameObject.AddComponent<ScrollRect>() };

            GameObject box = EngineLoop.NewPrefab("MainScreenQuestBox");
            box.AddComponent<ObservablePointerClickTrigger>();
            var questBox = box.AddComponent<MainScreenQuestBox>();
            questBox.ImagePath = new StringReactiveProperty();
            questBox.Alarm = QuestItem<TimerAlarm>(box, "Alarm");
            questBox.Alarm.GlowSprites = new Sprite[] { null };
            scroll.adapterParams.prefab = (RectTransform)box.transform;
        }

        // The quest panel: its own canvas, off until the strip switches it on.
        private static void QuestPanel()
        {
            GameObject canvas = new GameObject("CanvasQuest");
            canvas.AddComponent<Canvas>();
            canvas.SetActive(false);
            var panel = QuestItem<PanelQuest>(canvas, "PanelQuest");
            panel.ButtonFolderToggles = new List<Image>();
            panel.ButtonFolderIcons = new List<Image>();
            panel.ButtonIconActiveSprites = new List<Sprite>();
            panel.ButtonIconInActiveSprites = new List<Sprite>();
            for (int i = 0; i < 3; i++)
            {
                Image tab = QuestItem<Image>(panel.gameObject, "Tab" + i);
                panel.ButtonFolderToggles.Add(tab);
                panel.ButtonFolderIcons.Add(QuestItem<Image>(tab.gameObject, "Icon"));
                panel.ButtonIconActiveSprites.Add(null);
                panel.ButtonIconInActiveSprites.Add(null);
            }

            var scroll = QuestItem<QuestMainScroll>(panel.gameObject, "MainScroll");
            scroll.gameObject.AddComponent<ObservableBeginDragTrigger>();
            scroll.gameObject.AddComponent<ObservableEndDragTrigger>();
            scroll.gameObject.AddComponent<ObservableDragTrigger>();
            scroll.adapterParams = new QuestMainScroll.MyParams { scrollRect = scroll.gameObject.AddComponent<ScrollRect>() };
            GameObject box = EngineLoop.NewPrefab("QuestBox");
            box.AddComponent<ObservablePointerClickTrigger>();
            var questBox = box.AddComponent<QuestBox>();
            questBox.ImagePath = new StringReactiveProperty();
            questBox.Alarm = QuestItem<TimerAlarm>(box, "Alarm");
            questBox.Alarm.GlowSprites = new Sprite[] { null };
            questBox.ClaimButton = QuestItem<ObservablePointerClickTrigger>(box, "ClaimButton");
            questBox.ImageClickTrigger = QuestItem<ObservablePointerClickTrigger>(box, "ImageClickTrigger");
            questBox.ProgressClickTrigger = QuestItem<ObservablePointerClickTrigger>(box, "ProgressClickTrigger");
            questBox.RewardImages = QuestRewardSlots(box, 8);
            questBox.ProgressContainer = Child(box, "ProgressContainer");
            questBox.ProgressBar = QuestItem<Image>(questBox.ProgressContainer, "ProgressBar");
            questBox.ProgressPercent = QuestItem<Text>(questBox.ProgressContainer, "ProgressPercent");
            scroll.adapterParams.prefab = (RectTransform)box.transform;

            var info = QuestItem<QuestInfoPanel>(panel.gameObject, "QuestInfoPanel");
            info.gameObject.SetActive(false);
            info.RewardImages = QuestRewardSlots(info.gameObject, 6);
            info.RewardCountText = new Text[6];
            for (int i = 0; i < 6; i++)
            {
                info.RewardCountText[i] = QuestItem<Text>(info.RewardImages[i].transform.parent.gameObject, "Count");
            }
            info.ClaimButton = QuestItem<Button>(Child(info.gameObject, "Claim"), "ClaimButton");
            info.Glow = QuestItem<ChestGlow>(info.gameObject, "Glow");
            info.Glow.Stars = new List<Image> { QuestItem<Image>(info.Glow.gameObject, "Star") };
            info.Alarm = QuestItem<TimerAlarm>(info.gameObject, "Alarm");
            info.Alarm.GlowSprites = new Sprite[] { null };
            var conditions = QuestItem<QuestConditionsScroll>(info.gameObject, "ConditionScroll");
            conditions.adapterParams = new QuestConditionsScroll.MyParams { scrollRect = conditions.gameObject.AddComponent<ScrollRect>() };
            GameObject condition = EngineLoop.NewPrefab("ConditionBox");
            var conditionBox = condition.AddComponent<ConditionBox>();
            conditionBox.Scroll = conditions;
            conditionBox.ImagePath = new StringReactiveProperty();
            conditionBox.MainText = new StringReactiveProperty();
            conditionBox.ConditionCount = new StringReactiveProperty();
            conditionBox.SkipButton = QuestItem<ObservablePointerClickTrigger>(Child(condition, "Skip"), "SkipButton");
            conditionBox.CheckImage = QuestItem<Image>(Child(condition, "Check"), "CheckImage");
            conditions.adapterParams.prefab = (RectTransform)condition.transform;

            panel.AddTimePanel = QuestItem<AddTimePanel>(panel.gameObject, "AddTimePanel");
            panel.AddTimePanel.CurrencySprites = new Sprite[2];
            panel.RepeatPanel = QuestItem<RepeatPanel>(panel.gameObject, "RepeatPanel");
            panel.RepeatPanel.CurrencySprites = new Sprite[2];
            panel.AddTimePanel.gameObject.SetActive(false);
            panel.RepeatPanel.gameObject.SetActive(false);

            var admin = QuestItem<PanelQuestAdmin>(canvas, "PanelQuestAdmin");
            admin.gameObject.SetActive(false);
            admin.QuestPagesList = new List<GameObject>();
            admin.QuestAdminPrefab = EngineLoop.NewPrefab("PanelAdminQuestPrefab").AddComponent<PanelAdminQuestPrefab>();
            admin.QuestContainerPrefab = EngineLoop.NewPrefab("AdminQuestContainer");
            admin.QuestContainerPrefab.AddComponent<AdminQuestContainer>();
        }

        // What the main tutorial hides and shows on the game screen, and the marker that leads the player to a target.
        private static void TutorialTargets()
        {
            var controller = Object.FindObjectOfType<SceneController>();
            var hud = Object.FindObjectOfType<PanelInteraction>();
            if (hud.btnAction == null) hud.btnAction = QuestItem<Button>(hud.gameObject, "btnAction");
            if (hud.Inventory == null) hud.Inventory = QuestItem<Button>(hud.gameObject, "Inventory");
            TutorialObjectStruct shown = controller.tutorialObject;
            shown.BtnAction = hud.btnAction.gameObject;
            Child(shown.BtnAction, "Icon");
            shown.btnInventory = hud.Inventory.gameObject;
            controller.tutorialObject = shown;

            // The marker shows only while the tutorial leads the player somewhere.
            var target = Root<TargetUI>("TargetUI");
            target.gameObject.SetActive(false);
            controller.targetUI = target;
            target.mainCanvas = (RectTransform)new GameObject("MainCanvas").transform;
            target.mainCanvas.sizeDelta = new Vector2(1920f, 1080f);
            target.AxeTargetPrefab = EngineLoop.NewPrefab("AxeTarget");
            target.AxeTargetPrefab.AddComponent<SpriteRenderer>();
            target.AxeAnimationSprites = new List<Sprite> { null };
            target.LeafAnimationSprites = new List<Sprite> { null };
            target.SpearAnimationSprites = new List<Sprite> { null };
        }

        // The tutorials: the gift and inventory one, and the main one on its canvas, off until the game starts.
        private static void Tutorials()
        {
            var gift = Root<global::TutorialController>("GiftTutorial");
            gift.TutorialBack = (RectTransform)Child(gift.gameObject, "TutorialBack").transform;

            var canvas = new GameObject("CanvasTutorial");
            canvas.AddComponent<Canvas>();
            GameObject main = Child(canvas, "TutorialController");
            main.SetActive(false);
            ((RectTransform)main.transform).sizeDelta = new Vector2(1920f, 1080f);
            var tutorial = main.AddComponent<Survival.Interface.Game.Tutorial.TutorialController>();
            Object.FindObjectOfType<SceneTutorial>().tutorialController = tutorial;
            tutorial.Back = (RectTransform)QuestItem<Image>(main, "Back").transform;
            tutorial.GlowEffectGameObject = QuestItem<Image>(main, "GlowEffect").gameObject;
            tutorial.GlowEffectGameObject.SetActive(false);
            tutorial.Hand = QuestItem<Survival.Interface.Game.Tutorial.HandTween>(main, "Hand");
            tutorial.TextBack = QuestItem<Image>(main, "TextBack").gameObject;
            tutorial.Description = QuestItem<Text>(tutorial.TextBack, "Description");
            tutorial.TextBackButton = QuestItem<Button>(tutorial.TextBack, "TextBackButton");
            tutorial.TextBackNext = QuestItem<TutorialNextStepPanel>(main, "TextBackNext");
            tutorial.TextBackNext.RectTransform = (RectTransform)tutorial.TextBackNext.transform;
            tutorial.DescriptionNext = QuestItem<Text>(tutorial.TextBackNext.gameObject, "DescriptionNext");
            tutorial.TextBackNext.gameObject.SetActive(false);
            tutorial.MessagePanel = TutorialMessage(main, "MessagePanel");
            tutorial.SmallMessagePanel = TutorialMessage(main, "SmallMessagePanel");
            tutorial.GoalSlider = QuestItem<Slider>(main, "GoalSlider");
            tutorial.GoalText = QuestItem<Text>(tutorial.GoalSlider.gameObject, "GoalText");
            tutorial.GiftTutorial = QuestItem<YesNoDinoTutorial>(main, "GiftTutorial").gameObject;
            tutorial.GiftTutorial.SetActive(false);
        }

        private static TutorialMessagePanel TutorialMessage(GameObject parent, string name)
        {
            var panel = QuestItem<TutorialMessagePanel>(parent, name);
            panel.Message = QuestItem<Text>(panel.gameObject, "Message");
            panel.gameObject.SetActive(false);
            return panel;
        }

        // Reward icons, each on a back image as the list's layout has them.
        private static Image[] QuestRewardSlots(GameObject parent, int count)
        {
            var images = new Image[count];
            for (int i = 0; i < count; i++)
            {
                images[i] = QuestItem<Image>(QuestItem<Image>(parent, "Reward" + i).gameObject, "Icon");
            }
            return images;
        }

        private static T QuestItem<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }
    }
}
