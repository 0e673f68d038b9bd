/*
 * Runs one egg-cracking roulette for a single currency. A one-crack or ten-crack button checks the
 * balance, records the spend, rolls awards from the currency's award template, plays the "Crash"
 * animation and, after a three-second real-time wait, shows the reward panel. A per-currency crack
 * counter and its window end live in PlayerPrefs, so they survive restarts; once a day-long window
 * has passed, the counter drops back to zero, and it feeds the daily-award panel. AddCrashAwards
 * hands the latest roll to the take panel, and Take, called when that panel closes, grants the
 * stored awards and logs one get action per entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Offer;
using Survival.Incendent;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteEgg : MonoBehaviour
	{
		/// <summary>
		/// Length of the counting window in seconds: 24 * 3600 = 86400. It is added to and compared
		/// against MyUtils.getTimeSec values in UpdateRouletteTime.
		/// </summary>
		private const int ROULETTE_DAY = 24 * 3600;

		/// <summary>
		/// Picks the award template and suffixes every PlayerPrefs key, so each currency keeps its
		/// own counter and window; for GOLD the counter key is "RouletteCountGOLD".
		/// </summary>
		public Currency currency;

		/// <summary>
		/// Cracks made in the current window, read and written straight through PlayerPrefs with a
		/// save on every write. A missing key reads as 0, and count++ costs one read plus one saved
		/// write.
		/// </summary>
		private int count
		{
			get
			{
				return PlayerPrefs.GetInt("RouletteCount" + currency.ToString(), 0);
			}
			set
			{
				PlayerPrefs.SetInt("RouletteCount" + currency.ToString(), value);
				PlayerPrefs.Save();
			}
		}
		/// <summary>
		/// End of the current window, in the same seconds as getTimeSec. A missing key reads as 0,
		/// so the first UpdateRouletteTime always starts a fresh window.
		/// </summary>
		private long rouletteTime
		{
			get
			{
				return  PlayerPrefsX.GetLong("NextRouletteTime" + currency.ToString(), 0);
			}
			set
			{
                PlayerPrefsX.SetLong("NextRouletteTime" + currency.ToString(), value);
				PlayerPrefs.Save();
			}
		}

		public PanelRoulette panelRoulette;
		public PanelRouletteDay dayAward;

		public PanelRouletteTake panelTake;
		
		public PanelRouletteEggInfo eggInfo;
		
		public Text textGoldCost1;
		
		public Text textGoldCost10;

		private const int COUNT_1 = 1;
		private const int COUNT_10 = 10;
		private const float ANIM_TIME = 3f;

		private Animator anim;

		private bool isInit;

		private int maxCount;

		/// <summary>
		/// Filled once by Init; costs, the daily maximum and every roll come from it, so the crash
		/// buttons depend on Init having run.
		/// </summary>
		private RouletteAwardsTemplate award;

		/// <summary>
		/// Latest roll, kept so AddCrashAwards displays and Take grants the same awards that were
		/// paid for.
		/// </summary>
		private RouletteAwards crashAwards;

		
		/// <summary>
		/// Editor context-menu action: zeroing the end time makes UpdateRouletteTime treat the
		/// window as expired, so the counter and the day-award taken state reset at once.
		/// </summary>
		[ContextMenu("Reset Roulette Time")]
		public void ResetRouletteTime()
		{
			rouletteTime = 0;
			UpdateRouletteTime();
		}

		/// <summary>
		/// Guarded by isInit so it runs only on the first OnEnable; it must run before any crash
		/// button, because those read award and anim.
		/// </summary>
		private void Init()
		{
			if(isInit)
				return;
			isInit = true;

			anim = GetComponent<Animator>();

			award = ParseObjects.instance.roulette.GetAwardType(currency);

			maxCount = award.GetDaylyCountMax();

			textGoldCost1.text = award.cost1.ToString();
			textGoldCost10.text = award.cost10.ToString();
			if(dayAward != null)
			{
				dayAward.Set(currency, award, maxCount);
			}
		}
		
		/// <summary>
		/// The window is rolling, not tied to midnight. Once the stored end has passed, the counter
		/// drops to 0 and the next end becomes now + 86400. Example: at t = 1000 with end 500 the
		/// result is count 0 and end 87400; at t = 50000 both stay unchanged.
		/// </summary>
		private void UpdateRouletteTime()
		{
			long timeNow = MSystem.Utility.MyUtils.getTimeSec();
			if(timeNow >= rouletteTime)
			{
				count = 0;
				rouletteTime = timeNow + ROULETTE_DAY;
				dayAward.ResetIsTake();
				dayAward.UpdateData(count);
			}
		}

		/// <summary>
		/// Pushes the stored counter to the day-award panel before checking expiry. If the window
		/// has ended, UpdateRouletteTime pushes the reset counter again.
		/// </summary>
		void OnEnable ()
		{
			Init();
			Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);

			if(dayAward != null)
			{
				dayAward.UpdateData(count);
				UpdateRouletteTime();
			}
		}
		
		/// <summary>
		/// Pairs with the subscription in OnEnable, so balance events reach this panel only while
		/// it is enabled.
		/// </summary>
		void OnDisable ()
		{
			Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
		}

		private void UpdateBalanceListener (EventUpdateBalance arg)
		{
			if(dayAward != null)
			{
				dayAward.UpdateData(count);
			}
		}

		/// <summary>
		/// With too little balance, only the shop opens and nothing else changes. Otherwise the
		/// spend and use are recorded, the counter and balance are updated, and the awards are
		/// rolled so crashAwards is ready before the animation and the delayed reveal start;
		/// buttons stay disabled until WaitAndShow turns them back on.
		/// </summary>
		public void BtnCrash1Egg()
		{
			if(Balance.Get(currency) < award.cost1)
			{
				panelRoulette.BtnOpenShop(currency);
			}else{
				AtomicSpend spend = new AtomicSpend
				{
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
					Time = MyNetworkTime.Instance.GetTimeUTC()
				};
				AtomicImplement implement = new AtomicImplement
				{
					Time = MyNetworkTime.Instance.GetTimeUTC(),
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z }
				};
				
				// Only SAPPHIRE and GOLD set the action source and subject; any other currency
				// sends both actions with those fields left unset.
				if (currency == Currency.SAPPHIRE)
				{
					spend.From = new ActionEntityWhereFromCrystalGacha();
					spend.What = new ActionEntityWhatCrystalGacha() { Amount = COUNT_1 };
					implement.What = new ActionEntityWhatCrystalGacha() { Amount = COUNT_1 };
				}else if(currency == Currency.GOLD)
				{
					spend.From = new ActionEntityWhereFromGoldGacha();
					spend.What = new ActionEntityWhatGoldGacha() { Amount = COUNT_1 };
					implement.What = new ActionEntityWhatGoldGacha() { Amount = COUNT_1 };
				}
				AtomicActionChecker.AddAction(spend);
				AtomicActionChecker.AddAction(implement);
				
				// Counts toward the daily-award threshold that dayAward compares against.
				count++;
				Balance.Add(currency,-award.cost1);
				
				crashAwards = award.GetAwards(COUNT_1);

			    // The bonus source starts as the gold one, so any currency other than SAPPHIRE
			    // ends with gold_gacha.
			    EssenceSourceEnum source = EssenceSourceEnum.gold_gacha;
			    if (currency == Currency.SAPPHIRE)
			    {
			        source = EssenceSourceEnum.crystal_gacha;
			    }
			    if (currency == Currency.GOLD)
			    {
			        source = EssenceSourceEnum.gold_gacha;
                }

			    // The bonus check produces the reward that WaitAndShow reveals, while crashAwards
			    // keeps the raw roll used by analytics and by Take.
			    var shopCrashAwards = EssencesBonusManager.Instance.CheckForBonus(crashAwards.items.ToArray(), crashAwards.moneys.ToArray(),
			        null, source);

				anim.Play("Crash");
				StartCoroutine(WaitAndShow(shopCrashAwards));

				panelRoulette.SetBtnActive(false);
				
				MenuSound.instance.BackgroundPlay();
				
				MyAnalytics.SpinRoulette(currency,award.cost1,COUNT_1);
				MyAnalytics.RouletteAwards(currency,crashAwards);
				MyAnalytics.AddCurrency(crashAwards.moneys, "Roulette_1");
				MyAnalytics.SpendCurrency(currency, award.cost1, "Roulette_1");
			}
		}

		/// <summary>
		/// Same flow as BtnCrash1Egg, but with cost10 and ten cracks; count rises by 10 in a single
		/// saved write.
		/// </summary>
		public void BtnCrash10Egg()
		{
			if(Balance.Get(currency) < award.cost10)
			{
				panelRoulette.BtnOpenShop(currency);
			}else{
				AtomicSpend spend = new AtomicSpend
				{
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
					Time = MyNetworkTime.Instance.GetTimeUTC()
				};
				AtomicImplement implement = new AtomicImplement
				{
					Time = MyNetworkTime.Instance.GetTimeUTC(),
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z }
				};
				
				if (currency == Currency.SAPPHIRE)
				{
					spend.From = new ActionEntityWhereFromCrystalGacha();
					spend.What = new ActionEntityWhatCrystalGacha() { Amount = COUNT_10 };
					implement.What = new ActionEntityWhatCrystalGacha() { Amount = COUNT_10 };
				}else if(currency == Currency.GOLD)
				{
					spend.From = new ActionEntityWhereFromGoldGacha();
					spend.What = new ActionEntityWhatGoldGacha() { Amount = COUNT_10 };
					implement.What = new ActionEntityWhatGoldGacha() { Amount = COUNT_10 };
				}
				AtomicActionChecker.AddAction(spend);
				AtomicActionChecker.AddAction(implement);
				
				count += COUNT_10;
				Balance.Add(currency,-award.cost10);

				crashAwards = award.GetAwards(COUNT_10);

			    EssenceSourceEnum source = EssenceSourceEnum.gold_gacha;
			    if (currency == Currency.SAPPHIRE)
			    {
			        source = EssenceSourceEnum.crystal_gacha;
			    }
			    if (currency == Currency.GOLD)
			    {
			        source = EssenceSourceEnum.gold_gacha;
			    }

				var shopCrashAwards = EssencesBonusManager.Instance.CheckForBonus(crashAwards.items.ToArray(), crashAwards.moneys.ToArray(),
								null, source);
				
				anim.Play("Crash");
				StartCoroutine(WaitAndShow(shopCrashAwards));
				
				panelRoulette.SetBtnActive(false);

				MenuSound.instance.BackgroundPlay();
				
				MyAnalytics.SpinRoulette(currency,award.cost1,COUNT_10);
				MyAnalytics.RouletteAwards(currency,crashAwards);
				MyAnalytics.AddCurrency(crashAwards.moneys, "Roulette_10");
				MyAnalytics.SpendCurrency(currency, award.cost10, "Roulette_10");
			}

		}

		//ожидание для анимации
		IEnumerator WaitAndShow(ShopTemplate shopToShow)
		{
			// Real-time wait, so the three-second reveal delay is not affected by Time.timeScale.
			yield return new WaitForSecondsRealtime(ANIM_TIME);

            // The reward panel opens only for SAPPHIRE or GOLD, but the buttons come back on and
            // the egg returns to Idle for every currency.
            if (currency == Currency.SAPPHIRE)
            {
                RewardPanel.Instance.Show(shopToShow.items, shopToShow.money, shopToShow.pet, currency, new ActionEntityWhereFromCrystalGacha());
            }
			
			if(currency == Currency.GOLD)
            {
                RewardPanel.Instance.Show(shopToShow.items, shopToShow.money, shopToShow.pet, currency, new ActionEntityWhereFromGoldGacha());
				Debug.Log("GoldGatcha");
			}

			panelRoulette.SetBtnActive(true);
			anim.Play("Idle");
		}
		
		/// <summary>
		/// Reached from PanelRouletteTake.Hide after AddCrashAwards showed the roll. It relies on
		/// crashAwards having been set by a crash button.
		/// </summary>
		public void Take ()
		{
			anim.Play("Idle");
			MenuSound.instance.BackgroundStop();
			
			MyPlayer.instance.AddItem(crashAwards,"Roulette");
			// One get action per item and one per money entry, tagged with the same gacha source
			// as the spend.
			foreach (var item in crashAwards.items)
			{
				AtomicGet atom = new AtomicGet
				{
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
					Time = MyNetworkTime.Instance.GetTimeUTC(),
					What = new ActionEntityWhatItem()
					{
						Name = item.name,
						Subtype = item.itemInfo.type,
						Amount = item.amount,
					}
				};
				if (currency == Currency.SAPPHIRE)
				{
					atom.From = new ActionEntityWhereFromCrystalGacha();
				}
				else if (currency == Currency.GOLD)
				{
					atom.From = new ActionEntityWhereFromGoldGacha();
				}
				AtomicActionChecker.AddAction(atom);
			}
			foreach (var item in crashAwards.moneys)
			{
				AtomicGet atom = new AtomicGet
				{
					Position = new Coordinate() { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
					Time = MyNetworkTime.Instance.GetTimeUTC(),
					What = new ActionEntityWhatCurrency()
					{
						Name = item.name,
						Amount = item.amount,
					}
				};
				if (currency == Currency.SAPPHIRE)
				{
					atom.From = new ActionEntityWhereFromCrystalGacha();
				}
				else if (currency == Currency.GOLD)
				{
					atom.From = new ActionEntityWhereFromGoldGacha();
				}
				AtomicActionChecker.AddAction(atom);
			}

			panelRoulette.SetBtnActive(true);
		}
		
		public void ShowEggInfo ()
		{
			eggInfo.Show(award);
		}

		public void StartCrackling ()
		{
			MenuSound.instance.CracklingPlay();
		}
		
		/// <summary>
		/// Starts the opening fanfare and hands this panel plus the latest roll to the take panel,
		/// whose Hide later calls back into Take.
		/// </summary>
		private void AddCrashAwards ()
		{
			MenuSound.instance.FanfaraStartPlay();
			panelTake.Show(this, crashAwards);
		}
	}
}
