/*
 * Chest window, with the player's items on the left and one chest's contents on the right. The
 * chest-open event stores the chest id and shows the window, and OnEnable then redraws both sides
 * with that id. ToChest and ToInventory move one item entry: they check capacity, add it to one
 * side, remove it from the other and redraw. Init must be called to start listening; OnDestroy
 * stops.
 */
using UnityEngine;
using Survival.Interface.Game.PlayerChest;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChest : MonoBehaviour
	{
		public PanelPlayerChestLeft left; // Left menu items.
		public PanelPlayerChestRight right; // Right menu items.
		public int id;

		public void Init()
		{
			Events.instance.AddListener<EventPlayerChestOpen>(ListenerPlayerChestOpen);
		}

		void OnDestroy()
		{
			Events.instance.RemoveListener<EventPlayerChestOpen>(ListenerPlayerChestOpen);
		}

		void ListenerPlayerChestOpen(EventPlayerChestOpen arg)
		{
			// The id is set before Show so that OnEnable draws the right chest. If the window is
			// already active, OnEnable does not fire and the contents are not redrawn.
			id = arg.id;
			Show();
		}

		void OnEnable()
		{
			ShowItems();
		}

		private void ShowItems()
		{
			left.ShowItems();
			right.ShowItems(id);
		}

		public void Hide()
		{
			left.HideChild();
			right.HideChild();
			// Clears the full-menu flag that Show sets.
			MApplication.fullMenu = false;
			gameObject.SetActive(false);
			WorldEvents.LootClose();
		}

		public void Show()
		{
			MApplication.fullMenu = true;
			gameObject.SetActive(true);
		}

		public void ToChest(PlayerItemsTemplate item)
		{
			SavePlayerItems saveItem = item.ItemFoSave();
			// The item goes into the chest before it is deleted from the player. A failed capacity
			// check leaves both sides unchanged.
			if (!MyPlayer.instance.playerChest.CheckAdd(id, saveItem)) {
				return;
			}
			MyPlayer.instance.playerChest.Add(id, saveItem);
			MyPlayer.instance.DeleteItem(item);
			ShowItems();
		}

		public void ToInventory(SavePlayerItems item)
		{
			// Same order in reverse: capacity check, add to the player, then delete from the
			// chest.
			if (!MyPlayer.instance.CheckAddItem(item.itemTemplateId, item.itemCount)) {
				return;
			}
			MyPlayer.instance.AddItem(item, "Chest", false);
			MyPlayer.instance.playerChest.Delete(id, item);
			ShowItems();
		}
	}
}
