// Stand-in for Unity's art assets: sprites, textures, materials, clips and meshes. There is no renderer;
// each is a plain holder of what the game sets and reads, and missing art is a blank one.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
        internal Color32[] pixels;

        // Row 0 at the bottom; blank at the texture's size until something is put there.
        internal Color32[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height) pixels = new Color32[width * height];
                return pixels;
            }
        }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public Rect textureRect
        {
            get { return rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
        }

        private Material()
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            properties[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white;
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            properties[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) ? v as Texture : null;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // A call the clip makes to the scripts on the Animator's object at its time (seconds into the clip).
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }
}
