/*
 * Button slot for one saved chest item; a click sends it to the inventory through ToInventory. The
 * saved item holds only a template id, so SetTemplate looks the template up to get the icon, stack
 * limit and maximum durability. A null item empties the slot and disables its button.
 */
namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestRightSlotTemplate : SlotTemplate
	{
		public PanelPlayerChest panelPlayerChest;

		SavePlayerItems myItem;

		public void SetTemplate(SavePlayerItems val)
		{
			if (val == null) {
				HideIcon();
				return;
			}
			myItem = val;
			SetBtnInteractable(true);
			// The template for this id must exist, because every later line uses it.
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(myItem.itemTemplateId);
			SetSprite(template.GetIcon());
            if (template.is_for_equip && template.max_stack == 1)
            {
                SetDurability(myItem.itemDurability, template.durability);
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
				panelPlayerChest.ToInventory(myItem);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon();
			SetBtnInteractable(false);
			myItem = null;
		}
	}
}
