/*
 * Feeds the quest list into a recycling scroll view built on ScrollRectItemsAdapter8, binding each
 * displayed QuestBox to a QuestModel. Awake creates the adapter and links it back to this
 * component. Start defers the adapter's Init and the panel's UpdateQuestScroll to a later
 * main-thread pass, and ties drag begin and end to the checker's InDrag flag. After that,
 * UpdateQuests swaps in a new model list and resizes the adapter, which binds items through
 * InitOrUpdateItemViewHolder.
 */
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Models = Survival.Incendent;

namespace Survival.Incendent
{
    public class QuestMainScroll : MonoBehaviour
    {
        [Serializable]
        public class MyParams : ScrollRectItemsAdapter.BaseParams
        {
            public RectTransform prefab;
            public List<QuestModel> data = new List<QuestModel>();
        }

        public class QuestViewsHolder : ScrollRectItemsAdapter.BaseItemViewsHolder
        {
            public QuestBox QuestPrefab;

            public override void CollectViews()
            {
                base.CollectViews();

                QuestPrefab = root.GetComponent<QuestBox>();
            }
        }

        public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, QuestViewsHolder>
        {
            public QuestMainScroll Scroll;
            float[] sizes;


            protected override float GetItemHeight(int index)
            {
                return sizes[index];
            }

            protected override float GetItemWidth(int index)
            {
                return sizes[index];
            }


            /// <summary>
            /// Gives every item the prefab's width when the scroll is horizontal, or its height
            /// otherwise, so all entries share one size; GetItemHeight and GetItemWidth both read
            /// this array. Before Init sets _Params it only resizes the array and returns without
            /// notifying the base adapter.
            /// </summary>
            public override void ChangeItemCountTo(int itemsCount)
            {
                if (sizes == null || sizes.Length != itemsCount)
                {
                    sizes = new float[itemsCount];
                }

                if(_Params == null)
                {
                    return;
                }

                if (_Params.scrollRect.horizontal)
                {
                    for (int i = 0; i < itemsCount; i++)
                    {
                        sizes[i] = _Params.prefab.rect.width;
                    }
                }
                else
                {
                    for (int i = 0; i < itemsCount; i++)
                    {
                        sizes[i] = _Params.prefab.rect.height;
                    }
                }

                base.ChangeItemCountTo(itemsCount);

            }

            protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled)
            {
                // A holder without a root is new: it gets its own active prefab instance and looks
                // up its QuestBox. Recycled holders skip this and are only rebound below.
                if (newOrRecycled.root == null)
                {
                    newOrRecycled.root = (RectTransform) GameObject.Instantiate(_Params.prefab.gameObject).transform;
                    newOrRecycled.root.gameObject.SetActive(true);
                    newOrRecycled.CollectViews();
                }

                var model = _Params.data[newOrRecycled.itemIndex];

                newOrRecycled.root.name = "[" + model.Name + "]";
                newOrRecycled.QuestPrefab.ImagePath.Value = model.ImagePath;
                newOrRecycled.QuestPrefab.Name.Value = model.Caption;
                newOrRecycled.QuestPrefab.Index = model.Index;
                newOrRecycled.QuestPrefab.Scroll = Scroll;
                newOrRecycled.QuestPrefab.Progress.Value = model.Progress;
                newOrRecycled.QuestPrefab.Incendent = model.Incendent;

                // Created on first bind; SetValueAndForceNotify fires subscribers even when a
                // recycled box already held the same state.
                if (newOrRecycled.QuestPrefab.IndicatorState == null)
                    newOrRecycled.QuestPrefab.IndicatorState = new ReactiveProperty<QuestIndicatorState>();

                newOrRecycled.QuestPrefab.IndicatorState.SetValueAndForceNotify(model.IndicatorState);

                // Every reward slot of the box is written, with an empty path for slots past the
                // model's list, so a recycled box shows no rewards from its previous quest.
                for (int i = 0; i < newOrRecycled.QuestPrefab.RewardImagePaths.Length; i++)
                {
                    if (i < model.RewardImages.Count)
                    {
                        newOrRecycled.QuestPrefab.RewardImagePaths[i].Value = model.RewardImages[i];
                    }
                    else
                    {
                        newOrRecycled.QuestPrefab.RewardImagePaths[i].Value = String.Empty;
                    }
                }
            }
        }
        public class QuestModel
        {
            public string Name;
            public string ImagePath;
            public string Caption;
            public int Index;

            public List<string> RewardImages;

            public float Progress;

            public Models.Incendent Incendent;

            public QuestIndicatorState IndicatorState;
        }

        public MyParams adapterParams;

        public List<QuestBox> QuestBoxesList = new List<QuestBox>();

        public Text countText;

        private MyScrollRectAdapter _Adapter;

        public PanelQuest QuestPanel;

        private ObservableEndDragTrigger _endDragTrigger;
        private ObservableDragTrigger    _dragTrigger;


        private void Awake()
        {
            _endDragTrigger = GetComponent<ObservableEndDragTrigger>();
            _dragTrigger    = GetComponent<ObservableDragTrigger>();
            _Adapter        = new MyScrollRectAdapter();
            _Adapter.Scroll = this;
        }

        void Start()
        {
            // The short timer moves DelayedInit out of Start so it runs afterwards on the main
            // thread.
            var disposable = Observable.Timer(TimeSpan.FromTicks(3), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe(x =>
                    {
                        DelayedInit();
                    });

            // InDrag is true from the start to the end of a drag on this scroll.
            GetComponent<ObservableBeginDragTrigger>().OnBeginDragAsObservable().Subscribe(x =>
            {
                QuestPanel.IncendentChecker.InDrag = true;
            });

            GetComponent<ObservableEndDragTrigger>().OnEndDragAsObservable().Subscribe(x =>
            {
                QuestPanel.IncendentChecker.InDrag = false;
            });
        }

        public void ScrollTo(int num, float duration, System.Action onComplete = null)
        {
            // num counts from 1; the adapter's indices count from 0.
            _Adapter.SmoothScrollTo(num-1, duration, null, onComplete);
        }

        void OnDestroy()
        {
            if (_Adapter != null)
                _Adapter.Dispose();
        }

        void DelayedInit()
        {
            _Adapter.Init(adapterParams);
            QuestPanel.UpdateQuestScroll();
        }

        public void UpdateQuests(List<QuestModel> data)
        {
            // Clear empties the list object being replaced before the new list takes its place, so
            // a caller still holding the old list sees it emptied.
            adapterParams.data.Clear();
            adapterParams.data = data;
            _Adapter.ChangeItemCountTo(data.Count);
            
        }

        public void test()
        {
            _Adapter.SmoothScrollTo(122345, 1f);
        }

        public void test2()
        {
            _Adapter.NotifyScrollViewSizeChanged();
        }
    }
}
