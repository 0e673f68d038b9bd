/*
 * Adds the gathering and fighting parts to each scene as it is set up. At Boot it registers the
 * arrow prefab; in UI_Controller it builds the interaction HUD with the hit, death, resurrection,
 * chest and loot panels; in every region it fits out each island's player prefab with a radar, an
 * animator controller and a nocked arrow, and in the first region it also places a tree, two
 * animals, a chest, a bed and the drop-box prefab. FightDino also serves as the base of the
 * tameable prefabs.
 */
using System.Collections.Generic;
using Survival.Interface;
using Survival.Interface.Game;
using Survival.Interface.Game.Die;
using Survival.Interface.Game.PlayerAttacked;
using Survival.Interface.Game.PlayerChest;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Gather and fight, death, drop boxes and chests: the HUD of the interaction, its feedback panels, the death,
    // loot and chest panels; in the first region its resources, wild animals, a placed chest and the drop boxes.
    public static partial class Scenes
    {
        static partial void FightParts(string scene)
        {
            switch (scene)
            {
                case Boot:
                    GameObject arrow = EngineLoop.NewPrefab("Primal_Arrow");
                    arrow.AddComponent<Bullet>();
                    // Game code that loads this resource path receives this prefab with its
                    // Bullet.
                    Resources.Register("prefab/Bullet/Primal_Arrow", arrow);
                    break;
                case "UI_Controller":
                    FightInterface();
                    break;
                default:
                    // Scenes that are neither Boot, UI_Controller nor a region get nothing from
                    // this part.
                    if (System.Array.IndexOf(Regions, scene) < 0) break;
                    // The player's radar for things to act on: out of the way of raycasts, as far as a few steps.
                    foreach (SceneIsland island in Object.FindObjectsOfType<SceneIsland>())
                    {
                        // Islands from every loaded scene are found, so the name check keeps each
                        // one from being set up again when a later region loads.
                        if (island.gameObject.scene.name != scene) continue;
                        // Assumes the player prefab already holds a PlayerAutoTarget with a
                        // SphereCollider on the same object.
                        GameObject radar = island.PlayerPrefab.GetComponentInChildren<PlayerAutoTarget>().gameObject;
                        radar.layer = LayerMask.NameToLayer("Ignore Raycast");
                        radar.GetComponent<SphereCollider>().radius = 5f;
                        // Needs the animator that PlayerParts adds to the third-person model.
                        island.PlayerPrefab.GetComponent<ThirdPersonCharacter>().m_AnimatorThird.runtimeAnimatorController = FightAnimations();
                        // the arrow laid on the bow, one for each kind of arrow
                        var bow = island.PlayerPrefab.GetComponent<ShootController>();
                        // Placed under the arrow point that PlayerParts hangs on the right hand.
                        GameObject nocked = Child(bow.arrowPointT.gameObject, "Primal_Arrow");
                        nocked.SetActive(false);
                        // Replaces the empty array PlayerParts set, with one entry for the single
                        // arrow kind.
                        bow.arrowsT = new[] { nocked.transform };
                    }
                    if (scene == Regions[0]) FightWorld();
                    break;
            }
        }

        // The player's strikes, gathering by hand and bow shots: the clips' events start the action, hit, shoot and end it.
        private static RuntimeAnimatorController FightAnimations()
        {
            var controller = new RuntimeAnimatorController { name = "Player" };
            // Melee attacks and hand gathering share these three events, firing in array order.
            string[] strike = { "OnAttackStart", "PlayerActionActionEvent", "OnAttackEnd" };
            controller.states.Add(FightState("Attack", 0, "Attack", strike));
            controller.states.Add(FightState("Take", 0, "Action", strike));
            // The bow sits on layer 1, so this second state named "Attack" does not clash with the
            // melee one on layer 0.
            controller.states.Add(FightState("Attack", 1, "AttackDistance", "OnAttackStart", "ShootStart", "ShootEvent", "OnAttackEnd"));
            return controller;
        }

        // A state of a clip a second long, with its events spread over it.
        private static AnimatorState FightState(string name, int layer, string parameter, params string[] events)
        {
            var clip = new AnimationClip { name = name, events = new AnimationEvent[events.Length] };
            for (int i = 0; i < events.Length; i++)
            {
                // (i + 0.5) / n puts each event at the middle of an equal slice: three events fire
                // at about 0.167, 0.5 and 0.833 s; four at 0.125, 0.375, 0.625 and 0.875 s.
                clip.events[i] = new AnimationEvent { time = (i + 0.5f) / events.Length, functionName = events[i] };
            }
            return new AnimatorState { name = name, layer = layer, parameter = parameter, clip = clip };
        }

        // ---- the world of the first region ----

        // East of the spawn point a tree and further the raptor's ground, at hand on the left a placed chest and a bed.
        private static void FightWorld()
        {
            var resources = Root<SpawnResourceController>("SpawnResourceController");
            // Number 0 gives this tree the lowest unique id of type 10004.
            FightResource(resources, "Tree", 10004, 0, new Vector3(14f, 0f, 0f));

            var animals = Root<SpawnAnimalController>("SpawnAnimalController");
            FightAnimal(animals, "Dodo", new Vector3(20f, 0f, 20f));
            // Positions are in world metres from the origin: the dodo is 20 m east and 20 m ahead,
            // the raptor 50 m east.
            FightAnimal(animals, "Raptor", new Vector3(50f, 0f, 0f));

            GameObject chest = FightHouse("Chest", new Vector3(-2.2f, 0f, -0.6f));
            chest.AddComponent<Animator>();
            // The chest's build block gets unique id 1.
            chest.AddComponent<Survival.Building.BuildBlock>().uniqueId = 1;
            chest.AddComponent<PlayerChest>();
            FightHouse("Bed", new Vector3(-2.2f, 0f, 0.8f)).AddComponent<SavePoint>();

            // The drop box is built as a prefab but not placed; DropItems holds it.
            GameObject box = EngineLoop.NewPrefab("DropBox");
            box.tag = "DropboxController";
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            box.AddComponent<DropboxController>();
            Root<DropItems>("DropItems").Box = box;
        }

        private static GameObject FightHouse(string name, Vector3 position)
        {
            GameObject house = Place(name, position).gameObject;
            house.tag = "House";
            house.layer = LayerMask.NameToLayer("Buildings");
            house.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            return house;
        }

        // A resource of the region, the number-th of its type.
        private static void FightResource(SpawnResourceController parent, string name, int typeId, int number, Vector3 position)
        {
            Transform t = Place(name, position);
            // Keeping the world position leaves the tree where Place put it rather than offsetting
            // it by the parent.
            t.SetParent(parent.transform, true);
            t.gameObject.tag = "Resources";
            t.gameObject.layer = LayerMask.NameToLayer("Resources");
            t.gameObject.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            var res = t.gameObject.AddComponent<ResourceObject>();
            res.typeId = typeId;
            // The id starts from the type's minimum, so number n gives minimum + n.
            res.uniqueId = SurvivalClient.EditorHelper.SetUniqueIdResources.GetMinValue(typeId) + number;
            // All three material slots share one empty array.
            res.staticMat = res.dissolvingMat = res.outlineMat = new Material[0];
        }

        private static void FightAnimal(SpawnAnimalController parent, string name, Vector3 position)
        {
            // Each call builds a fresh prefab and places one copy of it.
            var animal = (GameObject)Object.Instantiate(FightDino(name), position, Quaternion.identity);
            animal.name = name;
            animal.transform.SetParent(parent.transform, true);
            AnimalObject obj = animal.GetComponent<AnimalObject>();
            // The id is the type times 10000 plus one, so a typeId of 3 gives 30001.
            obj.uniqueId = 10000 * obj.typeId + 1;
        }

        // A wild animal as its prefab holds it: the agent, the brain, its parts, a radar for targets, the icons above it.
        private static GameObject FightDino(string name)
        {
            GameObject dino = EngineLoop.NewPrefab(name);
            dino.tag = "Animals";
            dino.layer = LayerMask.NameToLayer("NPC");
            dino.AddComponent<CapsuleCollider>();
            dino.AddComponent<NavMeshAgent>();
            // The name must exist among the parsed NPC templates, which supply the type id.
            dino.AddComponent<AnimalObject>().typeId = ParseObjects.instance.npcs.GetTemplateByName(name).npc_id;
            dino.AddComponent<AnimalAnimator>();
            var parts = dino.AddComponent<AnimalComponentManager>();
            dino.AddComponent<NPCAnimalController>();

            GameObject sound = Child(dino, "Sound");
            parts.snd = sound.AddComponent<NPCSound>();
            GameObject step = Child(sound, "Step");
            step.AddComponent<AudioSource>();
            parts.snd.step = step.AddComponent<MySound>();
            parts.snd.step.multipleSounds = new List<AudioClip>();

            GameObject radar = Child(dino, "Radar");
            radar.layer = LayerMask.NameToLayer("Ignore Raycast");
            // The radar is a trigger sphere left at the collider's default radius.
            radar.AddComponent<SphereCollider>().isTrigger = true;
            parts.autoTarget = radar.AddComponent<AnimalsAutoTarget>();

            var icons = Child(dino, "PanelAnimalIndicators").AddComponent<PanelAnimalIndicators>();
            icons.ModeImage = Child(icons.gameObject, "ModeImage").AddComponent<Image>();
            icons.ModeImage.gameObject.AddComponent<LayoutElement>();
            icons.StateImage = Child(icons.gameObject, "StateImage").AddComponent<Image>();
            icons.StateImage.gameObject.AddComponent<LayoutElement>();
            GameObject hp = Child(icons.gameObject, "Hp");
            hp.AddComponent<LayoutElement>();
            icons.HpImage = Child(hp, "HpImage").AddComponent<Image>();
            icons.HpImage.sprite = Art(name + "Hp");
            // Every public Sprite field gets the art named after the field, so the field names
            // double as art names.
            foreach (var field in typeof(PanelAnimalIndicators).GetFields())
            {
                if (field.FieldType == typeof(Sprite)) field.SetValue(icons, Art(field.Name));
            }
            return dino;
        }

        // ---- the interface ----

        private static void FightInterface()
        {
            var hud = Root<PanelInteraction>("PanelInteraction");
            GameObject swim = Child(hud.gameObject, "BtnSwim");
            swim.AddComponent<Image>();
            swim.AddComponent<EventTrigger>();
            swim.SetActive(false);
            // The swim button starts hidden; the HUD switches between this set and the ground set.
            hud.SwimmingActive = new[] { swim };
            hud.GroundAvtive = new[] { Child(hud.gameObject, "BtnJump") };

            Root<TargetHP>("TargetHP");

            var attacked = Root<PanelPlayerAttacked>("PanelPlayerAttacked");
            attacked.playerTemplate = FightFlash(attacked.gameObject, "PlayerAttacked");
            attacked.petTemplate = FightFlash(attacked.gameObject, "PetAttacked");

            var die = Root<PanelDie>("PanelDie");
            die.gameObject.AddComponent<Image>().sprite = Art("PanelDie");
            die.GraveImage = Child(die.gameObject, "GraveImage").AddComponent<Image>();
            die.GraveImage.sprite = Art("Grave");
            die.objHide = new[] { Child(die.gameObject, "Hardcore") };
            die.DustSprites = new Sprite[0];
            // The death, resurrection, chest and loot panels all start hidden.
            die.gameObject.SetActive(false);

            var after = Root<Survival.Interface.Game.AfterResurrect.PanelAfterResurrect>("PanelAfterResurrect");
            after.gameObject.AddComponent<Image>().sprite = Art("PanelAfterResurrect");
            after.gameObject.SetActive(false);

            var chest = Root<PanelPlayerChest>("PanelPlayerChest");
            chest.left = FightList<PanelPlayerChestLeft, PanelPlayerChestLeftSlotTemplate>(chest.gameObject, "Left");
            // The template's button exists only after FightList has run, so the listener can be
            // bound only after that call.
            var bagSlot = chest.left.panelTemplateRectTransform.GetComponent<PanelPlayerChestLeftSlotTemplate>();
            bagSlot.panelPlayerChest = chest;
            // A persistent listener is stored on the event itself, so it is part of the template's
            // saved click setup.
            UnityEventTools.AddPersistentListener(bagSlot._thisBtn.onClick, bagSlot.BtnClick);
            chest.right = FightList<PanelPlayerChestRight, PanelPlayerChestRightSlotTemplate>(chest.gameObject, "Right");
            var chestSlot = chest.right.panelTemplateRectTransform.GetComponent<PanelPlayerChestRightSlotTemplate>();
            chestSlot.panelPlayerChest = chest;
            UnityEventTools.AddPersistentListener(chestSlot._thisBtn.onClick, chestSlot.BtnClick);
            chest.gameObject.SetActive(false);

            // A null parent puts the loot list at the scene root.
            var loot = FightList<PanelLoot, SlotTemplate>(null, "PanelLoot");
            loot.gameObject.SetActive(false);
        }

        private static PanelPlayerAttackedImage FightFlash(GameObject parent, string name)
        {
            GameObject flash = Child(parent, name);
            flash.AddComponent<Image>().sprite = Art(name);
            flash.SetActive(false);
            // The component is added after the flash is hidden, so it starts on an inactive
            // object.
            return flash.AddComponent<PanelPlayerAttackedImage>();
        }

        // A list of slots that are buttons with their count.
        private static TList FightList<TList, TSlot>(GameObject parent, string name) where TList : FillScrollBox where TSlot : SlotTemplate
        {
            TList list = SlotList<TList, TSlot>(parent, name);
            GameObject slot = list.panelTemplateRectTransform.gameObject;
            TSlot template = slot.GetComponent<TSlot>();
            // Each slot clicks as a button, shows its count as text inside the count image, and
            // carries a hidden toggle.
            template._thisBtn = slot.AddComponent<Button>();
            template.imgCount = Part<Image>(slot, "imgCount");
            template.textCount = Part<Text>(template.imgCount.gameObject, "textCount");
            GameObject toggle = Child(slot, "Toggle");
            template._thisToogle = toggle.AddComponent<Toggle>();
            toggle.SetActive(false);
            return list;
        }
    }
}
