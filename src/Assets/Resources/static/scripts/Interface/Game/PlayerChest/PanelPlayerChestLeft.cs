/*
 * Left grid listing the player's items. ShowItems sets the filled count to the number of items and
 * the total to the bag size, lets the base class build the slots, then fills the leading slots and
 * hides the rest. Slot components are looked up once per index and cached.
 */
using System.Collections.Generic;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestLeft : FillScrollBox
	{
		List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
		Dictionary<int, PanelPlayerChestLeftSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestLeftSlotTemplate>();

		public void ShowItems()
		{
			// This is a reference to the player's own list, so later changes to it show on the
			// next redraw.
			itemsSelect = MyPlayer.instance.items.Items;
			itemCountFill = itemsSelect.Count;
			itemCountAll = MyPlayer.instance.bag.size;
			FillItems(0);
			SetValueInItems();
		}

		public void HideChild()
		{
			itemsSelect = new List<PlayerItemsTemplate>();
			foreach (int i in childDict.Keys) {
				PanelPlayerChestLeftSlotTemplate child = childDict[i];
				child.HideIcon();
			}
		}

		void SetValueInItems()
		{
			for (int i = 0; i < itemCountAll; i++) {
				PanelPlayerChestLeftSlotTemplate child = GetChildObject(i);
				if (child) {
					// Example: with 3 items and a bag size of 10, slots 0 to 2 show items and 3 to
					// 9 are hidden. Items beyond the bag size are not shown.
					if (i < itemCountFill) {
						child.SetTemplate(itemsSelect[i]);
					} else {
						child.HideIcon();
					}
				}
			}
		}

		PanelPlayerChestLeftSlotTemplate GetChildObject(int i)
		{
			// GetComponent runs only the first time an index is asked for; later calls reuse the
			// cached slot.
			if (!childDict.ContainsKey(i)) {
				PanelPlayerChestLeftSlotTemplate child = childObject[i].GetComponent<PanelPlayerChestLeftSlotTemplate>();
				childDict.Add(i, child);
			}
			return childDict[i];
		}
	}
}
