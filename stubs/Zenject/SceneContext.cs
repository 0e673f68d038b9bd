// Replacement for Zenject's MonoInstaller and SceneContext: Run() lets the installers bind into a new
// container, then injects the [Inject] members of the components. The game runs its one context once all
// its additive scenes are loaded, so the context serves every loaded scene.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        internal DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public class SceneContext : MonoBehaviour
    {
        // As set in the inspector; when it is empty, the installers on this object and then in the loaded scenes.
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        private DiContainer container;

        public void Run()
        {
            if (container != null)
            {
                Debug.LogError("SceneContext.Run: the context has already run");
                return;
            }
            container = new DiContainer();
            var roots = new List<GameObject>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                roots.AddRange(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects());
            }
            var installers = new List<MonoInstaller>();
            foreach (MonoInstaller installer in Installers)
            {
                if (installer != null) installers.Add(installer);
            }
            if (installers.Count == 0)
            {
                installers.AddRange(GetComponents<MonoInstaller>());
                foreach (GameObject root in roots)
                {
                    foreach (MonoInstaller installer in root.GetComponentsInChildren<MonoInstaller>(true))
                    {
                        if (!installers.Exists(i => ReferenceEquals(i, installer))) installers.Add(installer);
                    }
                }
            }
            foreach (MonoInstaller installer in installers)
            {
                installer.container = container;
                installer.InstallBindings();
            }
            foreach (GameObject root in roots)
            {
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    container.QueueForInject(mb);
                }
            }
            container.InjectQueued();
        }
    }
}
