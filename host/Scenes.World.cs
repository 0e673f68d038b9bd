/*
 * Builds the world of each region scene on top of the base objects that Scenes.cs creates, and
 * adds one piece to two other scenes: the boot scene registers the torch prefab, and UI_Controller
 * gets the game-time updater. For a region, the sky's weather component is handed to AverageFPS,
 * which the rain is given in turn. The player prefab of that scene's SceneIsland receives the
 * skill particles. The egg nest goes under the region's SpawnResourceController and is handed to
 * the CollectingController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // The world of a region: the sky and its weather with the rain around the player and the fog, an altar, the
    // nest of Nasatoceratops eggs, a Christmas tree, the pool of prefabs, the analytics grid, and decorations.
    public static partial class Scenes
    {
        // Where the Christmas tree stands, and how many eggs the nest holds (the player starts at the origin).
        public static readonly Vector3 TreePosition = new Vector3(-30f, 0f, -30f);
        /// <summary>
        /// Also the loop count of the nest, so changing it changes how many consecutive resource
        /// ids are taken from the egg type's minimum.
        /// </summary>
        public const int EggCount = 20;

        static partial void WorldParts(string scene)
        {
            if (scene == Boot)
            {
                // Only the boot scene registers the torch, so the prefab is made once rather than
                // with every scene that is built.
                Resources.Register("prefab/Weapon/Torch", TorchPrefab());
            }
            if (scene == "UI_Controller")
            {
                Root<UpdateGameTime>("UpdateGameTime");
            }
            // Any scene not listed in Regions stops here, so everything below is built for regions
            // only.
            if (System.Array.IndexOf(Regions, scene) < 0)
            {
                return;
            }

            // The sky: time of day and weather (the admin panel's override on the same object).
            GameObject sky = Root<TOD_Sky>("Sky").gameObject;
            var weather = sky.AddComponent<TOD_Weather>();
            sky.AddComponent<WeatherUpdateer>();

            var fps = Root<AverageFPS>("AverageFPS");
            // The same weather component is stored on AverageFPS, and the rain below is given this
            // AverageFPS, so the rain reaches the weather through it.
            fps.weater = weather;
            fps.cameraClipLayer = fps.gameObject.AddComponent<CameraClipLayer>();
            // One entry per layer with its factor. NameToLayer returns -1 for a layer name the
            // project does not define, and that value is stored as it is.
            fps.cameraClipLayer.list = new List<ClipLayer>
            {
                new ClipLayer(LayerMask.NameToLayer("NPC"), "NPC", 1f),
                new ClipLayer(LayerMask.NameToLayer("Buildings"), "Buildings", 0.5f),
                new ClipLayer(LayerMask.NameToLayer("Resources"), "Resources", 0.75f),
                new ClipLayer(LayerMask.NameToLayer("ResourcesBig"), "ResourcesBig", 0.8f),
                new ClipLayer(LayerMask.NameToLayer("StaticBig"), "StaticBig", 1f)
            };

            var rain = Root<RainController>("Rain");
            rain.AFPS = fps;
            Child(rain.gameObject, "RainParticles").AddComponent<ParticleSystem>();
            GameObject rainSound = Child(rain.gameObject, "RainSound");
            rainSound.AddComponent<AudioSource>().loop = true;
            rain.sndRain = rainSound.AddComponent<MySound>();
            // An AudioClip that holds only the name Rain.
            rain.sndRain.multipleSounds = new List<AudioClip> { new AudioClip { name = "Rain" } };

            // The skills' particles around the player.
            var island = System.Linq.Enumerable.First(Object.FindObjectsOfType<SceneIsland>(), i => i.gameObject.scene.name == scene);
            var skills = island.PlayerPrefab.AddComponent<PlayerSkillsEnable>();
            skills.charge = new ParticleSystem[3];
            skills.particles = new ParticleSystem[3];
            // Indexes 0 to 2 are cast to SkillsEnum, so each child is named Charge_ or Skill_
            // followed by that enum value's name.
            for (int i = 0; i < 3; i++)
            {
                skills.charge[i] = Child(island.PlayerPrefab, "Charge_" + (SkillsEnum)i).AddComponent<ParticleSystem>();
                skills.particles[i] = Child(island.PlayerPrefab, "Skill_" + (SkillsEnum)i).AddComponent<ParticleSystem>();
            }

            // Island_1's altar gives the healing skill, Island_2's opens a part of the map.
            var altar = Place("Altar", new Vector3(-30f, 0f, 30f)).gameObject.AddComponent<AltarController>();
            // Regions[0] is Island_1, so Island_2, and any region added later, gets OpenMap.
            altar.skill = scene == Regions[0] ? SkillsEnum.Heal : SkillsEnum.OpenMap;
            altar.gameObject.AddComponent<SphereCollider>().isTrigger = true;

            // The nest: eggs are resources gathered by hand, under the region's resources.
            var resources = System.Linq.Enumerable.FirstOrDefault(Object.FindObjectsOfType<SpawnResourceController>(), r => r.gameObject.scene.name == scene)
                ?? Root<SpawnResourceController>("SpawnResourceController");
            Transform nest = Place("NasatoceratopsEggs", new Vector3(30f, 0f, -30f));
            // With worldPositionStays true, the nest stays at (30, 0, -30) in the world, whatever
            // the parent's transform is.
            nest.SetParent(resources.transform, true);
            for (int i = 0; i < EggCount; i++)
            {
                GameObject egg = Child(nest.gameObject, "Nasatoceratops_Egg");
                // The eggs are laid five to a row, 3 m apart, using integer division for the row.
                // Egg 7 goes to (7 % 5 * 3, 0, 7 / 5 * 3) = (6, 0, 3), and egg 19 goes to (12, 0,
                // 9).
                egg.transform.localPosition = new Vector3(i % 5 * 3f, 0f, i / 5 * 3f);
                egg.tag = "Resources";
                egg.layer = LayerMask.NameToLayer("Resources");
                egg.AddComponent<SphereCollider>().radius = 0.3f;
                var obj = egg.AddComponent<ResourceObject>();
                obj.typeId = 100011;
                // The ids run upward from the type's minimum, one per egg, so eggs 0 to 19 take
                // twenty consecutive ids.
                obj.uniqueId = SurvivalClient.EditorHelper.SetUniqueIdResources.GetMinValue(100011) + i;
                // The egg gets empty material arrays rather than null ones.
                obj.dissolvingMat = new Material[0];
                obj.staticMat = new Material[0];
                obj.outlineMat = new Material[0];
            }
            Root<CollectingController>("CollectingController").NasatoceratopsEggParent = nest;

            var tree = Place("ChristmasTree", TreePosition).gameObject.AddComponent<ChristmasTree>();
            GameObject treeTrigger = Child(tree.gameObject, "Trigger");
            treeTrigger.AddComponent<SphereCollider>().isTrigger = true;
            // GetComponent fetches the collider just added so that its radius can be set to 5 m.
            treeTrigger.GetComponent<SphereCollider>().radius = 5f;
            treeTrigger.AddComponent<ChristmasTreeTrigger>().tree = tree;

            Root<PullObjects>("PullObjects");

            var rooms = Root<WorldRooms>("WorldRooms");
            // Two placed points at ±1000 m on x and z give WorldRooms its bounds.
            rooms.minWorldPosition = Place("MinWorldPosition", new Vector3(-1000f, 0f, -1000f));
            rooms.maxWorldPosition = Place("MaxWorldPosition", new Vector3(1000f, 0f, 1000f));

            // Decorations.
            Root<SatActiveObjectFromTime>("Lighthouse");
            Place("Fish", new Vector3(0f, -5f, 200f)).gameObject.AddComponent<FishForce>();
            GameObject trail = Place("Trail", new Vector3(0f, 20f, 100f)).gameObject;
            trail.AddComponent<MeshFilter>();
            trail.AddComponent<MeshRenderer>();
            trail.AddComponent<MeshTrail>();
            Place("Sign", new Vector3(5f, 0f, 5f)).gameObject.AddComponent<LookAtCamera>();
            Root<ParticleSystem>("WaterCircle").gameObject.AddComponent<WaterCircle>();
        }

        // The torch in the player's hand: its flame flickers and its fire burns while it is out.
        private static GameObject TorchPrefab()
        {
            // NewPrefab makes an object with no valid scene, so Child below makes the stick, flame
            // and fire as prefab objects too.
            GameObject torch = EngineLoop.NewPrefab("Torch");
            Child(torch, "Stick");
            GameObject flame = Child(torch, "Flame");
            flame.AddComponent<Light>();
            // A 3 s curve that runs from 1 down to 0.7 at 1.5 s and back up to 1.
            flame.AddComponent<Torch>().ac = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.5f, 0.7f), new Keyframe(3f, 1f));
            // The fire starts inactive, so only the flame and its light show until something
            // activates it.
            Child(torch, "Fire").AddComponent<ParticleSystem>().gameObject.SetActive(false);
            return torch;
        }
    }
}
