/*
 * A clickable offer tile. Its reactive properties drive the selection contour, the unseen
 * indicator and the icon sprite, and a click passes its Name to PanelOfferBuy to select it. It
 * adds itself to its OfferScroll's list in Start and removes itself in OnDestroy, so Scroll,
 * Looked and ImagePath must be set before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Collections.Generic;

namespace Survival.Interface.Game.Offer
{
    public class OfferBox : MonoBehaviour
    {
        public Image OfferImage;
        public Image ContourImage;
        public int Index;
        public Image IndicatorGameObject;

        [HideInInspector] public BoolReactiveProperty Looked;
        [HideInInspector] public StringReactiveProperty ImagePath;
        [HideInInspector] public OfferScroll Scroll;

        public BoolReactiveProperty Selected;

        [HideInInspector] public string Name;

        private ObservablePointerClickTrigger _clickTrigger;

        private void Awake()
        {
            // The ObservablePointerClickTrigger must sit on the same object, because Start
            // subscribes to its clicks.
            _clickTrigger = GetComponent<ObservablePointerClickTrigger>();
        }


        void Start()
        {
            Selected.Subscribe(x =>
            {
                if (x)
                {
                    ContourImage.gameObject.SetActive(true);
                }
                else
                {
                    ContourImage.gameObject.SetActive(false);
                }
            });
            Looked.Subscribe(x =>
            {
                // The dot stays visible until the offer has been looked at.
                IndicatorGameObject.enabled = !x;
            });
            ImagePath.Subscribe(x =>
            {
                // ImagePath is relative to the icon folder, so "a" loads "icon/a".
                OfferImage.sprite = MyLoad.sprite("icon/" + x);
            });
            _clickTrigger.OnPointerClickAsObservable().Subscribe(x =>
            {
                PanelOfferBuy.Instance.UpdateSelectedOffer(Name);
            });

            // UniRx subscriptions fire at once with the current value, so this overrides an
            // initial true from Selected until it changes again.
            ContourImage.gameObject.SetActive(false);

            Scroll.OfferBoxesList.Add(this);
        }

        private void OnDestroy()
        {
            Scroll.OfferBoxesList.Remove(this);
        }
    }
}
