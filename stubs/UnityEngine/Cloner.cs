// Instantiate for the engine stand-in: a copy of the object, its children and components with their
// serialized values; references inside the copy point at the copy. Awake runs once the copy is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.BeginDeferred();
            try
            {
                GameObject root = CloneObject(srcRoot, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    var src = pair.Key as Component;
                    if (src != null && !(src is Transform)) CopyFields(src, pair.Value, map);
                }
                Transform t = root.transform;
                if (parent == null || worldSpace)
                {
                    t.localPosition = srcRoot.transform.position;
                    t.localRotation = srcRoot.transform.rotation;
                }
                if (parent != null) t.SetParent(parent, worldSpace);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                return (Object)map[original];
            }
            finally
            {
                EngineLoop.EndDeferred();
            }
        }

        private static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.FromScene = true;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            var srt = st as RectTransform;
            var drt = dt as RectTransform;
            if (srt != null && drt != null)
            {
                drt.sizeDelta = srt.sizeDelta;
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
            }
            foreach (Component c in src.ComponentList)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = go.AddComponentRaw(c.GetType());
            }
            foreach (Transform child in st.Children)
            {
                GameObject copy = CloneObject(child.gameObject, map);
                copy.transform.SetParent(dt, false);
            }
            return go;
        }

        // Engine types keep all their values; the game's types their serialized fields, as Unity copies them.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            CopyFields(src, dst, map, 0);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !IsSerialized(f)) continue;
                    // Compiler-generated backing fields of the game's types are never copied here,
                    // unlike Unity, which serializes an auto-property's backing field marked with
                    // [field: SerializeField].
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !engine) continue;
                    object v = CloneValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool Cloneable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                   || (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(typeof(IDictionary).IsAssignableFrom(t)));
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            // Every struct is copied whole here, with all its fields, while Unity serializes only
            // structs marked Serializable and only their serialized fields.
            if (t.IsValueType) return v;
            var uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            if (depth > 8) return Skip;
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                if (!Cloneable(et)) return Skip;
                var a = (Array)v;
                var copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!Cloneable(t.GetGenericArguments()[0])) return Skip;
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object c = CloneValue(e, map, depth + 1);
                    list.Add(c == Skip ? null : c);
                }
                return list;
            }
            if (!Cloneable(t)) return Skip;
            object inst;
            try
            {
                inst = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                inst = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
