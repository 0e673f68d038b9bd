/*
 * Shows quest conditions in a recycling scroll view built on the frame8 ScrollRectItemsAdapter.
 * Awake creates the adapter and links it back to this component. Start waits three frames before
 * initializing it and then asks QuestPanel to fill it. UpdateQuests swaps in a new ConditionModel
 * list and resizes the adapter, which gives every item the prefab's size and copies each model
 * onto a pooled ConditionBox. ActionSorter orders Action values so that unchecked ones come before
 * checked ones.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MonoBehaviours;
using System.Linq;
using UniRx.Triggers;
using UniRx;
using Survival.Incendent;

namespace Survival.Incendent
{
    public class QuestConditionsScroll : MonoBehaviour
    {
        public MyParams adapterParams;
        public Text countText;
        MyScrollRectAdapter _Adapter;
        public List<ConditionBox> ConditionBoxesList = new List<ConditionBox>();
        ObservableEndDragTrigger _endDragTrigger;
        ObservableDragTrigger _dragTrigger;
        public QuestInfoPanel QuestPanel;

        void Awake()
        {
            // Both drag triggers must be on the same GameObject, because they are read with
            // GetComponent.
            _endDragTrigger = GetComponent<ObservableEndDragTrigger>();
            _dragTrigger = GetComponent<ObservableDragTrigger>();
            _Adapter = new MyScrollRectAdapter();
            _Adapter.Scroll = this;
        }

        void Start()
        {
            StartCoroutine(DelayedInit());
        }

        public void ScrollTo(int num, float duration)
        {
            // num is one-based and the adapter expects a zero-based index, so 1 scrolls to the
            // first item.
            _Adapter.ScrollTo(num - 1);
        }

        void OnDestroy()
        {
            if (_Adapter != null) _Adapter.Dispose();
        }

        IEnumerator DelayedInit()
        {
            // Init runs only after three frame yields. UpdateConditionScroll is called after Init,
            // so the first data arrives once the adapter is ready.
            yield return null;
            yield return null;
            yield return null;
            _Adapter.Init(adapterParams);
            QuestPanel.UpdateConditionScroll();
        }

        public void UpdateQuests(List<ConditionModel> data)
        {
            // The held list is cleared before it is replaced. Passing the same list instance that
            // is already held would therefore empty it before its count is read.
            adapterParams.data.Clear();
            adapterParams.data = data;
            _Adapter.ChangeItemCountTo(data.Count);
        }

        public void test() {
            _Adapter.SmoothScrollTo( 122345 , 1f, null, null);
        }
        public void test2() {
            _Adapter.NotifyScrollViewSizeChanged();
        }

        public class ConditionModel {
            public string ImagePath;
            public int Index;
            public CheckConditionVisualState CheckState;
            public string MainText;
            public string ConditionCount;
            public int Cost;
            public Currency Currency;
            public Action Action;
        }

        [System.Serializable]
        public class MyParams : ScrollRectItemsAdapter.BaseParams
        {
            public RectTransform prefab;
            public List<ConditionModel> data = new List<ConditionModel>();
        }

        public class QuestViewsHolder : BaseItemViewsHolder
        {
            public ConditionBox ConditionPrefab;
            public override void CollectViews()
            {
                base.CollectViews();
                ConditionPrefab = root.GetComponent<ConditionBox>();
            }
        }

        public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, QuestViewsHolder>
        {
            /// <summary>We need a reference of the script to access the <see cref="MyParams.data"/></summary>
            public QuestConditionsScroll Scroll;

            /// <summary>The height for each item; these are needed by the <see cref="GetItemHeight(int)"/> and <see cref="ChangeItemCountTo(int)"/> methods</summary>
            float[] sizes;

            /// <summary>
            /// The sizes array holds widths or heights depending on orientation, so both getters
            /// read the same entry.
            /// </summary>
            protected override float GetItemHeight(int index)
            {
                return sizes[index];
            }
            protected override float GetItemWidth(int index)
            {
                return sizes[index];
            }
            public override void ChangeItemCountTo(int itemsCount)
            {
                // The array is reallocated only when the count changes, and is then refilled
                // below.
                if (sizes == null || sizes.Length != itemsCount)
                    sizes = new float[itemsCount];
                // Before Init the params are not set, so only the array is sized and the base
                // count change is skipped.
                if (_Params == null)
                    return;
                if(_Params.scrollRect.horizontal) {
                    // Every item gets the prefab's size along the scroll axis. For example, a
                    // vertical list of 5 items with a 120-high prefab gets sizes of 120 each.
                    for (int i = 0; i < itemsCount; ++i)
                    {
                        sizes[i] = _Params.prefab.rect.width;
                    }
                }
                else {
                    for (int i = 0; i < itemsCount; ++i)
                    {
                        sizes[i] = _Params.prefab.rect.height;
                    }
                }
                base.ChangeItemCountTo(itemsCount); // call this AFTER you've updated your data list, or itemsSizes!
            }

            protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled)
            {
                if (!newOrRecycled.root)
                {
                    // We're working with direct instances of prefabs, directly from the prefabs' source. ANY ACTION PERFORMED
                    // ON THE PREFAB INSTANCE ARE PERMANENT (E.G. SETTING A TEXT'S TEXT). Since the instantiated prefabs will get very different
                    // values (texts, colors, etc.) depending on the data, we need to Instantiate() a separate instance, then
                    // update it. We want the permanent changes to happen only on the copy, not on the original prefab instance(the serialized one).

                    newOrRecycled.root = GameObject.Instantiate(_Params.prefab.gameObject).transform as RectTransform;
                    // The copy is activated whatever the template's active state is, and
                    // CollectViews then finds its ConditionBox.
                    newOrRecycled.root.gameObject.SetActive(true);
                    newOrRecycled.CollectViews();
                }

                // itemIndex maps the holder, new or recycled, to its model. Every field below is
                // overwritten, so a recycled box keeps none of its previous item's values.
                var data = _Params.data[newOrRecycled.itemIndex];
                // Names the instance after its text in the hierarchy, for example "[Collect
                // wood]".
                newOrRecycled.root.name = "[" + data.MainText + "]";

                // Currency gets a new property on every bind, while the other properties are
                // reused and only receive new values.
                newOrRecycled.ConditionPrefab.Currency = new ReactiveProperty<Currency>();
                newOrRecycled.ConditionPrefab.Currency.Value = data.Currency;

                newOrRecycled.ConditionPrefab.ImagePath.Value = data.ImagePath;
                newOrRecycled.ConditionPrefab.Index = data.Index;
                newOrRecycled.ConditionPrefab.Scroll = Scroll;
                newOrRecycled.ConditionPrefab.Action = data.Action;
                newOrRecycled.ConditionPrefab.CheckState.Value = data.CheckState;
                newOrRecycled.ConditionPrefab.ConditionCount.Value = data.ConditionCount;
                newOrRecycled.ConditionPrefab.Cost.Value = data.Cost;
                newOrRecycled.ConditionPrefab.MainText.Value = data.MainText;
            }
        }
    }

    public class ActionSorter : IComparer<Action>
    {
        public int Compare(Action x, Action y)
        {
            // A checked Action compares greater than an unchecked one, so an ascending sort puts
            // unchecked actions first. Two actions with the same Check value compare as equal.
            if (x.Check && !y.Check) {
                return 1;
            } else if (!x.Check && y.Check) {
                return -1;
            }
            return 0;
        }
    }
}
