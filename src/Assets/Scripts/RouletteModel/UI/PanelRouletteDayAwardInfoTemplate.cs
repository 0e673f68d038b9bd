/*
 * Acts as one pooled row of the daily-award info list. Set fills the icon and count for an item or
 * a money entry, and also stores the sprite, name and description the panel copies into its detail
 * area. BtnClick makes this the selected row through the owning panel.
 */
using UnityEngine;
using Survival.Interface.Game.Offer;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteDayAwardInfoTemplate : MonoBehaviour
	{
		public PanelRouletteDayAwardInfo panelAwardInfo;
		public GameObject Select;
		
		public Image imgIcon;
		public Text textCount;

		public Sprite mySprite;
		public string myName;
		public string myDescription;
		/// <summary>
		/// When no item template matches the name, only the count and visibility change; the icon,
		/// name and description keep whatever this reused row held before.
		/// </summary>
		public virtual void Set (ShopTemplateActionsItems item){

			ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(item.name);
			if (itemTemplate != null) {
				SetIcon(itemTemplate.GetIcon());
				mySprite = imgIcon.sprite;
				myName = itemTemplate.GetNameLocalization();
				myDescription = itemTemplate.GetDescriptionLocalization();
			}
			textCount.text = item.amount.ToString();
			gameObject.SetActive(true);
		}

		public virtual void Set (ShopTemplateActionsMoney money){
			SetIcon(MyLoad.GetIcon(money.currency));
			SetCount(money.amount);
			gameObject.SetActive(true);
			mySprite = imgIcon.sprite;
			myName = Balance.GetNameLocalization(money.currency);
			myDescription = Balance.GetDescriptionLocalization(money.currency);
		}
		
		public void Hide ()
		{
			// Clearing the icon lets the panel's Hide release the sprite through
			// UnloadUnusedAssets.
			SetIcon(null);

			gameObject.SetActive(false);
		}
		
		private void SetIcon(Sprite sp)
		{
			if(imgIcon != null)
			{
				imgIcon.sprite = sp;
			}
		}
		
		private void SetCount(int count)
		{
			if(textCount != null)
			{
				textCount.text = count.ToString();
			}
		}
		/// <summary>
		/// Selection goes through the panel first, so the old row is unhighlighted before this one
		/// lights up; without panelAwardInfo the click does nothing.
		/// </summary>
		public void BtnClick()
		{
			if(panelAwardInfo != null)
			{

				panelAwardInfo.SelectItem(this);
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
