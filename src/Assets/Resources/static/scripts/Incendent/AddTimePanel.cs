/*
 * Shows a paid choice for one incident. Show stores the incident, writes its timer cost, picks a
 * currency sprite and activates the panel. AddTime or Fail then pass that stored incident to the
 * injected checker and hide the panel. Hiding schedules a refresh of both quest scrolls on the
 * main thread, ignoring time scale. Show must run before AddTime or Fail, because both use the
 * incident it stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using Survival.Incendent;
using UniRx;

namespace Survival.Incendent
{
	public class AddTimePanel : MonoBehaviour
	{
		public Text RepeatCostText;
		
		public Image CurrencyImage;
		public Sprite[] CurrencySprites;
		
		IncendentChecker _incendentChecker;
		Incendent _incendent;
		
		CompositeDisposable _disposables = new CompositeDisposable();
		
		[Inject]
		void Init(IncendentChecker incendentChecker)
		{
			_incendentChecker = incendentChecker;
		}

		/// <summary>
		/// Show panel with choise
		/// </summary>
		public void Show(Incendent incendent)
		{
			_incendent = incendent;
			// Only GOLD and SAPPHIRE set the cost and sprite; any other currency leaves the
			// previous text and sprite showing. CurrencySprites needs a gold sprite at index 0 and
			// a sapphire sprite at index 1.
			switch (incendent.Properties.Timer.Currency)
			{
			   case Currency.GOLD:
				   RepeatCostText.text = incendent.Properties.Timer.Cost.ToString();
				   CurrencyImage.sprite = CurrencySprites[0];
				   break;
			   case Currency.SAPPHIRE:
				   RepeatCostText.text = incendent.Properties.Timer.Cost.ToString();
				   CurrencyImage.sprite = CurrencySprites[1];
				   break;
			}

			gameObject.SetActive(true);
		}

		public void Fail()
		{
			_incendentChecker.FailIncendent(_incendent);
			Hide();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			
			// new TimeSpan(5) is five ticks, not five seconds, so the scroll refresh runs almost
			// at once after the panel hides.
			Observable.Timer(new TimeSpan(5), Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(x =>
				{
					_incendentChecker.Panel.UpdateQuestScroll();
					_incendentChecker.Panel.MenuQuestContainer.UpdateQuestScroll();
				}).AddTo(_disposables);
		}

		public void AddTime()
		{
			_incendentChecker.AddTime(_incendent);
			Hide();
		}

		void OnApplicationQuit()
		{
			// Disposing here cancels any refresh timer still pending from Hide.
			_disposables.Clear();
		}
	}
}
