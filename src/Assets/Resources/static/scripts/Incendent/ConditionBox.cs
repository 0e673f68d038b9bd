/*
 * Displays one quest condition: its icon, localized text, count and skip cost, each driven by a
 * reactive property that other code sets. Awake wires the subscriptions. When the text holds
 * placeholder tokens, the incident checker, reached through Scroll's quest panel, supplies the
 * what, from and with parts for this box's Action. CheckState switches the box between a check
 * mark, a paid skip button with a currency icon, and neither. Start registers the box in the
 * scroll's list after every Awake has run.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Toolkit;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UniRx.Triggers;

namespace Survival.Incendent
{
	public class ConditionBox : MonoBehaviour
	{
		public QuestConditionsScroll Scroll;

		/// <summary>
		/// Tokens inside localized text, replaced with the names the checker writes for this
		/// condition.
		/// </summary>
		private const string WHAT_PLACER = "&what&";
		private const string FROM_PLACER = "&from&";
		private const string WITH_PLACER = "&wherewith&";
		
		public Image ConditionImage;

		public Text ConditionCountText;
		public Text ConditionText;
		public Text CheckCostText;

		public Image CurrencyImage;
		
		public ObservablePointerClickTrigger SkipButton;
		public Image CheckImage;
		
		[HideInInspector]
		public StringReactiveProperty ImagePath;
		[HideInInspector]
		public ReactiveProperty<CheckConditionVisualState> CheckState;
		[HideInInspector]
		public StringReactiveProperty MainText;
		[HideInInspector]
		public StringReactiveProperty ConditionCount;
		[HideInInspector]
		public IntReactiveProperty Cost;
		[HideInInspector]
		public ReactiveProperty<Currency> Currency;

		public Action Action;
		public int Index;
		
		void SetSprite(string path)
		{
			ConditionImage.sprite = MyLoad.sprite("icon/" + path);
		}

		void CheckPlacers(string x)
		{
			// The key is localized first. Builders are made and filled only if at least one token
			// is present, and each token is then replaced; a builder left empty removes its token.
			string text = Localization.GetText(x);
			
			if (text.Contains(WHAT_PLACER) || text.Contains(FROM_PLACER) || text.Contains(WITH_PLACER))
			{
				StringBuilder _itemWhat = new StringBuilder();
				StringBuilder _itemFrom = new StringBuilder();
				StringBuilder _itemWith = new StringBuilder();
				
				Scroll.QuestPanel.IncendentChecker.CheckSinglePlacer(Action, _itemWhat, _itemFrom, _itemWith);

				text = text.Replace(WHAT_PLACER, _itemWhat.ToString());
				text = text.Replace(FROM_PLACER, _itemFrom.ToString());
				text = text.Replace(WITH_PLACER, _itemWith.ToString());
			}

			ConditionText.text = text;
		}
		
		void Awake()
		{
			ImagePath.Subscribe(SetSprite);
			MainText.Subscribe(x =>
			{
				// A null main text is ignored, so the previous text stays on screen.
				if (x == null)
					return;
				CheckPlacers(x);
			});
			
			// CheckState is created here, so an instance assigned before Awake is replaced; set
			// states only after Awake.
			CheckState = new ReactiveProperty<CheckConditionVisualState>();
			
			SkipButton.OnPointerClickAsObservable().Subscribe(y =>
			{
				// Action is passed by ref, so the quest panel may overwrite this box's Action
				// field.
				Scroll.QuestPanel.SkipAction(ref Action);
			});
			
			CheckState.Subscribe(x =>
			{
				switch (x)
				{
					// Set Check state icon
					case CheckConditionVisualState.Check:
						SkipButton.transform.parent.gameObject.SetActive(false);
						CheckImage.transform.parent.gameObject.SetActive(true);
						break;
					// Set skip button on this box
					case CheckConditionVisualState.Cost:
						SkipButton.transform.parent.gameObject.SetActive(true);
						
						// Set icon for currency
						switch (Currency.Value)
						{
							case global::Currency.GOLD:
								CurrencyImage.sprite = MyLoad.sprite("icon/coin_little", true);
								CurrencyImage.gameObject.SetActive(true);
								break;
							case global::Currency.SAPPHIRE:
								CurrencyImage.sprite = MyLoad.sprite("icon/SAPPHIRE_little", true);
								CurrencyImage.gameObject.SetActive(true);
								break;
							default:
								CurrencyImage.gameObject.SetActive(false);
								break;
						}
						
						CheckImage.transform.parent.gameObject.SetActive(false);
						break;
					case CheckConditionVisualState.None:
						// Hide all skip&check visual state
						SkipButton.transform.parent.gameObject.SetActive(false);
						CheckImage.transform.parent.gameObject.SetActive(false);
						break;
				}
			});
			
			// Cost is created here, so a value set before Awake is lost; SubscribeToText writes
			// each new int to CheckCostText.
			Cost = new IntReactiveProperty();

			Cost.SubscribeToText(CheckCostText);
			
			ConditionCount.SubscribeToText(ConditionCountText);
		}
		
		void Start()
		{
			Scroll.ConditionBoxesList.Add(this);
		}
	}
}
