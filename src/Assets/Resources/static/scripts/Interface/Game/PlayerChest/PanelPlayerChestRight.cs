/*
 * Right grid for one chest's saved items. ShowItems loads the chest by id and fills as many slots
 * as the chest has items, out of PlayerChestManager.MAX_SIZE slots, hiding the rest. HideChild
 * drops the chest reference and empties every cached slot.
 */
using System.Collections.Generic;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestRight : FillScrollBox
	{
		int id;
		DropBox box;
		Dictionary<int, PanelPlayerChestRightSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestRightSlotTemplate>();

		public void ShowItems(int newId)
		{
			id = newId;
			// Get must return a box for this id, because its item list sets the filled count on
			// the next line.
			box = MyPlayer.instance.playerChest.Get(id);
			itemCountFill = box.items.Count;
			itemCountAll = PlayerChestManager.MAX_SIZE;
			FillItems(0);
			SetValueInItems();
		}

		public void HideChild()
		{
			box = null;
			foreach (int i in childDict.Keys) {
				PanelPlayerChestRightSlotTemplate child = childDict[i];
				child.HideIcon();
			}
		}

		void SetValueInItems()
		{
			for (int i = 0; i < itemCountAll; i++) {
				PanelPlayerChestRightSlotTemplate child = GetChildObject(i);
				if (child) {
					// Example: 4 stored items fill slots 0 to 3 and hide the rest. Items beyond
					// MAX_SIZE are not shown.
					if (i < itemCountFill) {
						child.SetTemplate(box.items[i]);
					} else {
						child.HideIcon();
					}
				}
			}
		}

		PanelPlayerChestRightSlotTemplate GetChildObject(int i)
		{
			if (!childDict.ContainsKey(i)) {
				PanelPlayerChestRightSlotTemplate child = childObject[i].GetComponent<PanelPlayerChestRightSlotTemplate>();
				childDict.Add(i, child);
			}
			return childDict[i];
		}
	}
}
