// What a scene would have set in the inspector: a serialized reference still empty when a scene's component
// wakes is filled. An engine type gets a blank placeholder child named after the field; a type of the
// game's own gets the scene's one object of that type, made on first need. Lists and arrays stay as set.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ReferenceFiller
    {
        public static void Fill(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    if (f.GetCustomAttributes(true).Any(a => a.GetType().Name == "InjectAttribute")) continue;
                    object current = f.GetValue(mb);
                    var uo = current as Object;
                    if (current != null && (ReferenceEquals(uo, null) || uo)) continue;
                    object value = Make(mb, f.FieldType, f.Name);
                    if (value != null) f.SetValue(mb, value);
                }
            }
        }

        private static object Make(MonoBehaviour owner, Type type, string fieldName)
        {
            if (type.IsArray || type.IsInterface || type.IsAbstract || type == typeof(string)) return null;
            if (typeof(IEnumerable).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                return type.Assembly == typeof(Object).Assembly ? Placeholder(owner, type, fieldName) : SceneObject(owner, type);
            }
            if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private static object Placeholder(MonoBehaviour owner, Type type, string fieldName)
        {
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Object)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = new GameObject(fieldName);
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return child.AddComponent(type);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = fieldName;
            return asset;
        }

        private static object SceneObject(MonoBehaviour owner, Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            var scene = owner.gameObject.SceneOf;
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go.SceneOf != scene || !go) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            var made = new GameObject(type.Name);
            made.MoveToScene(scene);
            made.FromScene = true;
            return made.AddComponent(type);
        }
    }
}
