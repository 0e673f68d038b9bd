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
            Fill(mb, mb, 0);
        }

        // The fields of a component, and of the serializable objects it holds (a list adapter's parameters, say).
        private static void Fill(MonoBehaviour owner, object target, int depth)
        {
            for (Type t = target.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    if (f.GetCustomAttributes(true).Any(a => a.GetType().Name == "InjectAttribute")) continue;
                    object current = f.GetValue(target);
                    var uo = current as Object;
                    if (current == null || (!ReferenceEquals(uo, null) && !uo))
                    {
                        current = Make(owner, f.FieldType, f.Name);
                        if (current != null) f.SetValue(target, current);
                    }
                    if (current != null && depth < 3 && !(current is Object) && IsPlainSerializable(current.GetType()))
                    {
                        Fill(owner, current, depth + 1);
                    }
                }
            }
        }

        private static bool IsEngineType(Type type)
        {
            return type == typeof(object) || (type.Assembly == typeof(Object).Assembly && type.Namespace != null && type.Namespace.StartsWith("UnityEngine"));
        }

        private static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && type.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string);
        }

        private static object Make(MonoBehaviour owner, Type type, string fieldName)
        {
            // Unity gives a serialized array or list left unset an empty one; here an unset one
            // stays null.
            if (type.IsArray || type.IsInterface || type.IsAbstract || type == typeof(string)) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                return type.Assembly == typeof(Object).Assembly ? Placeholder(owner, type, fieldName) : SceneObject(owner, type);
            }
            if (typeof(IEnumerable).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return null;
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
                // A control is made as Unity's menu makes one: on the Image it shows.
                if (typeof(UI.Selectable).IsAssignableFrom(type)) child.AddComponent<UI.Image>();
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
