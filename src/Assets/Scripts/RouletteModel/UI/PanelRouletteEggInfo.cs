/*
 * Lists the possible contents of an egg, or a given reward, as pooled rows, with a detail area
 * showing the selected row's name, description and icon. The award-template overload merges
 * duplicate currencies and item names, then orders rows as special money, special items, regular
 * money, regular items. The reward overload keeps the first occurrence of each entry and puts
 * money before items. Both hide leftover pooled rows, select the first row and set the content's y
 * position to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteEggInfo : MonoBehaviour
	{
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;

		public Text ItemNameText;

		public Text ItemDescriptionText;

		public Image ItemImage;

		private PanelRouletteEggInfoTemplate mySelectItem;

		private List<PanelRouletteEggInfoTemplate> childObject = new List<PanelRouletteEggInfoTemplate>();

		public void Show(RouletteAwardsTemplate awards)
		{
			gameObject.SetActive(true);
			Dictionary<Currency, RouletteAwardsMoney> money = new Dictionary<Currency, RouletteAwardsMoney>();
			// Duplicates merge by currency: the first entry stays, and later ones only OR in their
			// special flag. That flag is written onto the first entry object itself, which belongs
			// to the template passed in.
			int moneyCount = awards.money != null ? awards.money.Length : 0;
			for (int i = 0; i < moneyCount; ++i)
			{
				if (!money.ContainsKey(awards.money[i].currency))
				{
					money.Add(awards.money[i].currency, awards.money[i]);
				}
				else
				{
					money[awards.money[i].currency].special =
						money[awards.money[i].currency].special | awards.money[i].special;
				}
			}

			// Items merge the same way, keyed by name.
			Dictionary<string, RouletteAwardsItems> items = new Dictionary<string, RouletteAwardsItems>();
			int itemCount = awards.items != null ? awards.items.Length : 0;
			for (int i = 0; i < itemCount; ++i)
			{
				if (!items.ContainsKey(awards.items[i].name))
				{
					items.Add(awards.items[i].name, awards.items[i]);
				}
				else
				{
					items[awards.items[i].name].special = items[awards.items[i].name].special || awards.items[i].special;
				}
			}

			// The counters restart as running slot numbers, and each row goes to index itemCount +
			// moneyCount, so the four passes fill consecutive slots. Example: GOLD special, item a
			// regular and item b special put GOLD at 0, b at 1 and a at 2.
			moneyCount = 0;
			itemCount = 0;
			foreach (Currency item in money.Keys)
			{
				if(!money[item].special) {
					continue;
				}
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(money[item]);
				moneyCount++;
			}
			foreach (string item in items.Keys)
			{
				if(!items[item].special) {
				continue;
				}
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(items[item]);
				itemCount++;
			}
			foreach (Currency item in money.Keys)
			{
				if(money[item].special) {
					continue;
				}
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(money[item]);
				moneyCount++;
			}
			foreach (string item in items.Keys)
			{
				if(items[item].special) {
					continue;
				}
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(items[item]);
				itemCount++;
			}

			// Rows past the filled slots are hidden but kept for reuse.
			for (int i = moneyCount + itemCount; i < childObject.Count; ++i)
			{
				PanelRouletteEggInfoTemplate child = GetChild(i);
				child.Hide();
			}

			// Clicks the first row Unity still treats as alive, so the detail area shows it.
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteEggInfoTemplate child = GetChild(i);
				if (child)
				{
					child.BtnClick();
					break;
				}
			}
			
			// Only y is reset; x and z of the content position stay as they were.
			Vector3 position = panelContentRectTransform.position;
			panelContentRectTransform.position = new Vector3(position.x, 0, position.z);
		}

		/// <summary>
		/// Duplicates are dropped, keeping the first entry per currency or name, and there is no
		/// special-first ordering.
		/// </summary>
		public void Show(ShopTemplateActionsMoney[]moneyReward, ShopTemplateActionsItems[] itemsReward)
		{
			gameObject.SetActive(true);
			Dictionary<Currency, ShopTemplateActionsMoney> money = new Dictionary<Currency, ShopTemplateActionsMoney>();
			int moneyCount = moneyReward != null ? moneyReward.Length : 0;
			for (int i = 0; i < moneyCount; ++i)
			{
				if (!money.ContainsKey(moneyReward[i].currency))
				{
					money.Add(moneyReward[i].currency, moneyReward[i]);
				}
			}
			
			Dictionary<string, ShopTemplateActionsItems> items = new Dictionary<string, ShopTemplateActionsItems>();
			int itemCount = itemsReward != null ? itemsReward.Length : 0;
			for (int i = 0; i < itemCount; ++i)
			{
				if (!items.ContainsKey(itemsReward[i].name))
				{
					items.Add(itemsReward[i].name, itemsReward[i]);
				}
			}
			
			moneyCount = 0;
			itemCount = 0;
			foreach (Currency item in money.Keys)
			{
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(money[item]);
				moneyCount++;
			}
			foreach (string item in items.Keys)
			{
				PanelRouletteEggInfoTemplate child = GetChild(itemCount + moneyCount);
				child.Set(items[item]);
				itemCount++;
			}
			
			for (int i = moneyCount + itemCount; i < childObject.Count; ++i)
			{
				PanelRouletteEggInfoTemplate child = GetChild(i);
				child.Hide();
			}
			
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteEggInfoTemplate child = GetChild(i);
				if (child)
				{
					child.BtnClick();
					break;
				}
			}
			
			Vector3 position = panelContentRectTransform.position;
			panelContentRectTransform.position = new Vector3(position.x, 0, position.z);
		}

		/// <summary>
		/// Rows clear their icons before the unload, so those sprites can be released.
		/// </summary>
		public void Hide()
		{
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteEggInfoTemplate child = GetChild(i);
				child.Hide();
			}

			gameObject.SetActive(false);
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Same lazy pool as the other panels: clones the template under the content rect until
		/// index i exists.
		/// </summary>
		private PanelRouletteEggInfoTemplate GetChild(int i)
		{
			while (i >= childObject.Count)
			{
				GameObject newGameObject = Instantiate(panelTemplateRectTransform.gameObject);
				RectTransform newRectTransform = newGameObject.GetComponent<RectTransform>();
				newGameObject.SetActive(true);
				newGameObject.name = "Item_" + i;
				newRectTransform.SetParent(panelContentRectTransform);
				newGameObject.transform.localScale = Vector3.one;

				PanelRouletteEggInfoTemplate newPanelRouletteEggInfoTemplate =
					newGameObject.GetComponent<PanelRouletteEggInfoTemplate>();
				childObject.Add(newPanelRouletteEggInfoTemplate);
			}

			return childObject[i];
		}
		
		/// <summary>
		/// Unhighlights the previous selection; a null argument stops there and leaves the detail
		/// area unchanged.
		/// </summary>
		public void SelectItem(PanelRouletteEggInfoTemplate myItem)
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
