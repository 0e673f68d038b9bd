using UnityEngine;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    // Привязки экрана питомцев для [Inject] (таймер воскрешения в PanelPetResTimerPanel)
    public class PetInstaller : MonoInstaller<PetInstaller>
    {
        [SerializeField]
        private PetTimerChecker _petTimerChecker;

        public override void InstallBindings()
        {
            Container.BindInstance<PetTimerChecker>(_petTimerChecker);
        }
    }
}
