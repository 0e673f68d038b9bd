/*
 * Zenject installer that binds the scene's serialized RewardPanel and GoToShop objects into the
 * container, so that other objects can have them injected.
 */
using Zenject;

namespace Survival.Interface.Game.Offer
{
    public class OfferInstaller : MonoInstaller<OfferInstaller>
    {
        [UnityEngine.SerializeField]
        private RewardPanel _rewardPanel;
        [UnityEngine.SerializeField]
        private GoToShop _goToShop;
        public override void InstallBindings()
        {
            Container.BindInstance<RewardPanel>(_rewardPanel);
            Container.BindInstance<GoToShop>(_goToShop);
        }
    }
}
