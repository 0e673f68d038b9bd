/*
 * Button slot for one player item inside the chest window; a click sends that item to the chest
 * through ToChest. SetTemplate shows the icon, durability or count, and the equipped mark. A null
 * item or missing item info empties the slot and disables its button.
 */
namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestLeftSlotTemplate : SlotTemplate
	{
		public PanelPlayerChest panelPlayerChest;

		PlayerItemsTemplate myItem;

		public void SetTemplate(PlayerItemsTemplate val)
		{
			if (val == null || val.itemInfo == null) {
				HideIcon();
				return;
			}
			myItem = val;
			SetBtnInteractable(true);
			SetSprite(myItem.itemInfo.GetIcon());
            if (myItem.itemInfo.is_for_equip && myItem.itemInfo.max_stack == 1)
            {
                SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
            }
            else
            {
                SetCount(myItem.itemCount);
            }
			SetIsEqiped(myItem.isEquipped);
		}

		public void BtnClick()
		{
			// Empty slots hold no item, so clicks on them do nothing.
			if (panelPlayerChest != null && myItem != null) {
				panelPlayerChest.ToChest(myItem);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon();
			SetBtnInteractable(false);
			// Unlike the player-panel slot, this also clears the icon sprite.
			imgIcon.sprite = null;
			myItem = null;
		}
	}
}
