/*
 * Toggle slot in the player panel for one inventory item. SetTemplate shows the icon, the equipped
 * state and either durability or count. A null item or missing item info empties the slot and
 * disables the toggle. A click hands the item to the panel only while the toggle is on and the
 * panel is not filling.
 */
using UnityEngine;

namespace Survival.Interface.Game.Player
{
	public class PanelPlayerSlotTemplate : SlotTemplate
	{
		public PanelPlayer panelPlayer;

		PlayerItemsTemplate myItem;

		public void SetTemplate(PlayerItemsTemplate val)
		{
			if (val == null || val.itemInfo == null) {
				HideIcon();
				return;
			}
			myItem = val;
			SetToogleInteractable(true);
			_thisToogle.isOn = myItem.isEquipped;
			SetSprite(myItem.itemInfo.GetIcon());
            // Equippable items with a stack limit of 1 show current against template durability;
            // every other item shows its stack count.
            if (myItem.itemInfo.is_for_equip && myItem.itemInfo.max_stack == 1)
            {
                SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
            }
            else
            {
                SetCount(myItem.itemCount);
            }
		}

		public void BtnClick()
		{
			// While the panel is filling, clicks are ignored.
			if (_thisToogle.isOn && panelPlayer != null && !panelPlayer.isFilling) {
				panelPlayer.SelectItem(myItem);
			}
		}

		public PlayerItemsTemplate GetItem()
		{
			return myItem;
		}

		public override void HideIcon()
		{
			base.HideIcon();
			SetToogleInteractable(false);
			_thisToogle.isOn = false;
			myItem = null;
		}
	}
}
