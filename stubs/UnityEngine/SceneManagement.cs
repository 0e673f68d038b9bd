// Stand-in for UnityEngine.SceneManagement: scenes registered by name by the host (EngineLoop.RegisterScene);
// a load completes at the start of the next frame, builds the scene's objects and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        private static int nextHandle;
        public readonly int Handle = ++nextHandle;
        public string Name;
        public bool Loaded;

        public IEnumerable<GameObject> Roots()
        {
            return GameObject.AllLive().Where(g => g.SceneOf == this && g.transform.parent == null && g);
        }
    }

    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data == null ? null : data.Name; }
        }

        public int handle
        {
            get { return data == null ? 0 : data.Handle; }
        }

        public bool IsValid()
        {
            return data != null && data.Loaded;
        }

        public GameObject[] GetRootGameObjects()
        {
            return data == null ? new GameObject[0] : data.Roots().ToArray();
        }

        public override bool Equals(object other) { return other is Scene && ((Scene)other).data == data; }
        public override int GetHashCode() { return handle; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static SceneData active;
        private static SceneData dontDestroy;
        private static readonly List<Request> queue = new List<Request>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        private class Request
        {
            public string Name;
            public LoadSceneMode Mode;
            public SceneData Unload;
            public AsyncOperation Operation;
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroy == null) dontDestroy = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };
                return dontDestroy;
            }
        }

        internal static SceneData ActiveSceneData()
        {
            if (active == null)
            {
                active = new SceneData { Name = "Untitled", Loaded = true };
                loaded.Add(active);
            }
            return active;
        }

        internal static void ResetScenes()
        {
            loaded.Clear();
            queue.Clear();
            active = null;
            dontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(loaded[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveSceneData());
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = loaded.FirstOrDefault(s => s.Handle == scene.handle);
            if (d == null) return false;
            Scene old = GetActiveScene();
            active = d;
            if (activeSceneChanged != null) activeSceneChanged(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(loaded.FirstOrDefault(s => s.Name == name));
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!EngineLoop.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var r = new Request { Name = sceneName, Mode = mode, Operation = new AsyncOperation() };
            queue.Add(r);
            return r.Operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = loaded.FirstOrDefault(s => s.Handle == scene.handle);
            // An unload request for the only loaded scene is queued and carried out here, unlike
            // Unity, which refuses to unload the last loaded scene.
            if (d == null) return null;
            var r = new Request { Unload = d, Operation = new AsyncOperation() };
            queue.Add(r);
            return r.Operation;
        }

        // The loads and unloads asked for before this frame, in order.
        internal static void ProcessQueue()
        {
            var batch = queue.ToArray();
            foreach (Request r in batch)
            {
                queue.Remove(r);
                if (r.Unload != null) Unload(r.Unload);
                else Load(r.Name, r.Mode);
                r.Operation.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray())
                {
                    Unload(s);
                }
            }
            var scene = new SceneData { Name = name, Loaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            EngineLoop.BuildScene(scene);
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(new Scene(scene), mode);
                }
                catch (Exception e)
                {
                    EngineLoop.LogException(e);
                }
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.Roots().ToArray())
            {
                root.DestroyNow();
            }
            scene.Loaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
            if (sceneUnloaded != null) sceneUnloaded(new Scene(scene));
        }
    }
}
