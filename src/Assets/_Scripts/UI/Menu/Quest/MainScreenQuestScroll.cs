using System;using System.Collections.Generic;using frame8.Logic.Misc.Other.Extensions;using frame8.Logic.Misc.Visual.UI;using frame8.Logic.Misc.Visual.UI.MyScrollView;using UnityEngine;using System.Linq;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Survival.Incendent
{
	/// <summary>
	/// Main-screen quest strip. Items are laid out and recycled by a ScrollRectItemsAdapter8, and
	/// each item is bound from a QuestModel in adapterParams.data.
	/// </summary>
	public class MainScreenQuestScroll : MonoBehaviour 
	{
		[Serializable]
		public class MyParams : ScrollRectItemsAdapter.BaseParams
		{
			public RectTransform prefab;

			public List<QuestModel> data = new List<QuestModel>();         // only readonly here, but is supposed to be the app's data source/model
		}

		public class QuestModel
		{
			public string Name;
			public string ImagePath;
			public int Index;
			public bool Selected;
			public Incendent Incendent;
			public QuestIndicatorState IndicatorState;
		}

		public class QuestViewsHolder : ScrollRectItemsAdapter.BaseItemViewsHolder 
		{
			public MainScreenQuestBox QuestPrefab;
			
			public override void CollectViews() 
			{
				base.CollectViews();

				QuestPrefab = root.GetComponent<MainScreenQuestBox>();
			}
		}

		public class MyScrollRectAdapter : ScrollRectItemsAdapter.ScrollRectItemsAdapter8<MyParams, QuestViewsHolder> 
		{
			/// <summary>
			/// One size per item. Every entry is the prefab's width when scrolling horizontally,
			/// otherwise its height.
			/// </summary>
			private float[] sizes;

			public MainScreenQuestScroll Scroll;

			protected override float GetItemHeight(int index) 
			{
				return sizes[index];
			}	
			/// <summary>
			/// Width and height read the same array, because it was filled for the scroll axis
			/// only.
			/// </summary>
			protected override float GetItemWidth(int index) => sizes[index];


			public override void ChangeItemCountTo(int itemsCount) 
			{
				if(sizes == null || sizes.Length != itemsCount)
					sizes = new float[itemsCount];
				if(_Params == null) // the adapter might have not yet received its parameters, but the adapter already received the item count
					return;
				
				// Precalculate the item sizes
				if(_Params.scrollRect.horizontal)
				{
					// for each item
					for (int i = 0; i < itemsCount; i++)
						sizes[i] = _Params.prefab.rect.width;
				}
				else 
				{
					// for each item
					for (int i = 0; i < itemsCount; i++)
						sizes[i] = _Params.prefab.rect.height;
				}
				// Sizes are filled before the base call, so any size lookup during the count
				// change sees the new count.
				base.ChangeItemCountTo(itemsCount);
			}


			protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled) 
			{
				// if it's new, instantiate the prefab, collect view references etc
				if(newOrRecycled.root == null)
				{
					// a new view is to be instantiated because the recycled bin was empty when we asked for a new view
					newOrRecycled.root = Instantiate(_Params.prefab.gameObject).transform as RectTransform;
					
					// The instance is switched on explicitly so an inactive prefab still yields
					// visible items.
					newOrRecycled.root.gameObject.SetActive(true);

					// collect views
					newOrRecycled.CollectViews();
				}
				
				// update the views based on the new or recycled data
				var model = _Params.data[newOrRecycled.itemIndex];

				newOrRecycled.root.name = "[" + model.Name + "]";
				newOrRecycled.QuestPrefab.ImagePath.Value = model.ImagePath;
				newOrRecycled.QuestPrefab.Index = model.Index;
				newOrRecycled.QuestPrefab.Scroll = Scroll;
				newOrRecycled.QuestPrefab.Selected.Value = model.Selected;
				newOrRecycled.QuestPrefab.Incendent = model.Incendent;
				// Created once per views holder. Recycled holders keep the same property and only
				// get a new value, so anything subscribed to it stays attached.
				if (newOrRecycled.QuestPrefab.IndicatorState == null)
				    newOrRecycled.QuestPrefab.IndicatorState = new ReactiveProperty<QuestIndicatorState>();
				newOrRecycled.QuestPrefab.IndicatorState.Value = model.IndicatorState;
				
			}
		}



		public MyParams adapterParams;

		public UnityEngine.UI.Text countText;
		MyScrollRectAdapter _Adapter;
		
		public MenuQuestContainer QuestPanel;
		public List<MainScreenQuestBox> QuestBoxesList = new List<MainScreenQuestBox>();
		
		private ObservableEndDragTrigger _endDragTrigger;
		private ObservableDragTrigger _dragTrigger;
		[HideInInspector]
		public Transform AppleQuestBoxTransfom;

		void Awake()
		{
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
			// num is 1-based here: ScrollTo(1, d) targets item 0.
			_Adapter.ScrollTo(num - 1);
		}


		void OnDestroy()
		{
			// Can't do this in OnDisable because the Components were already deleted
			if(_Adapter != null)
				_Adapter.Dispose();
		}


		/// <summary>
		/// The adapter gets its params three frames after Start, and only then is the quest list
		/// first filled.
		/// </summary>
		IEnumerator DelayedInit()
		{
			yield return null;
			yield return null;
			yield return null;
			
			_Adapter.Init(adapterParams);

			QuestPanel.UpdateQuestScroll();
		}


		/// <summary>
		/// The caller's list becomes the adapter's model by reference. Before DelayedInit has run,
		/// this only resizes the size array.
		/// </summary>
		public void UpdateQuests(List<QuestModel> data)
		{
			adapterParams.data.Clear();
			adapterParams.data = data;
			_Adapter.ChangeItemCountTo(data.Count);
		}



		public void test() => _Adapter.SmoothScrollTo(122345);
		public void test2() => _Adapter.NotifyScrollViewSizeChanged();


		public Transform FindQuestBoxTransforn(string questName)
		{
			// Returns null when no box's incident name matches.
			var questBox = QuestBoxesList.FirstOrDefault(box => box.Incendent.Name == questName);
			return questBox != null ? questBox.transform : null;
		}
	}
}
