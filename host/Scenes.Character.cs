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
                    bag.btnFastSlot = Part<Button>(bag.gameObject, "BtnFastSlot");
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
            character.CapsuleCollider = Part<CapsuleCollider>(player, "CapsuleCollider").transform;
            character.CapsuleCollider.GetComponent<CapsuleCollider>().center = Vector3.up;
            var box = Part<BoxCollider>(player, "BoxCollider");
            box.center = Vector3.up;
            box.size = new Vector3(0.6f, 0.6f, 1.6f);
            box.gameObject.SetActive(false);
            character.BoxCollider = box.transform;
            character.SwimCollider = Part<SphereCollider>(player, "SwimCollider").gameObject;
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
            shown.panelJoystick = Part<Joystick>(controls.gameObject, "Joystick").gameObject;

            var sliders = Part<SlidersController>(controls.gameObject, "PanelSliders");
            shown.PanelSliders = sliders.gameObject;
            controller.tutorialObject = shown;
            sliders.HPBar = Picture(sliders.gameObject, "HPBar");
            sliders.FoodBar = Picture(sliders.gameObject, "FoodBar");
            sliders.petHPBar = Picture(sliders.gameObject, "PetHPBar");
            sliders.panelAddStat = Child(sliders.gameObject, "PanelAddStat");
            sliders.panelAddStat.SetActive(false);
            var food = Root<PanelFood>("PanelFood");
            food.imgIcon = Picture(food.gameObject, "Icon");

            var underwater = Root<PanelUnderwater>("PanelUnderwater");
            underwater.UnderwaterDarkAlpha = 0.6f;
            underwater.DarkPanel = Picture(underwater.gameObject, "DarkPanel");
            underwater.UnderwaterEffect = Picture(underwater.gameObject, "UnderwaterEffect");
            underwater.OxygenHungryPanel = Picture(underwater.gameObject, "OxygenHungryPanel");
            underwater.OxygenHungryPanel.gameObject.SetActive(false);
            underwater.OxygenSlider = Picture(underwater.gameObject, "OxygenSlider");
            underwater.gameObject.SetActive(false);
        }

        // The craft tab: the recipes' list with a toggle for each kind of item, and the chosen recipe's page.
        private static void CraftTab()
        {
            var craft = CharacterList<PanelCraft, SlotTemplate>("PanelCraft");
            craft.typeToggles = new Toggle[System.Enum.GetValues(typeof(ItemInventoryType)).Length];
            for (int i = 0; i < craft.typeToggles.Length; i++)
            {
                craft.typeToggles[i] = Part<Toggle>(craft.gameObject, "Toggle" + (ItemInventoryType)i);
            }
            craft.craftIngredients = Part<PanelCraftIngredients>(craft.gameObject, "Ingredients");
            GameObject page = craft.craftIngredients.gameObject;
            craft.craftIngredients.btnCraft = Part<Button>(page, "BtnCraft");
            craft.craftIngredients.productSlot = Part<SlotTemplate>(page, "Product");
            craft.craftIngredients.ingredientSlots = new SlotTemplate[3];
            for (int i = 0; i < 3; i++)
            {
                craft.craftIngredients.ingredientSlots[i] = Part<SlotTemplate>(page, "Ingredient" + i);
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

        // A list of slots at the scene's root, for the menu to take in; a slot is a toggle that marks what is worn.
        private static TList CharacterList<TList, TSlot>(string name) where TList : FillScrollBox where TSlot : SlotTemplate
        {
            var list = SlotList<TList, TSlot>(null, name);
            GameObject slot = list.panelTemplateRectTransform.gameObject;
            TSlot template = slot.GetComponent<TSlot>();
            template._thisToogle = slot.AddComponent<Toggle>();
            template.IsEqiped = Picture(slot, "IsEqiped").gameObject;
            template.IsEqiped.SetActive(false);
            return list;
        }
    }
}
