/*
 * Sets up the quest, quest-screen and tutorial objects for each scene as it loads. QuestParts
 * picks the work by scene name: Island_1 gets the quest bush and tree, UI_Controller gets the
 * quest engine, HUD strip, quest panel and tutorial targets, and UI_Tutorial gets the tutorials.
 * Any other scene gets nothing from this part. Within UI_Controller the order matters: QuestStrip
 * finds the SceneQuest root and its IncendentChecker child by name, so QuestEngine must run before
 * it. The list items (quest box, quest entry, condition) are built once as prefabs, and each
 * scroll adapter takes one as its item template.
 */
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
                // Only this region gets the quest bush and tree; other regions are left as they
                // are.
                case "Island_1":
                    QuestResources();
                    break;
                // QuestEngine must come first, because QuestStrip looks up the objects it creates.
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
        // the region's resources, over 10 m from the houses the host places, so that they grow back.
        private static void QuestResources()
        {
            // FindObjectOfType returns the first active SpawnResourceController in the loaded
            // scenes, and both resources are added to that one.
            var resources = Object.FindObjectOfType<SpawnResourceController>();
            // The bush is 14 m across and 9 m along from the tannery at (0, 0, -3) that
            // CharacterWorld places, which is √277 ≈ 16.6 m away.
            FightResource(resources, "Bush", 10008, 1, new Vector3(-14f, 0f, 6f));
            // The oak is 14 m across and 3 m along from the tannery, which is √205 ≈ 14.3 m away,
            // so both resources are over 10 m from it.
            FightResource(resources, "Oak", 10004, 2, new Vector3(-14f, 0f, -6f));
        }

        private static void QuestEngine()
        {
            // Every checker and the installer are children of this SceneQuest root, and QuestStrip
            // reaches the strip's parent through it by name.
            var quests = Root<SceneQuest>("SceneQuest").gameObject;
            // The checker and the quest strip with it wait inactive until the interface is loaded (SceneQuest
            // turns them on).
            Child(quests, "IncendentChecker").AddComponent<IncendentChecker>().gameObject.SetActive(false);
            // Unlike the IncendentChecker, these three children stay active from the start.
            Child(quests, "AtomicActionChecker").AddComponent<AtomicActionChecker>();
            Child(quests, "TimerChecker").AddComponent<TimerChecker>();
            Child(quests, "IncendentInstaller").AddComponent<IncendentInstaller>();
            // The achievements and leaderboard that the quest panel's buttons open.
            Root<GameCenter>("GameCenter");
        }

        // The quest strip on the game screen, beside the controls (the tutorial locks those alone).
        private static void QuestStrip()
        {
            // GameObject.Find only sees active objects, so the SceneQuest root must be active
            // here. Transform.Find also reaches the inactive IncendentChecker child. The strip
            // hangs under that checker, so it stays hidden until the checker is switched on.
            GameObject strip = Child(GameObject.Find("SceneQuest").transform.Find("IncendentChecker").gameObject, "MenuQuestContainer");
            var container = strip.AddComponent<MenuQuestContainer>();
            container.AddTimePanel = Part<AddTimePanel>(strip, "AddTimePanel");
            // Each currency sprite array gets two slots, both left empty.
            container.AddTimePanel.CurrencySprites = new Sprite[2];
            container.AddTimePanel.gameObject.SetActive(false);
            container.RepeatPanel = Part<RepeatPanel>(strip, "RepeatPanel");
            container.RepeatPanel.CurrencySprites = new Sprite[2];
            container.RepeatPanel.gameObject.SetActive(false);
            var scroll = Part<MainScreenQuestScroll>(strip, "MainScroll");
            // The adapter params are created with the scroll's own ScrollRect; their item template
            // is filled in below, once the box prefab exists.
            scroll.adapterParams = new MainScreenQuestScroll.MyParams { scrollRect = scroll.gameObject.AddComponent<ScrollRect>() };

            // Built once as a prefab. The strip's scroll takes its RectTransform as the template
            // for every quest entry it lists.
            GameObject box = EngineLoop.NewPrefab("MainScreenQuestBox");
            box.AddComponent<ObservablePointerClickTrigger>();
            var questBox = box.AddComponent<MainScreenQuestBox>();
            questBox.ImagePath = new StringReactiveProperty();
            questBox.Alarm = Part<TimerAlarm>(box, "Alarm");
            questBox.Alarm.GlowSprites = new Sprite[] { null };
            // A timed quest's time shows on its own back, hidden with it.
            questBox.TimerBack = Child(box, "TimerBack");
            // The timer text is a child of TimerBack, so hiding the back also hides the text.
            questBox.TimerText = Part<Text>(questBox.TimerBack, "TimerText");
            scroll.adapterParams.prefab = (RectTransform)box.transform;
        }

        // The quest panel: its own canvas, off until the strip switches it on.
        private static void QuestPanel()
        {
            // The quest panel and the admin panel both live on this canvas, and the whole canvas
            // starts switched off.
            GameObject canvas = CanvasRoot("CanvasQuest");
            canvas.SetActive(false);
            var panel = Part<PanelQuest>(canvas, "PanelQuest");
            panel.ButtonFolderToggles = new List<Image>();
            panel.ButtonFolderIcons = new List<Image>();
            panel.ButtonIconActiveSprites = new List<Sprite>();
            panel.ButtonIconInActiveSprites = new List<Sprite>();
            // Each tab adds exactly one entry to each of the four lists, so index i names the same
            // tab in all of them. For example, Tab1's image, its icon and its two sprite entries
            // all sit at index 1.
            for (int i = 0; i < 3; i++)
            {
                Image tab = Part<Image>(panel.gameObject, "Tab" + i);
                panel.ButtonFolderToggles.Add(tab);
                panel.ButtonFolderIcons.Add(Part<Image>(tab.gameObject, "Icon"));
                panel.ButtonIconActiveSprites.Add(null);
                panel.ButtonIconInActiveSprites.Add(null);
            }

            var scroll = Part<QuestMainScroll>(panel.gameObject, "MainScroll");
            // The scroll gets pointer-drag triggers for drag start, drag end and the drag itself.
            scroll.gameObject.AddComponent<ObservableBeginDragTrigger>();
            scroll.gameObject.AddComponent<ObservableEndDragTrigger>();
            scroll.gameObject.AddComponent<ObservableDragTrigger>();
            scroll.adapterParams = new QuestMainScroll.MyParams { scrollRect = scroll.gameObject.AddComponent<ScrollRect>() };
            GameObject box = EngineLoop.NewPrefab("QuestBox");
            box.AddComponent<ObservablePointerClickTrigger>();
            var questBox = box.AddComponent<QuestBox>();
            questBox.ImagePath = new StringReactiveProperty();
            questBox.Alarm = Part<TimerAlarm>(box, "Alarm");
            questBox.Alarm.GlowSprites = new Sprite[] { null };
            questBox.TimerText = Part<Text>(questBox.Alarm.gameObject, "TimerText");
            questBox.ClaimButton = Part<ObservablePointerClickTrigger>(box, "ClaimButton");
            questBox.ImageClickTrigger = Part<ObservablePointerClickTrigger>(box, "ImageClickTrigger");
            questBox.ProgressClickTrigger = Part<ObservablePointerClickTrigger>(box, "ProgressClickTrigger");
            // A quest box shows eight reward icons, Reward0 to Reward7.
            questBox.RewardImages = QuestRewardSlots(box, 8);
            questBox.ProgressContainer = Child(box, "ProgressContainer");
            questBox.ProgressBar = Part<Image>(questBox.ProgressContainer, "ProgressBar");
            questBox.ProgressPercent = Part<Text>(questBox.ProgressContainer, "ProgressPercent");
            scroll.adapterParams.prefab = (RectTransform)box.transform;

            var info = Part<QuestInfoPanel>(panel.gameObject, "QuestInfoPanel");
            info.gameObject.SetActive(false);
            // The info panel shows six reward icons.
            info.RewardImages = QuestRewardSlots(info.gameObject, 6);
            info.RewardCountText = new Text[6];
            for (int i = 0; i < 6; i++)
            {
                // QuestRewardSlots puts each icon under its "Reward" back, so the icon's parent is
                // that back. RewardCountText[i] is the Count text on the same back as
                // RewardImages[i].
                info.RewardCountText[i] = Part<Text>(info.RewardImages[i].transform.parent.gameObject, "Count");
            }
            info.ClaimButton = Part<Button>(Child(info.gameObject, "Claim"), "ClaimButton");
            info.Glow = Part<ChestGlow>(info.gameObject, "Glow");
            info.Glow.Stars = new List<Image> { Part<Image>(info.Glow.gameObject, "Star") };
            info.Alarm = Part<TimerAlarm>(info.gameObject, "Alarm");
            info.Alarm.GlowSprites = new Sprite[] { null };
            var conditions = Part<QuestConditionsScroll>(info.gameObject, "ConditionScroll");
            conditions.adapterParams = new QuestConditionsScroll.MyParams { scrollRect = conditions.gameObject.AddComponent<ScrollRect>() };
            GameObject condition = EngineLoop.NewPrefab("ConditionBox");
            var conditionBox = condition.AddComponent<ConditionBox>();
            // Each condition row keeps a reference back to the scroll that uses it as its
            // template.
            conditionBox.Scroll = conditions;
            conditionBox.ImagePath = new StringReactiveProperty();
            conditionBox.MainText = new StringReactiveProperty();
            conditionBox.ConditionCount = new StringReactiveProperty();
            // The skip button and the check image each sit inside a wrapper child, "Skip" and
            // "Check".
            conditionBox.SkipButton = Part<ObservablePointerClickTrigger>(Child(condition, "Skip"), "SkipButton");
            conditionBox.CheckImage = Part<Image>(Child(condition, "Check"), "CheckImage");
            conditions.adapterParams.prefab = (RectTransform)condition.transform;

            // The panel has its own AddTime and Repeat panels, separate from the strip's. Like
            // those, they start hidden with two empty currency slots.
            panel.AddTimePanel = Part<AddTimePanel>(panel.gameObject, "AddTimePanel");
            panel.AddTimePanel.CurrencySprites = new Sprite[2];
            panel.RepeatPanel = Part<RepeatPanel>(panel.gameObject, "RepeatPanel");
            panel.RepeatPanel.CurrencySprites = new Sprite[2];
            panel.AddTimePanel.gameObject.SetActive(false);
            panel.RepeatPanel.gameObject.SetActive(false);

            // The admin panel starts hidden. Its page list starts empty, and its quest and
            // container prefabs are built apart from the scene.
            var admin = Part<PanelQuestAdmin>(canvas, "PanelQuestAdmin");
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
            // Buttons that are already assigned are kept; a missing one is looked up by name under
            // the HUD.
            if (hud.btnAction == null) hud.btnAction = Part<Button>(hud.gameObject, "btnAction");
            if (hud.Inventory == null) hud.Inventory = Part<Button>(hud.gameObject, "Inventory");
            // The struct is read into a local, changed and written back to the controller, the
            // same way the other parts set it.
            TutorialObjectStruct shown = controller.tutorialObject;
            shown.BtnAction = hud.btnAction.gameObject;
            Child(shown.BtnAction, "Icon");
            shown.btnInventory = hud.Inventory.gameObject;
            controller.tutorialObject = shown;

            // The marker shows only while the tutorial leads the player somewhere.
            var target = Root<TargetUI>("TargetUI");
            target.gameObject.SetActive(false);
            controller.targetUI = target;
            // The marker's canvas is a new bare GameObject sized 1920 × 1080, the same size given
            // to the main tutorial below.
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
            // global:: selects the TutorialController declared outside any namespace. It is a
            // different type from the Survival tutorial controller used for the main tutorial.
            var gift = Root<global::TutorialController>("GiftTutorial");
            gift.TutorialBack = (RectTransform)Child(gift.gameObject, "TutorialBack").transform;

            var canvas = CanvasRoot("CanvasTutorial");
            GameObject main = Child(canvas, "TutorialController");
            main.SetActive(false);
            ((RectTransform)main.transform).sizeDelta = new Vector2(1920f, 1080f);
            var tutorial = main.AddComponent<Survival.Interface.Game.Tutorial.TutorialController>();
            // FindObjectOfType returns null when no active SceneTutorial is loaded, and this
            // assignment would then throw. The main tutorial's controller is handed to the
            // SceneTutorial here.
            Object.FindObjectOfType<SceneTutorial>().tutorialController = tutorial;
            tutorial.Back = (RectTransform)Part<Image>(main, "Back").transform;
            tutorial.GlowEffectGameObject = Part<Image>(main, "GlowEffect").gameObject;
            tutorial.GlowEffectGameObject.SetActive(false);
            tutorial.Hand = Part<Survival.Interface.Game.Tutorial.HandTween>(main, "Hand");
            tutorial.TextBack = Part<Image>(main, "TextBack").gameObject;
            tutorial.Description = Part<Text>(tutorial.TextBack, "Description");
            tutorial.TextBackButton = Part<Button>(tutorial.TextBack, "TextBackButton");
            tutorial.TextBackNext = Part<TutorialNextStepPanel>(main, "TextBackNext");
            // The next-step panel gets its own RectTransform.
            tutorial.TextBackNext.RectTransform = (RectTransform)tutorial.TextBackNext.transform;
            tutorial.DescriptionNext = Part<Text>(tutorial.TextBackNext.gameObject, "DescriptionNext");
            tutorial.TextBackNext.gameObject.SetActive(false);
            tutorial.MessagePanel = TutorialMessage(main, "MessagePanel");
            tutorial.SmallMessagePanel = TutorialMessage(main, "SmallMessagePanel");
            tutorial.GoalSlider = Part<Slider>(main, "GoalSlider");
            tutorial.GoalText = Part<Text>(tutorial.GoalSlider.gameObject, "GoalText");
            tutorial.GiftTutorial = Part<YesNoDinoTutorial>(main, "GiftTutorial").gameObject;
            tutorial.GiftTutorial.SetActive(false);
        }

        /// <summary>
        /// Used for both the full and the small message panel: it finds the panel's "Message" text
        /// and returns the panel hidden.
        /// </summary>
        private static TutorialMessagePanel TutorialMessage(GameObject parent, string name)
        {
            var panel = Part<TutorialMessagePanel>(parent, name);
            panel.Message = Part<Text>(panel.gameObject, "Message");
            panel.gameObject.SetActive(false);
            return panel;
        }

        // Reward icons, each on a back image as the list's layout has them.
        private static Image[] QuestRewardSlots(GameObject parent, int count)
        {
            // For a count of 6, the backs Reward0 to Reward5 are used. The array holds the "Icon"
            // image under each back, not the backs themselves.
            var images = new Image[count];
            for (int i = 0; i < count; i++)
            {
                images[i] = Part<Image>(Part<Image>(parent, "Reward" + i).gameObject, "Icon");
            }
            return images;
        }
    }
}
