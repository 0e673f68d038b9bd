/*
 * Lists the player's items in a scroll box as large as the bag and keeps one selected item by
 * reference. The item's name and info are shown in two text fields. The fast slot, use and drop
 * buttons act on the selected item and then call ShowItems, which redraws every slot. ShowItems
 * also clears the selection when that item is no longer in the list. The tutorial getters return
 * transforms of the fast slot button and of the slot holding the tutorial's item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
	// Вкладка «Рюкзак»: вещи игрока; выбранную вещь можно положить в быстрый слот (надеть), съесть или выбросить
	public class PanelInventory : FillScrollBox
	{
		public Button btnFastSlot;
		public Text textItemName;
		public Text textItemInfo;

		/// <summary>
		/// Holds whatever list MyPlayer's items.Items returns; index i is slot i.
		/// </summary>
		List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
		PlayerItemsTemplate selectItem;

		void OnEnable()
		{
			ShowItems();
		}

		public void ShowItems()
		{
			itemsSelect = MyPlayer.instance.items.Items;
			itemCountFill = itemsSelect.Count;
			// The total is the bag size, so slots past the item count exist but have their icon
			// hidden below.
			itemCountAll = MyPlayer.instance.bag.size;
			FillItems(0);
			for (int i = 0; i < childObject.Count; i++) {
				SlotTemplate child = GetSlot(i);
				if (child == null) {
					continue;
				}
				if (i < itemCountFill) {
					SetSlot(child, itemsSelect[i]);
				} else {
					child.HideIcon();
				}
			}
			// A used up, dropped or deleted item is no longer in the list, so the selection and
			// both texts are cleared.
			if (!itemsSelect.Contains(selectItem)) {
				SelectSlot(-1);
			}
		}

		// Ячейка выбрана игроком (номер ячейки)
		public void SelectSlot(int index)
		{
			// Any index outside the list, such as -1, selects nothing and empties both texts.
			selectItem = index >= 0 && index < itemsSelect.Count ? itemsSelect[index] : null;
			textItemName.text = selectItem != null ? selectItem.itemInfo.GetNameLocalization() : string.Empty;
			textItemInfo.text = selectItem != null ? selectItem.itemInfo.GetInfoLocalization() : string.Empty;
		}

		// Быстрый слот: оружие и одежда надеваются, еда становится едой быстрого слота
		public void BtnFastSlotClick()
		{
			if (selectItem == null) {
				return;
			}
			if (selectItem.itemInfo.is_for_equip) {
				// Toggles equipping: an equipped item is taken off, an unequipped one is put on.
				MyPlayer.instance.EquipItem(selectItem, !selectItem.isEquipped);
				// The tutorial advances only when the equipped item is the one the tutorial points
				// at and it is on the AxeToFastSlot step.
				if (selectItem.itemInfo.itemId == MyPlayer.instance.tutorial.SelectItemId && MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.AxeToFastSlot)
					WorldEvents.TutorialNextStep();
			} else if (selectItem.itemInfo.type == WeaponType.Food) {
				PanelFood.instance.SetCurrentFoodByName(selectItem.itemInfo.itemName);
			}
			ShowItems();
		}

		public void BtnUseClick()
		{
			// Only items whose properties allow use do anything; other clicks are ignored.
			if (selectItem != null && selectItem.itemInfo.properties.is_for_use) {
				MyPlayer.instance.UseItem(selectItem);
				ShowItems();
			}
		}

		public void BtnDropClick()
		{
			if (selectItem != null) {
				MyPlayer.instance.DropItem(selectItem);
				MyPlayer.instance.DeleteItem(selectItem);
				ShowItems();
			}
		}

		// Значок ячейки с вещью, которую показывает обучение (MyPlayer.tutorial.SelectItemId)
		public Transform GetSelectedTutorialImage()
		{
			// Finds the first item with the tutorial's id; null when there is none or its slot
			// object is missing.
			int index = itemsSelect.FindIndex(r => r.itemInfo.itemId == MyPlayer.instance.tutorial.SelectItemId);
			SlotTemplate slot = index >= 0 ? GetSlot(index) : null;
			return slot != null ? slot.imgIcon.transform : null;
		}

		public Transform GetFastSlotImage()
		{
			return btnFastSlot.transform;
		}

		SlotTemplate GetSlot(int i)
		{
			// Null when the index is past the slots or the slot object is gone.
			return i < childObject.Count && childObject[i] != null ? childObject[i].GetComponent<SlotTemplate>() : null;
		}

		void SetSlot(SlotTemplate slot, PlayerItemsTemplate item)
		{
			slot.SetSprite(item.itemInfo.GetIcon());
			// Single-stack equippable items show current against maximum durability instead of a
			// count.
			if (item.itemInfo.is_for_equip && item.itemInfo.max_stack == 1) {
				slot.SetDurability(item.itemDurability, item.itemInfo.durability);
			} else {
				slot.SetCount(item.itemCount);
			}
			slot.SetIsEqiped(item.isEquipped);
		}
	}
}
