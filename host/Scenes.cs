using System.Collections.Generic;
using Survival.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The scenes are not written: for each scene the game loads, its root objects with the game's scene
    // component and the few values the game reads from the scene. Empty references are filled by the engine
    // stand-in (a placeholder child, or the scene's one object of a game type). The parts of each area of the
    // game are in the files beside this one (Scenes.*.cs), called with the scene's name.
    public static partial class Scenes
    {
        public const string Boot = "Logo";

        public static readonly string[] Regions = { "Island_1", "Island_2" };

        public static readonly string[] Interface =
        {
            "UI_Menu", "UI_Controller", "UI_Offer", "UI_Tutorial", "UI_Option", "UI_Other", "UI_Roulette", "UI_RewardedChest"
        };

        // Each area's objects in the scene being built (prefabs it registers go in with the boot scene).
        static partial void StartParts(string scene);
        static partial void CharacterParts(string scene);
        static partial void PlayerParts(GameObject player);
        static partial void FightParts(string scene);
        static partial void PetParts(string scene);
        static partial void WorldParts(string scene);
        static partial void QuestParts(string scene);
        static partial void ShopParts(string scene);
        static partial void ServiceParts(string scene);

        public static void Register()
        {
            Add(Boot, () =>
            {
                Root<Logo>("Logo");
                Root<SceneLoading>("SceneLoading");
            });
            Add("SceneLoader", () => Root<SceneLoader>("SceneLoader").NextScene = Regions[0]);
            foreach (string region in Regions)
            {
                string name = region;
                Add(name, () => BuildRegion(name));
            }
            // Island_1's details, loaded with it at the quality levels data/scenes gives
            Add("Island_1_Details", () => { });
            Add("UI_Menu", () => Root<SceneMenu>("SceneMenu"));
            Add("UI_Controller", () => Root<SceneController>("SceneController"));
            Add("UI_Offer", () => Root<Survival.Interface.Game.Offer.SceneOffer>("SceneOffer"));
            Add("UI_Tutorial", () => Root<SceneTutorial>("SceneTutorial"));
            Add("UI_Option", () => Root<SceneOption>("SceneOption"));
            Add("UI_Other", () => Root<SceneOther>("SceneOther"));
            Add("UI_Roulette", () => Root<SceneRoulette>("SceneRoulette"));
            Add("UI_RewardedChest", () => { });
        }

        // A scene: its base objects, then each area's parts.
        public static void Add(string scene, System.Action build)
        {
            EngineLoop.RegisterScene(scene, () =>
            {
                build();
                StartParts(scene);
                CharacterParts(scene);
                FightParts(scene);
                PetParts(scene);
                WorldParts(scene);
                QuestParts(scene);
                ShopParts(scene);
                ServiceParts(scene);
            });
        }

        public static SceneIsland BuildRegion(string region)
        {
            var island = Root<SceneIsland>("SceneIsland");
            island.Region = region;
            island.PlayerPrefab = PlayerPrefab();
            island.SpawnPoint = Place("SpawnPoint", Vector3.zero);
            foreach (string other in Regions)
            {
                if (other != region) island.GateSpawnPoints.Add(Place("Spawn_Point_" + other, new Vector3(0f, 0f, -10f)));
            }
            island.saveManager = Root<SaveManager>("SaveManager");
            island.saveManager.gameObject.AddComponent<AutoSave>();
            Root<SceneLoadManager>("SceneLoadManager").SceneList = new List<string>();
            var camera = Root<Camera>("Main Camera");
            camera.tag = "MainCamera";
            island.cameraController = camera.gameObject.AddComponent<ThirdPersonCameraController>();
            return island;
        }

        private static GameObject PlayerPrefab()
        {
            GameObject player = EngineLoop.NewPrefab("Player");
            player.tag = "Player";
            player.AddComponent<Rigidbody>();
            player.AddComponent<CapsuleCollider>();
            var character = player.AddComponent<ThirdPersonCharacter>();
            var control = player.AddComponent<UserControlPerson>();
            control.m_Character = character;
            GameObject target = Child(player, "AutoTarget");
            target.AddComponent<SphereCollider>().isTrigger = true;
            control.playerAutoTarget = target.AddComponent<PlayerAutoTarget>();
            PlayerParts(player);
            return player;
        }

        // A root object of the scene being built, with the component.
        public static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        // A child of a prefab (an asset, like its parent) or of a scene object.
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = parent.scene.IsValid() ? new GameObject(name) : EngineLoop.NewPrefab(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        public static Transform Place(string name, Vector3 position)
        {
            Transform t = new GameObject(name).transform;
            t.position = position;
            return t;
        }

        // A child with the component.
        private static T Part<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        // A child image of the scene with its art.
        private static Image Picture(GameObject parent, string name)
        {
            Image image = Part<Image>(parent, name);
            image.sprite = Art(name);
            return image;
        }

        private static Sprite Art(string name)
        {
            return new Sprite { name = name };
        }

        private static GameObject CanvasRoot(string name)
        {
            var canvas = new GameObject(name);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        // A scroll list of slots (under the parent, else a root): its content with the grid, and the slot it
        // copies (kept hidden).
        private static TList SlotList<TList, TSlot>(GameObject parent, string name) where TList : FillScrollBox where TSlot : SlotTemplate
        {
            TList list = parent == null ? Root<TList>(name) : Part<TList>(parent, name);
            GameObject content = Child(list.gameObject, "Content");
            content.AddComponent<GridLayoutGroup>().constraintCount = 5;
            list.panelContentRectTransform = (RectTransform)content.transform;
            GameObject slot = Child(list.gameObject, "Slot");
            slot.AddComponent<TSlot>();
            slot.SetActive(false);
            list.panelTemplateRectTransform = (RectTransform)slot.transform;
            list.childObject = new List<GameObject>();
            return list;
        }
    }
}
