/*
 * Reveals a roll's awards one at a time: money first, then items, each row set to appear one
 * second after the previous one. A closing fanfare plays once all have appeared. Hiding the panel
 * calls back into the egg panel's Take, which is where the awards are actually granted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteTake : MonoBehaviour
	{

		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;
		
		private PanelRouletteEgg egg;
		
		private List<PanelRouletteTakeTemplate> childObject = new List<PanelRouletteTakeTemplate>();
		
		public void Show (PanelRouletteEgg egg, RouletteAwards awards)
		{
			this.egg = egg;
			int countMoney = awards.moneys.Count;
			int countItem = awards.items.Count;
			int count = countMoney + countItem;
		
			// The slot index doubles as the reveal delay in seconds: with 2 money entries and 3
			// items, rows appear at 0, 1, 2, 3 and 4 s.
			for (int i = 0; i < countMoney; ++i)
			{
				PanelRouletteTakeTemplate child = GetChild(i);
				child.Set(awards.moneys[i], i);
			}
		
			for (int i = 0; i < countItem; ++i)
			{
				PanelRouletteTakeTemplate child = GetChild(i + countMoney);
				child.Set(awards.items[i], i + countMoney);
			}
		
			for (int i = count; i < childObject.Count; ++i)
			{
				PanelRouletteTakeTemplate child = GetChild(i);
				child.Hide();
			}

			gameObject.SetActive(true);
			
			// Cancelling first stops a repeated Show from queuing a second fanfare. The int count
			// converts to seconds, so with 5 rows the fanfare starts at 5 s, one second after the
			// last row appears.
			CancelInvoke("AnimationEnd");
			Invoke("AnimationEnd", count);
		}
		
		public void Hide ()
		{
			for (int i = 0; i < childObject.Count; ++i)
			{
				PanelRouletteTakeTemplate child = GetChild(i);
				child.Hide();
			}

			// Closing the panel is what grants the awards, through egg.Take.
			if(egg != null)
			{
				egg.Take();
			}
			
			CancelInvoke("AnimationEnd");
			gameObject.SetActive(false);
		}

		private void AnimationEnd ()
		{
			MenuSound.instance.FanfaraEndPlay();
		}
		
		/// <summary>
		/// Grows the pool by cloning the template under the content rect until index i exists.
		/// </summary>
		private PanelRouletteTakeTemplate GetChild (int i)
		{
			while (i >= childObject.Count)
			{
				GameObject newGameObject = Instantiate(panelTemplateRectTransform.gameObject);
				RectTransform newRectTransform = newGameObject.GetComponent<RectTransform>();
				newGameObject.SetActive(true);
				newGameObject.name = "Item_" + i;
				newRectTransform.SetParent(panelContentRectTransform);
				newGameObject.transform.localScale = new Vector3(1, 1, 1);
		
				PanelRouletteTakeTemplate newPanelRouletteTakeTemplate = newGameObject.GetComponent<PanelRouletteTakeTemplate>();
				childObject.Add(newPanelRouletteTakeTemplate);
			}
		
			return childObject[i];
		}
	}
}
