using Survival.Building;
using Survival.Interface.Game;
using Survival.Interface.Game.Pet;
using UnityEditor.Events;
using UnityEngine;

namespace Host
{
    // Pets and building: the tameable animals' prefabs and each region's TameManager; the pet screen of
    // UI_Option with its resurrection timers; the pet and build controls of UI_Controller; the building
    // pieces' prefabs (prefab/Buildings/<item>) and the ground they stand on.
    public static partial class Scenes
    {
        static partial void PetParts(string scene)
        {
            switch (scene)
            {
                case Boot:
                    foreach (NPCTemplate npc in ParseObjects.instance.npcs.GetTame())
                    {
                        Resources.Register("prefab/Dinos/" + npc.name, Tameable(npc.name));
                    }
                    Building("Foundation", new Vector3(3f, 0.5f, 3f), typeof(BuildBlockType0));
                    Bonfire();
                    Wall("Wall");
                    Wall("WallDoor");
                    Door();
                    break;
                case "UI_Option":
                    PetScreen(scene);
                    break;
                case "UI_Controller":
                    PetAndBuildControls();
                    break;
                default:
                    if (System.Array.IndexOf(Regions, scene) < 0) break;
                    Root<TameManager>("TameManager");
                    Ground(scene);
                    break;
            }
        }

        // A tameable animal: the wild one's prefab (the fight part's) with the rider's seat, its water line, what
        // the pet's brain moves when it is ridden (a character controller; the body is kinematic, the agent walks
        // it) and that brain, off until SetPet.
        private static GameObject Tameable(string name)
        {
            GameObject dino = FightDino(name);
            dino.GetComponent<CapsuleCollider>().center = Vector3.up;
            dino.AddComponent<Rigidbody>().isKinematic = true;
            var parts = dino.GetComponent<AnimalComponentManager>();
            parts.ridePositions = Child(dino, "RidePosition").transform;
            parts.ridePositions.localPosition = new Vector3(0f, 1.5f, 0f);
            parts.SwimWaterLine = Child(dino, "SwimWaterLine").transform;
            parts.SwimWaterLine.localPosition = new Vector3(0f, 1f, 0f);
            var pet = dino.AddComponent<PetController>();
            pet.cc = dino.AddComponent<CharacterController>();
            pet.cc.center = Vector3.up;
            pet.enabled = false;
            return dino;
        }

        // A piece: its box is the cell it snaps to; tag House, so it can be selected, deleted and built on.
        private static GameObject Building(string item, Vector3 size, System.Type block)
        {
            GameObject piece = EngineLoop.NewPrefab(item);
            piece.tag = "House";
            BoxCollider box = piece.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0f, size.y / 2f, 0f);
            piece.AddComponent(block);
            Resources.Register("prefab/Buildings/" + item, piece);
            return piece;
        }

