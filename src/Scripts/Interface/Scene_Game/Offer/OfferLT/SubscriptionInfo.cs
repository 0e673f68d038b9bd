/*
 * Shows and hides a subscription info panel by switching its own GameObject on or off; PanelShow
 * and PanelHide do nothing beyond that.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Survival.Incendent;
using Survival.Interface;
using UniRx;
using Survival.Interface.Game.Offer;

namespace Survival.Interface.Game.Offer
{
    public class SubscriptionInfo : MonoBehaviour
    {
        Currency _currentCurr;

        public void PanelShow()
        {
            gameObject.SetActive(true);
        }

        public void PanelHide()
        {
            gameObject.SetActive(false);
        }
    }
}
