// Stand-in for Unity's rendering components and settings: there is no renderer, so renderers, meshes, lights
// and the fog and quality settings hold what the game sets and reads. A renderer without art holds one blank
// material; its .material is its own copy of the shared one, as Unity makes it on first use.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Which renderer made each material instance, so that a copied renderer makes its own.
        private static readonly ConditionalWeakTable<Material, Renderer> instances = new ConditionalWeakTable<Material, Renderer>();
        private Material[] shared;

        private Material[] Shared
        {
            get
            {
                if (shared == null) shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return shared;
            }
        }

        public Material sharedMaterial
        {
            get { return Shared.Length > 0 ? Shared[0] : null; }
            set
            {
                if (Shared.Length == 0) shared = new[] { value };
                else Shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                Material current = sharedMaterial;
                Renderer maker;
                if (current == null || (instances.TryGetValue(current, out maker) && maker == this)) return current;
                var instance = new Material(current) { name = current.name + " (Instance)" };
                instances.Add(instance, this);
                Shared[0] = instance;
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    // Level-of-detail groups only mark objects here: every level shows the same nothing.
    public class LODGroup : Component
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public enum FogMode
    {
        ExponentialSquared = 3
    }

    // Unity's defaults for a new scene; reset with the engine.
    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;
        public static float fogStartDistance;
        public static float fogEndDistance;
        public static FogMode fogMode;

        static RenderSettings()
        {
            Defaults();
            EngineLoop.Resetting += Defaults;
        }

        private static void Defaults()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            fogMode = FogMode.ExponentialSquared;
        }
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150f;

        static QualitySettings()
        {
            EngineLoop.Resetting += () => shadowDistance = 150f;
        }
    }
}