        // A campfire: it stands on the ground like a foundation; its flames burn once it is built.
        private static void Bonfire()
        {
            GameObject fire = Building("Bonfire", new Vector3(1f, 0.5f, 1f), typeof(BuildBlockType0));
            var flames = fire.AddComponent<FireObject>();
            flames.fires = new[] { Child(fire, "Flames") };
            flames.point = Child(fire, "Light").AddComponent<Light>();
            flames.ac = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 1f));
        }

        // A wall stands along its z, on a foundation's edge, with a beam at each end that shows where walls meet.
        private static void Wall(string item)
        {
            var wall = (BuildBlockType1)Building(item, new Vector3(0.2f, 3f, 3f), typeof(BuildBlockType1)).GetComponent<BuildBlock>();
            wall.LeftBeam = Beam(wall.gameObject, "LeftBeam", -1.5f);
            wall.RightBeam = Beam(wall.gameObject, "RightBeam", 1.5f);
        }

        private static WallBeam Beam(GameObject wall, string name, float z)
        {
            GameObject beam = Child(wall, name);
            beam.tag = "HouseWallBean";
            beam.transform.localPosition = new Vector3(0f, 1.5f, z);
            beam.AddComponent<BoxCollider>().size = new Vector3(0.3f, 3f, 0.3f);
            return beam.AddComponent<WallBeam>();
        }

        // The door that goes in a WallDoor: two trigger zones, one on each side, open it and close it.
        private static void Door()
        {
            GameObject door = Building("Door", new Vector3(0.2f, 2.5f, 1.5f), typeof(BuildBlockType2));
            door.GetComponent<BuildBlockType2>().disableObject = new GameObject[0];
            door.AddComponent<Animator>();
            var script = door.AddComponent<OpenDoorScript>();
            foreach (string side in new[] { "OpenDoorIn", "OpenDoorOut" })
            {
                GameObject zone = Child(door, side);
                zone.transform.localPosition = new Vector3(side == "OpenDoorIn" ? 1.5f : -1.5f, 1f, 0f);
                BoxCollider box = zone.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(2.5f, 2f, 2f);
                zone.AddComponent<OpenDoorHelp>().ODS = script;
            }
        }

        // The ground of the region (the terrain, if no other part laid it): tag Map, top at y = 0.
        private static void Ground(string region)
        {
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(region).GetRootGameObjects())
            {
                if (root.CompareTag("Map")) return;
            }
            BoxCollider ground = Root<BoxCollider>("Terrain");
            ground.tag = "Map";
            ground.gameObject.layer = LayerMask.NameToLayer("Terrain");
            ground.size = new Vector3(2000f, 1f, 2000f);
            ground.center = new Vector3(0f, -0.5f, 0f);
        }

        // The pet tab of the menu: the list of tameable animals (rows copied from a hidden one) and the selected
        // one's page; the tab's button (the tutorial shakes its icon); the resurrection timers and their binding.
        private static void PetScreen(string scene)
        {
            PanelOption option = InScene<PanelOption>(scene, "PanelOption");
            var pet = Child(option.gameObject, "PanelPet").AddComponent<PanelPet>();
            pet.panelContentRectTransform = (RectTransform)Child(pet.gameObject, "Content").transform;
            GameObject row = Child(pet.gameObject, "Item");
            UnityEventTools.AddPersistentListener(row.AddComponent<UnityEngine.UI.Button>().onClick, row.AddComponent<PanelPetTemplate>().Click);
            row.SetActive(false);
            pet.panelTemplateRectTransform = (RectTransform)row.transform;
            pet.panelPetTame = Child(pet.gameObject, "PanelPetTame").AddComponent<PanelPetTame>();
            GameObject page = pet.panelPetTame.gameObject;
            pet.panelPetTame.panelPetInfo = Child(page, "PanelPetInfo").AddComponent<PanelPetInfo>();
            pet.panelPetTame.panelPetInfoPlace = Child(page, "PanelPetInfoPlace").AddComponent<PanelPetInfoPlace>();
            pet.panelPetTame.panelResTimer = Child(page, "PanelResTimer").AddComponent<PanelPetResTimerPanel>();
            option._dodoPanel = pet.panelContentRectTransform;
            option.DinoButton = Child(option.gameObject, "DinoButton").AddComponent<UnityEngine.UI.Button>();
            Child(option.DinoButton.gameObject, "Icon");
            Root<PetTimerChecker>("PetTimerChecker").gameObject.AddComponent<PetInstaller>();
        }

        // The game screen's pet buttons (shown when the pet is near), riding buttons, build mode and its panel.
        private static void PetAndBuildControls()
        {
            SceneController controller = Object.FindObjectOfType<SceneController>();
            controller.panelController = InScene<PanelController>("UI_Controller", "PanelController");
            GameObject hud = controller.panelController.gameObject;

            GameObject dinoButtons = Child(hud, "DinoButtons");
            var tame = dinoButtons.AddComponent<PanelInteractionTame>();
            tame.btnSaddle = Picture(dinoButtons, "BtnSaddle").gameObject;
            tame.btnUnSaddle = Picture(dinoButtons, "BtnUnSaddle").gameObject;
            tame.btnUnSaddle.SetActive(false);
            dinoButtons.SetActive(false);
            controller.panelInteractionTame = tame;
            controller.DinoButtonTransform = dinoButtons;
            var ride = Child(hud, "PanelInteractionRide").AddComponent<PanelInteractionRide>();
            ride.rideGroup = Picture(ride.gameObject, "RideGroup").gameObject;
            ride.rideGroup.SetActive(false);
            controller.panelInteractionRide = ride;

            JoystickController joystick = hud.AddComponent<JoystickController>();
            GameObject build = Child(hud, "BuildScript");
            var buildScript = build.AddComponent<BuildScript>();
            buildScript.btnAccept = Picture(build, "BtnAccept").gameObject.AddComponent<UnityEngine.UI.Button>();
            buildScript.btnRotate = Picture(build, "BtnRotate").gameObject.AddComponent<UnityEngine.UI.Button>();
            buildScript.btnDelete = Picture(build, "BtnDelete").gameObject.AddComponent<UnityEngine.UI.Button>();
            build.SetActive(false);
            joystick.buildScript = controller.buildScript = buildScript;
            controller.panelBuilding = Child(build, "PanelBuilding").AddComponent<Survival.Interface.Game.Building.PanelBuilding>();
            TutorialObjectStruct shown = controller.tutorialObject;
            shown.bntbuild = Picture(hud, "BtnBuild").gameObject;
            shown.MountButton = tame.btnSaddle;
            controller.tutorialObject = shown;
        }
    }
}
