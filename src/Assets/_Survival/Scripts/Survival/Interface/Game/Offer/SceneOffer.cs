/*
 * Holds the offer scene's panels and checker. On the UI-loaded event it activates the checker and
 * initialises the reward panel and the checker. Instance is assigned in Start, not Awake, so it is
 * null for code running in other objects' Awake.
 */
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    public class SceneOffer : MonoBehaviour
    {
        #region Public Fields

        public PanelOfferBuy PanelOffer;

        public RewardPanel RewardPanel;

        public OfferChecker Checker;

        public RewardItemInfo RewardItemInfo;
        #endregion

        #region Private Fields

        OfferInstaller _installer;
        #endregion

        #region Private Methods

        private void GetRef(EventUILoaded arg)
        {
            Checker.gameObject.SetActive(true);
            RewardPanel.Init();
            Checker.Init();
        }

        #endregion


        #region Protected Methods

        public static SceneOffer Instance;

        private void Start()
        {
            Instance = this;
            // RewardPanel.Init runs here and again when the UI-loaded event arrives.
            RewardPanel.Init();  
        }

        private void Awake()
        {
            OnEnable();
        }

        private void OnEnable()
        {
            Events.instance.AddListener<EventUILoaded>(GetRef);
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventUILoaded>(GetRef);

        }

        #endregion
    }
}
