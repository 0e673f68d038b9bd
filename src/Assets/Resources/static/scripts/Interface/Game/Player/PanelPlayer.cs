/*
 * Lists only items that can be equipped, giving each PanelPlayerSlotTemplate a reference back to
 * this panel and its item, or null for spare slots. isFilling is true only while ShowItems runs.
 * It lets slot toggle handlers tell code changes from player clicks. SelectItem shows the item's
 * texts and equips it if needed, then refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player
{
	// Вкладка «Игрок»: вещи, которые можно надеть (переключатель включён у надетых); выбор вещи надевает её
	public class PanelPlayer : FillScrollBox
	{
		public Text textItemName;
		public Text textItemInfo;

		// идёт заполнение ячеек: переключатели меняются кодом, а не игроком
		public bool isFilling;

		List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();

		void OnEnable()
		{
			ShowItems();
		}

		public void ShowItems()
		{
			isFilling = true;
			// Items with no itemInfo are skipped as well as those not for equipping.
			itemsSelect = MyPlayer.instance.items.Items.FindAll(r => r.itemInfo != null && r.itemInfo.is_for_equip);
			itemCountFill = itemsSelect.Count;
			itemCountAll = itemCountFill;
			FillItems(0);
			for (int i = 0; i < childObject.Count; i++) {
				PanelPlayerSlotTemplate child = childObject[i] != null ? childObject[i].GetComponent<PanelPlayerSlotTemplate>() : null;
				if (child) {
					child.panelPlayer = this;
					// Spare slots past the item count receive null.
					child.SetTemplate(i < itemCountFill ? itemsSelect[i] : null);
				}
			}
			isFilling = false;
		}

		public void SelectItem(PlayerItemsTemplate item)
		{
			if (item == null) {
				return;
			}
			textItemName.text = item.itemInfo.GetNameLocalization();
			textItemInfo.text = item.itemInfo.GetInfoLocalization();
			// Selecting an already equipped item only updates the texts; it is never taken off
			// here.
			if (!item.isEquipped) {
				MyPlayer.instance.EquipItem(item, true);
				ShowItems();
			}
		}
	}
}
