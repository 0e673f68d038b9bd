/*
 * Acts as one pooled row of the egg info list, filled from either award-template entries or shop
 * reward entries. Every Set overload stores the sprite, name and description that
 * PanelRouletteEggInfo.SelectItem copies into its detail area. Each one also clears the row's
 * highlight and activates it. BtnClick routes selection through the owning panel.
 */
using UnityEngine;
using Survival.Interface.Data;
using Survival.Interface.Game.Offer;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteEggInfoTemplate : MonoBehaviour
	{
		public Image imgIcon;
		public GameObject Select;
		public PanelRouletteEggInfo panelEggInfo;

		public Sprite mySprite;
		public string myName;
		public string myDescription;

		public void Set(RouletteAwardsItems item)
		{
			// With no matching item template, the icon, name and description stay as this reused
			// row last had them; only the highlight and visibility change.
			ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(item.name);
			if (itemTemplate != null) {
				imgIcon.sprite = itemTemplate.GetIcon();

				mySprite = imgIcon.sprite;
				myName = itemTemplate.GetNameLocalization();
				myDescription = itemTemplate.GetDescriptionLocalization();
			}
			// Rows start unhighlighted; the panel's Show then clicks the first one.
			mySelect(false);
			gameObject.SetActive(true);
		}

		public void Set(RouletteAwardsMoney money)
		{
			imgIcon.sprite = MyLoad.GetIcon(money.currency);

			mySprite = imgIcon.sprite;
			myName = Balance.GetNameLocalization(money.currency);
			myDescription = Balance.GetDescriptionLocalization(money.currency);
			mySelect(false);
			gameObject.SetActive(true);
		}

		public void Set(ShopTemplateActionsMoney money){
			imgIcon.sprite = MyLoad.GetIcon(money.currency);

			mySprite = imgIcon.sprite;
			myName = Balance.GetNameLocalization(money.currency);
			myDescription = Balance.GetDescriptionLocalization(money.currency);
			mySelect(false);
			gameObject.SetActive(true);
		}

		public void Set(ShopTemplateActionsItems item){
			ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(item.name);
			if (itemTemplate != null) {
				imgIcon.sprite = itemTemplate.GetIcon();

				mySprite = imgIcon.sprite;
				myName = itemTemplate.GetNameLocalization();
				myDescription = itemTemplate.GetDescriptionLocalization();
			}
			mySelect(false);
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			// Clearing the sprite lets the panel's Hide unload it.
			imgIcon.sprite = null;

			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Selection runs through the panel first, so the old row is unhighlighted before this one
		/// lights up; without panelEggInfo the click does nothing.
		/// </summary>
		public void BtnClick()
		{
			if(panelEggInfo != null)
			{

				panelEggInfo.SelectItem(this);
				mySelect(true);
			}
		}

		public void mySelect(bool b)
		{
			if(Select != null)
			{
				Select.SetActive(b);
			}
		}
	}
}
