/*
 * Scene entry point for quests. Awake publishes this object as the static Instance, and while
 * enabled it waits for EventUILoaded to switch the IncendentChecker's object on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Incendent
{
    public class SceneQuest : MonoBehaviour
    {
        public static SceneQuest Instance;

        public IncendentChecker Checker;
        public AtomicActionChecker LogChecker;

        IncendentInstaller _installer;

        public MenuQuestContainer MenuQuest;
        public PanelQuest Panel;

        void GetRef(EventUILoaded arg)
        {
            Checker.gameObject.SetActive(true);
        }

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            Events.instance.AddListener<EventUILoaded>(GetRef);
        }

        void OnDisable()
        {
            // Removing the listener here keeps a disabled object from reacting to later UI loads.
            Events.instance.RemoveListener<EventUILoaded>(GetRef);
        }
    }
}
