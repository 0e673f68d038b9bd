/*
 * Shows what one daily roulette award contains. Money entries come first, then items, in pooled
 * rows of fixed height, and the first row is selected so its name, description and icon fill the
 * detail area. One condition decides both the button caption and whether BtnTakeClick grants the
 * award: the counter is at or above the day's threshold and the award is not yet taken. Granting
 * marks it taken, adds items to the player and money to the balance, logs one get action per
 * entry, refreshes the award sprite and closes the panel. Rows report clicks back through
 * SelectItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Survival.Incendent;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteDayAwardInfo : MonoBehaviour
	{
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;
		public Button btnTake;
		public Text textTake;

		/// <summary>
		/// Height of one row; the content height is this times the entry count, so 2 money entries
		/// plus 3 items give 300.
		/// </summary>
		private const float TemplateHight = 60f;

		private PanelRouletteDayAward dayAward;

		public Text ItemNameText;

		public Text ItemDescriptionText;

		public Image ItemImage;
		
		private PanelRouletteDayAwardInfoTemplate mySelectItem;

		private List<PanelRouletteDayAwardInfoTemplate> childObject = new List<PanelRouletteDayAwardInfoTemplate>();

		public void Show(PanelRouletteDayAward dayAward)
		{
			this.dayAward = dayAward;

			if(dayAward.count >= dayAward.day.count && !dayAward.isTaked)
			{
				textTake.text = Localization.GetText("#Take");
			}
			else
			{
				textTake.text = Localization.GetText("#Ok");
			}
		
			gameObject.SetActive(true);
			int countItem = (dayAward.day != null) ? dayAward.day.add_item.Length : 0;
			int countMoney = (dayAward.day != null) ? dayAward.day.add_money.Length : 0;
		
			panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * (countItem + countMoney));
		
			// Money fills slots 0 to countMoney - 1, and items continue from countMoney.
			for (int i = 0; i < countMoney; ++i)
			{
				PanelRouletteDayAwardInfoTemplate child = GetChild(i);
				child.Set(dayAward.day.add_money[i]);
			}
		
			for (int i = 0; i < countItem; ++i)
			{
				PanelRouletteDayAwardInfoTemplate child = GetChild(i + countMoney);
				child.Set(dayAward.day.add_item[i]);
			}
		
			// Rows past this award's entries stay in the pool but are hidden.
			for (int i = countMoney + countItem; i < childObject.Count; ++i)
			{
				PanelRouletteDayAwardInfoTemplate child = GetChild(i);
				child.Hide();
			}

			// Clicks the first row that still exists (Unity's overloaded null test skips destroyed
			// ones), which fills the detail area.
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteDayAwardInfoTemplate child = GetChild(i);
				if(child)
				{
					child.BtnClick();
					break;
				}
			}
		}
		
		public void Hide()
		{
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteDayAwardInfoTemplate child = GetChild(i);
				child.Hide();
			}
		
			gameObject.SetActive(false);
			// Runs after every row cleared its icon in Hide, so sprites that nothing references
			// any more can be released.
			Resources.UnloadUnusedAssets();
		}

		public void BtnTakeClick()
		{
			// Setting isTaked first makes this condition false for any later click, so the award
			// is granted only once until isTaked is reset.
			if(dayAward.count >= dayAward.day.count && !dayAward.isTaked)
			{
				dayAward.isTaked = true;

				MyPlayer.instance.AddItem(dayAward.day.add_item, "DayAward");

				foreach (var item in dayAward.day.add_item)
				{
					AtomicGet atom = new AtomicGet
					{
						Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
						Time = MyNetworkTime.Instance.GetTimeUTC(),
						What = new ActionEntityWhatItem()
						{
							Name = item.name,
							Subtype = item.itemInfo.type,
							Amount = item.amount,
						},
						From = new ActionEntityWhereFromDailyReward()
						{
							Name = "RouletteDailyReward"
						}
					};
					AtomicActionChecker.AddAction(atom);
				}
				foreach (var item in dayAward.day.add_money)
				{
					AtomicGet atom = new AtomicGet
					{
						Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
						Time = MyNetworkTime.Instance.GetTimeUTC(),
						What = new ActionEntityWhatCurrency()
						{
							Name = item.name,
							Amount = item.amount,
						},
						From = new ActionEntityWhereFromDailyReward()
						{
							Name = "RouletteDailyReward"
						}
					};
					AtomicActionChecker.AddAction(atom);
				}
				
				Balance.Add(dayAward.day.add_money); 
				dayAward.UpdateSprite();

				Hide();
			}
			else
			{
				Hide();
			}
		}
		
		/// <summary>
		/// Grows the pool by cloning the template under the content rect until index i exists; rows
		/// are reused across Show calls and are not destroyed here.
		/// </summary>
		private PanelRouletteDayAwardInfoTemplate GetChild(int i)
		{
			while (i >= childObject.Count)
			{
				GameObject newGameObject = Instantiate(panelTemplateRectTransform.gameObject);
				RectTransform newRectTransform = newGameObject.GetComponent<RectTransform>();
				newGameObject.SetActive(true);
				newGameObject.name = "Item_" + i;
				newRectTransform.SetParent(panelContentRectTransform);
				newGameObject.transform.localScale = Vector3.one;
		
				PanelRouletteDayAwardInfoTemplate newPanelRouletteDayAwardInfoTemplate = newGameObject.GetComponent<PanelRouletteDayAwardInfoTemplate>();
				childObject.Add(newPanelRouletteDayAwardInfoTemplate);
			}
		
			return childObject[i];
		}

		/// <summary>
		/// Unhighlights the previous selection first. A null argument does only that and leaves the
		/// detail area as it was; the row turns on its own highlight afterwards in BtnClick.
		/// </summary>
		public void SelectItem(PanelRouletteDayAwardInfoTemplate myItem)
		{
			if (mySelectItem != null) {
				mySelectItem.mySelect(false);
			}
			if (myItem == null) {
				return;
			}
			mySelectItem = myItem;
			ItemNameText.text = mySelectItem.myName;
			ItemDescriptionText.text = mySelectItem.myDescription;
			ItemImage.sprite = mySelectItem.mySprite;
		}
	}
}
