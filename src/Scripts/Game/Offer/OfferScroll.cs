/*
 * Drives a recycling offer list through a frame8 ScrollRectItemsAdapter8. Awake creates the
 * adapter, and a coroutine started in Start initialises it after three frames and then asks the
 * PanelOfferBuy to refresh. UpdateOffers swaps in a new model list and resizes the adapter. The
 * adapter gives every item the prefab's width or height and copies model fields into the OfferBox
 * of each new or recycled view. Drag events switch the flashing of the panel's next and previous
 * buttons, and the adapter is disposed when this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MonoBehaviours;
using UnityEngine.EventSystems;
using System;

namespace Survival.Interface.Game.Offer 
{

	public class OfferScroll : MonoBehaviour
	{
        /// <summary>
        /// Serializable so that the prefab and the starting data can be set in the inspector.
        /// </summary>
        [Serializable]
        public class MyParams : ScrollRectItemsAdapter.BaseParams
        {
            public RectTransform prefab;
            public List<OfferModel> data = new List<OfferModel>(); // initialize this with your models
        }

		/// <summary>
		/// Plain data that InitOrUpdateItemViewHolder copies into an OfferBox. Looked and Selected
		/// go into reactive properties, and the rest are assigned directly.
		/// </summary>
		public class OfferModel
        {
            public string ImagePath;
            public bool Looked;
            public string Name;
            public bool Selected;
            public int Index;
        }

        /// <summary>
        /// Caches the OfferBox on the root. CollectViews must run after root is assigned, as
        /// InitOrUpdateItemViewHolder does.
        /// </summary>
        public class OfferViewsHolder : ScrollRectItemsAdapter.BaseItemViewsHolder
        {
            public OfferBox OfferPrefab;
            public override void CollectViews()
            {
                base.CollectViews();
                OfferPrefab = root.GetComponent<OfferBox>();
            }
        }

        public class MyScrollRectAdapter : ScrollRectItemsAdapter.ScrollRectItemsAdapter8<MyParams, OfferViewsHolder>
        {
            public OfferScroll Scroll;
            /// <summary>
            /// Holds one entry per item, every entry equal to the prefab size along the scroll
            /// axis. It is rebuilt in ChangeItemCountTo.
            /// </summary>
            private float[] sizes;

            /// <summary>
            /// Both axes read the same array, because only the size along the scroll direction
            /// differs between layouts.
            /// </summary>
            protected override float GetItemHeight(int index)
            {
                return sizes[index];
            }

            protected override float GetItemWidth(int index)
            {
                return sizes[index];
            }
            /// <summary>
            /// While _Params is null the call does nothing at all, not even the base count change.
            /// </summary>
            public override void ChangeItemCountTo(int itemsCount)
            {
                if (_Params == null)
                    return;

                // The array is reallocated only when the item count changes, and its values are
                // refilled each time.
                if (sizes == null || sizes.Length != itemsCount)
                    sizes = new float[itemsCount];

                // changeing sizes for horizontal or vertical scrolling
                if (_Params.scrollRect.horizontal)
                {
                    for (int i = 0; i < itemsCount; ++i)
                        sizes[i] = _Params.prefab.rect.width;
                }
                else
                {
                    for (int i = 0; i < itemsCount; ++i)
                        sizes[i] = _Params.prefab.rect.height;
                }
                base.ChangeItemCountTo(itemsCount);
            }

            /// <summary>
            /// A null root marks a brand-new holder. It gets its own active clone of the prefab
            /// before its views are collected. Recycled holders skip this and are only refilled.
            /// </summary>
            protected override void InitOrUpdateItemViewHolder(OfferViewsHolder newOrRecycled)
            {
                if (newOrRecycled.root == null)
                {
                    newOrRecycled.root = Instantiate(_Params.prefab.gameObject).transform as RectTransform;
                    newOrRecycled.root.gameObject.SetActive(true);

                    newOrRecycled.CollectViews();
                }

                OfferModel model = _Params.data[newOrRecycled.itemIndex];
                // Names the clone by its index, for example "[3]".
                newOrRecycled.root.name = "[" + newOrRecycled.itemIndex + "]";
                newOrRecycled.OfferPrefab.ImagePath.Value = model.ImagePath;
                newOrRecycled.OfferPrefab.Looked.Value = model.Looked;
                newOrRecycled.OfferPrefab.Name = model.Name;
                newOrRecycled.OfferPrefab.Index = model.Index;
                // Gives each box a reference back to this scroll.
                newOrRecycled.OfferPrefab.Scroll = Scroll;
                newOrRecycled.OfferPrefab.Selected.Value = model.Selected;
            }
        }

        public MyParams adapterParams;
        public Text countText;
        private MyScrollRectAdapter _Adapter;
        public List<OfferBox> OfferBoxesList = new List<OfferBox>();
        public PanelOfferBuy OfferPanel;
        private ObservableEndDragTrigger _endDragTrigger;
        private ObservableDragTrigger _dragTrigger;

        private void Awake()
        {
            _endDragTrigger = GetComponent<ObservableEndDragTrigger>();
            _dragTrigger = GetComponent<ObservableDragTrigger>();
            _Adapter = new MyScrollRectAdapter();
            _Adapter.Scroll = this;

        }

        void Start()
        {
            StartCoroutine(DelayedInit());
            _endDragTrigger.OnEndDragAsObservable().SampleFrame(1).Subscribe(x => {
            });
            // Drag events are sampled every five frames. When not dragging, both buttons stop
            // flashing. A positive delta.y flashes next, and any other delta, zero included,
            // flashes previous.
            _dragTrigger.OnDragAsObservable().SampleFrame(5).Subscribe(x => {
                if(!x.dragging)
                {
                    OfferPanel.ScrollNextButtonStopFlash();
                    OfferPanel.ScrollPrevButtonStopFlash();
                    return;
                }
                if(x.delta.y>0)
                {
                    OfferPanel.ScrollNextButtonFlashing();
                    OfferPanel.ScrollPrevButtonStopFlash();
                }
                else
                {
                    OfferPanel.ScrollPrevButtonFlashing();
                    OfferPanel.ScrollNextButtonStopFlash();
                }
            });
        }
        /// <summary>
        /// num is one-based, so ScrollTo(1) goes to item index 0.
        /// </summary>
        public void ScrollTo(int num, float duration)
        {
            _Adapter.ScrollTo(num-1);
        }
        private void OnDestroy()
        {
            // The null check covers an adapter that was never created.
            if (_Adapter != null)
                _Adapter.Dispose();
        }
        IEnumerator DelayedInit()
        {
            yield return null; // really important to wait at least a frame if the scrollview was just enabled (and/or its GameObject activated) or else it won't work
            yield return null; //ждать 3 кадра иначе 1, 2 кадра ничего не делают
            yield return null;
            // Init runs only after the three waited frames, and the panel refresh follows so that
            // it works on an initialised adapter.
            _Adapter.Init(adapterParams);
            OfferPanel.UpdateOfferScroll();
        }

        /// <summary>
        /// Clear empties the old list object before the reference is replaced. The adapter then
        /// reads the passed list itself, so later changes the caller makes to it show up in the
        /// list.
        /// </summary>
        public void UpdateOffers(List<OfferModel> data)
        {
            adapterParams.data.Clear();
            adapterParams.data = data;
            _Adapter.ChangeItemCountTo(data.Count);
        }
        public void test()
        {
            _Adapter.SmoothScrollTo(122345,1);
        }
        public void test2()
        {
            // Lets the adapter recompute its layout for a changed viewport size.
            _Adapter.NotifyScrollViewSizeChanged();
        }

    }
}
