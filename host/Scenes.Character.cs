using System.Collections.Generic;
using Survival.Interface;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Player;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    // The player: the prefab's motor parts (models with their animators, camera pivots, land and swim colliders,
    // hands, step sounds and their dust, bow); the game screen's stick, stat bars, food slot and underwater
    // panel; the menu's player, bag and craft tabs (the menu takes them in); in each region the stats counter,
    // a tannery to craft at and a lake four metres deep ahead of the spawn point.
    public static partial class Scenes
    {
        static partial void CharacterParts(string scene)
        {
            switch (scene)
            {
                case Boot:
                    GameObject dust = EngineLoop.NewPrefab("StepDust");
                    dust.AddComponent<ParticleSystem>();
                    Resources.Register("prefab/Effects/StepDust", dust);
                    break;
                case "UI_Controller":
                    CharacterScreen();
                    break;
                case "UI_Option":
                    CharacterList<PanelPlayer, PanelPlayerSlotTemplate>("PanelPlayer");
                    var bag = CharacterList<PanelInventory, SlotTemplate>("PanelInventory");
                    bag.btnFastSlot = CharacterPart<Button>(bag.gameObject, "BtnFastSlot");
                    CraftTab();
                    break;
                default:
                    if (System.Array.IndexOf(Regions, scene) >= 0) CharacterWorld(scene);
                    break;
            }
        }

        static partial void PlayerParts(GameObject player)
        {
            player.GetComponent<CapsuleCollider>().center = Vector3.up;
            var character = player.GetComponent<ThirdPersonCharacter>();
            character.modelThird = Child(player, "ModelThird");
            character.m_AnimatorThird = character.modelThird.AddComponent<Animator>();
            var events = character.modelThird.AddComponent<ShootControllerCharacter>();
            events.thirdPersonCharacter = character;
            character.modelFirst = Child(player, "ModelFirst");
            character.m_AnimatorFirst = character.modelFirst.AddComponent<Animator>();
            character.modelFirst.SetActive(false);
            character.CameraPaviotThird = Child(player, "CameraPivotThird").transform;
            character.CameraPaviotThird.localPosition = new Vector3(0f, 1.6f, 0f);
            character.CameraPaviotFirst = Child(player, "CameraPivotFirst").transform;
            character.CameraPaviotFirst.localPosition = new Vector3(0f, 1.7f, 0.2f);

            // on land the capsule; swimming, the box lying along the body and the swim collider
            character.CapsuleCollider = CharacterPart<CapsuleCollider>(player, "CapsuleCollider").transform;
            character.CapsuleCollider.GetComponent<CapsuleCollider>().center = Vector3.up;
            var box = CharacterPart<BoxCollider>(player, "BoxCollider");
            box.center = Vector3.up;
            box.size = new Vector3(0.6f, 0.6f, 1.6f);
            box.gameObject.SetActive(false);
            character.BoxCollider = box.transform;
            character.SwimCollider = CharacterPart<SphereCollider>(player, "SwimCollider").gameObject;
            character.SwimCollider.GetComponent<SphereCollider>().center = Vector3.up;
            character.SwimCollider.SetActive(false);

            var hands = player.AddComponent<EquipmentController>();
            hands.rightHand = Child(character.modelThird, "RightHand").transform;
            hands.leftHand = Child(character.modelThird, "LeftHand").transform;
            character.EquipmentController = hands;
            character.equipmentManager = events.equipmentManager = player.AddComponent<EquipmentManager>();

            var shoot = player.AddComponent<ShootController>();
            shoot.arrowPointT = Child(hands.rightHand.gameObject, "ArrowPoint").transform;
            shoot.arrowsT = new Transform[0];

            var steps = player.AddComponent<PlayerMoveSound>();
            steps.character = character;
            steps.legLeft = Child(character.modelThird, "LegLeft").transform;
            steps.legRight = Child(character.modelThird, "LegRight").transform;
            Sounds(steps);
            player.GetComponent<UserControlPerson>().snd = steps;
        }

        // The game screen: the stick and the HP, food and pet bars with their quick-use buttons (with the other
        // controls, hidden in the main menu), the food slot, and the underwater panel (shown under water).
        private static void CharacterScreen()
        {
            SceneController controller = Object.FindObjectOfType<SceneController>();
            PanelController controls = Object.FindObjectOfType<PanelController>() ?? Root<PanelController>("PanelController");
            TutorialObjectStruct shown = controller.tutorialObject;
            shown.panelJoystick = CharacterPart<Joystick>(controls.gameObject, "Joystick").gameObject;

            var sliders = CharacterPart<SlidersController>(controls.gameObject, "PanelSliders");
            shown.PanelSliders = sliders.gameObject;
            controller.tutorialObject = shown;
            sliders.HPBar = CharacterImage(sliders.gameObject, "HPBar");
            sliders.FoodBar = CharacterImage(sliders.gameObject, "FoodBar");
            sliders.petHPBar = CharacterImage(sliders.gameObject, "PetHPBar");
            sliders.panelAddStat = Child(sliders.gameObject, "PanelAddStat");
            sliders.panelAddStat.SetActive(false);
            var food = Root<PanelFood>("PanelFood");
            food.imgIcon = CharacterImage(food.gameObject, "Icon");

            var underwater = Root<PanelUnderwater>("PanelUnderwater");
            underwater.UnderwaterDarkAlpha = 0.6f;
            underwater.DarkPanel = CharacterImage(underwater.gameObject, "DarkPanel");
            underwater.UnderwaterEffect = CharacterImage(underwater.gameObject, "UnderwaterEffect");
            underwater.OxygenHungryPanel = CharacterImage(underwater.gameObject, "OxygenHungryPanel");
            underwater.OxygenHungryPanel.gameObject.SetActive(false);
            underwater.OxygenSlider = CharacterImage(underwater.gameObject, "OxygenSlider");
            underwater.gameObject.SetActive(false);
        }

        // The craft tab: the recipes' list with a toggle for each kind of item, and the chosen recipe's page.
        private static void CraftTab()
        {
            var craft = CharacterList<PanelCraft, SlotTemplate>("PanelCraft");
            craft.typeToggles = new Toggle[System.Enum.GetValues(typeof(ItemInventoryType)).Length];
            for (int i = 0; i < craft.typeToggles.Length; i++)
            {
                craft.typeToggles[i] = CharacterPart<Toggle>(craft.gameObject, "Toggle" + (ItemInventoryType)i);
            }
            craft.craftIngredients = CharacterPart<PanelCraftIngredients>(craft.gameObject, "Ingredients");
            GameObject page = craft.craftIngredients.gameObject;
            craft.craftIngredients.btnCraft = CharacterPart<Button>(page, "BtnCraft");
            craft.craftIngredients.productSlot = CharacterPart<SlotTemplate>(page, "Product");
            craft.craftIngredients.ingredientSlots = new SlotTemplate[3];
            for (int i = 0; i < 3; i++)
            {
                craft.craftIngredients.ingredientSlots[i] = CharacterPart<SlotTemplate>(page, "Ingredient" + i);
            }
        }

        // A region: the counter of hunger and oxygen, the camera's fog, a tannery, and a lake whose surface is
        // a trigger on the Water layer four metres above the ground, from 25 to 55 m ahead of the spawn point.
        private static void CharacterWorld(string region)
        {
            Root<StatsCounter>("StatsCounter");
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(region).GetRootGameObjects())
            {
                if (root.GetComponent<Camera>() != null) root.AddComponent<GlobalFog>();
            }

            Transform tannery = Place("Tannery", new Vector3(0f, 0f, -3f));
            tannery.tag = "House";
            tannery.gameObject.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            tannery.gameObject.AddComponent<CraftPlace>().type = "Tannery";

            Transform lake = Place("Lake", new Vector3(0f, 4f, 40f));
            lake.gameObject.layer = LayerMask.NameToLayer("Water");
            var surface = lake.gameObject.AddComponent<BoxCollider>();
            surface.isTrigger = true;
            surface.size = new Vector3(30f, 0.1f, 30f);
        }

        // A list of slots that fills its grid with copies of its hidden slot, for the menu to take in.
        private static TList CharacterList<TList, TSlot>(string name) where TList : FillScrollBox where TSlot : SlotTemplate
        {
            var list = Root<TList>(name);
            GameObject content = Child(list.gameObject, "Content");
            content.AddComponent<GridLayoutGroup>().constraintCount = 5;
            list.panelContentRectTransform = (RectTransform)content.transform;
            GameObject slot = Child(list.gameObject, "Slot");
            TSlot template = slot.AddComponent<TSlot>();
            template._thisToogle = slot.AddComponent<Toggle>();
            template.IsEqiped = CharacterImage(slot, "IsEqiped").gameObject;
            template.IsEqiped.SetActive(false);
            slot.SetActive(false);
            list.panelTemplateRectTransform = (RectTransform)slot.transform;
            list.childObject = new List<GameObject>();
            return list;
        }

        private static T CharacterPart<T>(GameObject parent, string name) where T : Component
        {
            return parent == null ? Root<T>(name) : Child(parent, name).AddComponent<T>();
        }

        // An image of the scene with its art.
        private static Image CharacterImage(GameObject parent, string name)
        {
            Image image = CharacterPart<Image>(parent, name);
            image.sprite = new Sprite { name = name };
            return image;
        }
    }
}
