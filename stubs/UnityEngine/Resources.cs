// Stand-in for UnityEngine.Resources: text assets are the files the build copies from src/Assets/Resources;
// an asset the host registered is returned as it is; a prefab or art asset that is not there is a blank
// placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        // For the host: an asset (a prefab with its components, say) that a scene's Resources folder would hold.
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            placeholders.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (registered.TryGetValue(path, out asset) && asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return ((GameObject)asset).GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                if (systemTypeInstance == typeof(TextAsset)) return null;
            }
            // An asset of that name that the host registered in another folder is there, only not at this path;
            // a sprite path answers its placeholder all the same.
            string shortName = path.Split('/').Last();
            if (systemTypeInstance != typeof(Sprite) && registered.Keys.Any(k => k.Split('/').Last() == shortName)) return null;
            return Placeholder(path, systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance);
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file);
        }

        private static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (placeholders.TryGetValue(key, out asset)) return asset;
            string shortName = path.Split('/').Last();
            if (type == typeof(GameObject))
            {
                asset = EngineLoop.NewPrefab(shortName);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = EngineLoop.NewPrefab(shortName);
                asset = go.GetComponent(type) ?? go.AddComponent(type);
            }
            else if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = shortName;
            }
            placeholders[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get
            {
                string s = System.Text.Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }
}
