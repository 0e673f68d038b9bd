/*
 * Registers the quest system's scene objects with the Zenject container. Each serialized field is
 * bound as the instance for its own type. Every [Inject] of that type therefore receives the scene
 * object assigned in the inspector rather than a new one.
 */
using Survival.Timer;
using UnityEngine;
using Zenject;

namespace Survival.Incendent
{
    // Привязки квестовой системы для [Inject] её панелей и менеджеров
    public class IncendentInstaller : MonoInstaller<IncendentInstaller>
    {
        [SerializeField]
        private IncendentChecker _incendentChecker;
        [SerializeField]
        private AtomicActionChecker _atomicActionChecker;
        [SerializeField]
        private TimerChecker _timerChecker;
        [SerializeField]
        private QuestInfoPanel _questInfoPanel;
        [SerializeField]
        private PanelQuest _panelQuest;
        [SerializeField]
        private MenuQuestContainer _menuQuestContainer;

        public override void InstallBindings()
        {
            Container.BindInstance<IncendentChecker>(_incendentChecker);
            Container.BindInstance<AtomicActionChecker>(_atomicActionChecker);
            Container.BindInstance<TimerChecker>(_timerChecker);
            Container.BindInstance<QuestInfoPanel>(_questInfoPanel);
            Container.BindInstance<PanelQuest>(_panelQuest);
            Container.BindInstance<MenuQuestContainer>(_menuQuestContainer);
        }
    }
}
