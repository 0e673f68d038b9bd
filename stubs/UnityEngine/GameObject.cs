// Stand-in for UnityEngine.GameObject: activity, tag and layer, its components, and the scene it lives in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool active = true;
        private Transform ownTransform;
        internal SceneData SceneOf;
        // A prefab or other asset: not in a scene, never active, its components never run.
        internal bool IsAsset;
        // Built by a scene or copied by Instantiate: empty serialized references get filled before Awake.
        internal bool FromScene;
        public int layer;
        public bool isStatic;
        private string objectTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            IsAsset = asset;
            // Every object, asset or live, gets a RectTransform as its transform component, where
            // Unity's new GameObject gets a plain Transform.
            ownTransform = new RectTransform();
            ownTransform.Attach(this);
            ComponentList.Add(ownTransform);
            if (!asset)
            {
                SceneOf = EngineLoop.SceneForNewObjects();
                FromScene = EngineLoop.Building;
                live.Add(this);
            }
        }

        internal static IEnumerable<GameObject> AllLive()
        {
            return live.ToArray();
        }

        // On a reset every object goes without its messages, so what still refers to one sees it destroyed.
        internal static void ForgetAll()
        {
            foreach (GameObject go in live)
            {
                go.destroyed = true;
                foreach (Component c in go.ComponentList)
                {
                    c.destroyed = true;
                }
            }
            live.Clear();
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return objectTag; }
            // Any string is stored as the tag here. Unity throws a UnityException when the tag is
            // not defined in its tag list.
            set { objectTag = value; }
        }

        public bool CompareTag(string t)
        {
            return objectTag == t;
        }

        public Scene scene
        {
            get { return SceneOf == null ? default(Scene) : new Scene(SceneOf); }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || IsAsset || destroyed) return false;
                Transform p = ownTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            var before = SubtreeActivity();
            active = value;
            EngineLoop.ActivityChanged(before);
        }

        // Each object of the subtree with whether it was active in the hierarchy before a change.
        internal List<KeyValuePair<GameObject, bool>> SubtreeActivity()
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Collect(this, list);
            return list;
        }

        private static void Collect(GameObject go, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
            foreach (Transform child in go.transform.Children)
            {
                Collect(child.gameObject, list);
            }
        }

        internal void MoveToScene(SceneData scene)
        {
            SceneOf = scene;
            foreach (Transform child in transform.Children)
            {
                child.gameObject.MoveToScene(scene);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by each RequireComponent (m_Type0) is added here.
                // Unity also adds the second and third required types.
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            return AddComponentRaw(componentType);
        }

        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            ComponentList.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.IsAsset) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.Children)
            {
                CollectInChildren(child.gameObject, type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy || IsAsset) list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        // By name, or by a path of names from a root, among the active objects.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in live)
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                if (go.transform.parent != null) continue;
                Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and so null from FindWithTag
            // and FindGameObjectWithTag. Unity throws a UnityException for an undefined tag.
            return live.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Transform p = transform.parent;
            EngineLoop.DestroyGameObject(this);
            if (p != null) p.RemoveChild(transform);
            live.Remove(this);
        }
    }
}
