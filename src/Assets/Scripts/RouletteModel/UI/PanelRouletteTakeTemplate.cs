/*
 * Acts as one reward row in the take panel. Set fills the icon and amount while the row is hidden;
 * Show, invoked after the given delay, plays the prize sound and the MoveFromScreen animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteTakeTemplate : MonoBehaviour
	{

		public Animator anim;
		public Image imgIcon;
		public Text textCount;
		
		public void Set (ShopTemplateActionsItems item, float delay = 0)
		{
			// Hiding first cancels any Show still pending from an earlier fill, so a reused row
			// cannot appear at its old delay.
			Hide();
			ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate (item.name);
			if (itemTemplate != null) {
				SetSprite (itemTemplate.GetIcon ());
			}
			SetCount (item.amount);

			Invoke ("Show", delay);
		}

		public void Set (ShopTemplateActionsMoney money, float delay = 0)
		{
			Hide();
			SetSprite(MyLoad.GetIcon(money.currency));

			SetCount(money.amount);
			Invoke("Show", delay);
		}

		public void Show ()
		{
			CancelInvoke ();
			MenuSound.instance.PrizePlay ();
			gameObject.SetActive(true);
			anim.Play("MoveFromScreen");
		}
		
		public void Hide ()
		{
			// Cancelling stops a scheduled Show from reactivating a row that was hidden before its
			// delay ran out.
			CancelInvoke ();
			
			gameObject.SetActive(false);
		}
		
		private void SetSprite(Sprite sp)
		{
				imgIcon.sprite = sp;
		}
		
		private void SetCount(int count)
		{
				textCount.text = count.ToString();
		}

	}
}
