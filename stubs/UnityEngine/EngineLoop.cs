// The engine stand-in's player loop (Unity's own loop is not rebuilt): the host and the tests drive it.
// Each frame advances game time by a fixed step, completes scene loads, and runs the MonoBehaviour
// messages as Unity orders them: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame,
// then the objects destroyed during the frame go.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Game seconds per frame.
        public static float FrameStep = 0.05f;

        internal static float time;
        internal static float unscaledTime;
        internal static float deltaTime;
        internal static float timeScale = 1f;
        internal static int frameCount;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Component> pending = new List<Component>();
        private static int deferDepth;
        private static SceneData buildingScene;
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        // Raised each frame after FixedUpdate (the physics stand-in's step).
        internal static event Action FixedStepped;
        // Raised each frame after Update, Invoke and the coroutines (UniRx's main thread, tweens, agents).
        public static event Action Updated;
        // Raised when the engine is reset, so the replacements drop what they hold.
        public static event Action Resetting;

        // Exceptions thrown by the game's messages: logged as Unity does, and kept for the tests.
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool HasQuit { get; private set; }

        internal static bool Building
        {
            get { return deferDepth > 0; }
        }

        internal class BehaviourState
        {
            public bool Awoken;
            public bool Enabled;
            public bool Started;
            public bool Filled;
            public Action Update;
            public Action LateUpdate;
            public Action FixedUpdate;
        }

        private class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public Action Action;
            public float At;
            public float Repeat;
        }

        // ---- host API ----

        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return sceneBuilders.ContainsKey(name);
        }

        // An asset such as a prefab: its components are held, never run; Instantiate makes live copies.
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void Frame()
        {
            frameCount++;
            // Game time advances by the fixed FrameStep scaled by timeScale. Unity's deltaTime is
            // instead the measured real interval between frames, scaled.
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += FrameStep;

            SceneManager.ProcessQueue();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.State.Started || !mb.State.Enabled || !mb) continue;
                mb.State.Started = true;
                object r = Call(mb, "Start", null);
                if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
            }
            // Each running behaviour's FixedUpdate is called exactly once per Frame call, between
            // Start and Update. Unity runs FixedUpdate zero or more times per frame to keep pace
            // with Time.fixedDeltaTime.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.State.FixedUpdate != null && Runs(mb)) Guard(mb.State.FixedUpdate);
            }
            if (FixedStepped != null) Guard(FixedStepped);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.State.Update != null && Runs(mb)) Guard(mb.State.Update);
            }
            RunTimers();
            ResumeCoroutines(false);
            if (Updated != null) Guard(Updated);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.State.LateUpdate != null && Runs(mb)) Guard(mb.State.LateUpdate);
            }
            ResumeCoroutines(true);
            FlushDestroyed();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !HasQuit; i++)
            {
                Frame();
            }
        }

        // Frames until the condition holds, at most the given game seconds; whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = unscaledTime + maxSeconds;
            while (!condition())
            {
                if (unscaledTime >= end || HasQuit) return false;
                Frame();
            }
            return true;
        }

        // As Unity on exit: OnApplicationQuit, then every object goes, and PlayerPrefs are written.
        public static void Quit()
        {
            if (HasQuit) return;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb && mb.State.Awoken) Call(mb, "OnApplicationQuit", null);
            }
            PlayerPrefs.Save();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go && go.transform.parent == null) go.DestroyNow();
            }
            HasQuit = true;
        }

        // A clean engine: no objects, scenes, timers; time at zero; saves under the given folder.
        public static void Reset(string persistentDataPath)
        {
            if (Resetting != null) Resetting();
            behaviours.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            timers.Clear();
            pending.Clear();
            deferDepth = 0;
            buildingScene = null;
            sceneBuilders.Clear();
            GameObject.ForgetAll();
            SceneManager.ResetScenes();
            Errors.Clear();
            time = unscaledTime = deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            HasQuit = false;
            Application.SetPersistentDataPath(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Clear();
            Input.Clear();
        }

        // ---- scenes ----

        internal static SceneData SceneForNewObjects()
        {
            return buildingScene ?? SceneManager.ActiveSceneData();
        }

        internal static void BuildScene(SceneData scene)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(scene.Name, out build)) return;
            SceneData outer = buildingScene;
            buildingScene = scene;
            BeginDeferred();
            try
            {
                build();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                buildingScene = outer;
                EndDeferred();
            }
        }

        // Awake and OnEnable wait until every object being built or copied exists, as in a scene load.
        internal static void BeginDeferred()
        {
            deferDepth++;
        }

        internal static void EndDeferred()
        {
            if (--deferDepth > 0) return;
            var list = pending.ToArray();
            pending.Clear();
            foreach (Component c in list)
            {
                var mb = c as MonoBehaviour;
                if (mb == null || !mb) continue;
                if (mb.gameObject.FromScene) Fill(mb);
            }
            foreach (Component c in list)
            {
                var mb = c as MonoBehaviour;
                if (mb == null || !mb || !mb.gameObject.activeInHierarchy) continue;
                Wake(mb);
            }
        }

        private static void Fill(MonoBehaviour mb)
        {
            if (mb.State.Filled) return;
            mb.State.Filled = true;
            ReferenceFiller.Fill(mb);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.IsAsset) return;
            behaviours.Add(mb);
            mb.State.Update = Bind(mb, "Update");
            mb.State.LateUpdate = Bind(mb, "LateUpdate");
            mb.State.FixedUpdate = Bind(mb, "FixedUpdate");
            if (Building)
            {
                pending.Add(c);
                return;
            }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.State.Awoken)
            {
                if (mb.gameObject.FromScene) Fill(mb);
                mb.State.Awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb && mb.enabled && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (mb.State.Enabled) return;
            mb.State.Enabled = true;
            Call(mb, "OnEnable", null);
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.State.Enabled) return;
            mb.State.Enabled = false;
            Call(mb, "OnDisable", null);
        }

        internal static void ActivityChanged(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var entry in before)
            {
                GameObject go = entry.Key;
                bool now = go.activeInHierarchy;
                if (now == entry.Value) continue;
                foreach (Component c in go.ComponentList.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || !mb || pending.Contains(mb)) continue;
                    if (now)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        if (mb.State.Awoken) Disable(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.State.Awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Enable(mb);
            else Disable(mb);
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return mb.State.Started && mb.State.Enabled && !mb.destroyed;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list)
                {
                    if (!o.destroyed) o.DestroyNow();
                }
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            // As in Unity, OnDisable runs from the top down while the children are still there.
            foreach (Component c in go.ComponentList.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.State.Awoken) Disable(mb);
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.ComponentList.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.State.Awoken)
                {
                    Disable(mb);
                    Call(mb, "OnDestroy", null);
                }
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
                pending.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- messages by name, as Unity finds them: any visibility, the most derived first ----

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length)
                    .FirstOrDefault();
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        private static Action Bind(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0 || m.ReturnType != typeof(void)) return null;
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        private static object Call(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void Message(object target, string name, object arg)
        {
            Call(target, name, arg);
        }

        private static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        public static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- Invoke and timed actions, in game time ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            timers.Add(new Timer { Owner = mb, Method = method, At = time + delay, Repeat = repeat });
        }

        internal static void After(float delay, Action action)
        {
            timers.Add(new Timer { Action = action, At = time + delay, Repeat = -1f });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            timers.RemoveAll(t => t.Owner == (object)mb && (method == null || t.Method == method));
        }

        private static void RunTimers()
        {
            foreach (Timer t in timers.Where(x => x.At <= time).OrderBy(x => x.At).ToArray())
            {
                if (!timers.Contains(t)) continue;
                if (t.Repeat > 0f) t.At += t.Repeat;
                else timers.Remove(t);
                if (t.Action != null)
                {
                    Guard(t.Action);
                }
                else if (!t.Owner)
                {
                    timers.Remove(t);
                }
                else
                {
                    Call(t.Owner, t.Method, null);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            Advance(c);
            if (!c.Done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(x => x.Owner == (object)owner && which(x)).ToArray())
            {
                c.Done = true;
                coroutines.Remove(c);
            }
        }

        private static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.Done = true;
                    return;
                }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        c.Done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    c.Stack.Push((IEnumerator)current);
                    continue;
                }
                c.Wait = current;
                c.WaitFrame = frameCount;
                if (current is WaitForSeconds) c.ResumeAt = time + ((WaitForSeconds)current).Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return time >= c.ResumeAt;
            if (w is Coroutine) return ((Coroutine)w).Done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            // Any waited-on value not named above, null included, resumes in the first later
            // frame, at the point after Update. In Unity, WaitForFixedUpdate resumes after
            // FixedUpdate instead, a case this check does not treat apart.
            return frameCount > c.WaitFrame;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Done || !c.Owner) continue;
                if (!Ready(c, endOfFrame)) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.Done || !c.Owner);
        }
    }
}
