/*
 * Runs the falling reward chest. Every five minutes outside the menu a chest drops across the
 * screen, and clicking it opens the parachute panel and pauses the game. ShowVideo requests a
 * rewarded video, and VideoHasShown rolls one weighted item and one weighted money reward per
 * award group and passes them to RewardPanel. Tweens and timers use unscaled time, so they keep
 * running while the game is paused.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using Survival.Interface.Game.Offer;
using Survival.Incendent;

namespace Survival.Interface.RewardedChest
{
    public class RewardedVideoChecker : MonoBehaviour
    {
        public static RewardedVideoChecker Instance;

        public RectTransform RewardChest;
        public ObservablePointerClickTrigger ChestTrigger;
        public ObservablePointerClickTrigger ParachuteTrigger;
        public GameObject ParachutePanel;
        public GameObject Black;
        public Image Parachute;
        public Image Chest;

        RewardChestAward _award;

        void Awake()
        {
            Init();
        }

        [Zenject.Inject]
        public void Init()
        {
            // Init is called from Awake and again through injection; this guard keeps the click
            // subscriptions from being added twice.
            if (Instance == this) return;
            Instance = this;

            ChestTrigger.OnPointerClickAsObservable().Subscribe(x =>
            {
                ChestClick();
            });

            ParachuteTrigger.OnPointerClickAsObservable().Subscribe(x =>
            {
                ChestClick();
            });

            RewardChest.gameObject.SetActive(false);

            _award = ParseObjects.instance.RewardChest;
        }

        public void StartChestTimer()
        {
            // The first drop comes five minutes after this call, and no drop happens while the
            // player is in a menu.
            Observable.Interval(TimeSpan.FromMinutes(5), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                {
                    if (!MyPlayer.instance.inMenu)
                    {
                        StartChestFall();
                    }
                });
        }

        void StartChestFall()
        {
            // The integer range excludes its upper bound, so x runs from 400 up to Screen.width -
            // 401.
            int rnd = UnityEngine.Random.Range(400, Screen.width - 400);

            RewardChest.transform.position = new Vector3(rnd, Screen.height, 0);
            RewardChest.gameObject.SetActive(true);

            // Falls from the top edge to y = -400 over 30 seconds and deactivates itself when the
            // tween ends.
            RewardChest.DOMoveY(-400, 30).SetUpdate(true).OnComplete(() =>
            {
                RewardChest.gameObject.SetActive(false);
            });

            // DOKill stops the loops from an earlier drop so the pulsing and rocking tweens do not
            // stack.
            Parachute.transform.DOKill();
            Parachute.transform.DOScaleX(1, 0).SetUpdate(true);
            Parachute.transform.DOScale(new Vector3(1.2f, 1.1f, 1), 0.5f).SetUpdate(true).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

            Chest.transform.DOKill();
            // Snaps the chest to 6 degrees, then swings it between -6 and 6, one second per swing.
            Chest.transform.DORotate(new Vector3(0, 0, 6), 0).SetUpdate(true);
            Chest.transform.DORotate(new Vector3(0, 0, -6), 1).SetUpdate(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        void ChestClick()
        {
            CanvasSwitcher.SwitchOnCanvas(ParachutePanel.transform.root.GetComponent<Canvas>(), Show);
            RewardChest.gameObject.SetActive(false);
        }

        public void ShowVideo()
        {
            // A false result from the rewarded-video call is reported as not loaded. Either way
            // the panel's scale is reset and its canvas switched off.
            if (MyAppodeal.showRewardedVideo("Parachute"))
            {
            }
            else
            {
                WorldEvents.VideoNotLoad("Parachute");
            }

            ParachutePanel.transform.localScale = Vector3.one;

            CanvasSwitcher.SwitchOffCanvas(ParachutePanel.transform.root.GetComponent<Canvas>());
        }

        public void VideoHasShown()
        {
            List<ShopTemplateActionsItems> itemsList = new List<ShopTemplateActionsItems>();
            List<ShopTemplateActionsMoney> moneyList = new List<ShopTemplateActionsMoney>();

            // Each award group yields at most one item and one money entry, drawn by weight.
            foreach (var award in _award.Awards)
            {
                if (award.RewardItems.Count > 0)
                {
                    float sum = 0;
                    List<float> sumArray = new List<float>();
                    List<ShopTemplateActionsItems> itemsArray = new List<ShopTemplateActionsItems>();

                    foreach (var item in award.RewardItems)
                    {
                        itemsArray.Add(new ShopTemplateActionsItems { amount = item.amount, name = item.name, Weight = item.weight });
                        sum = sum + item.weight;
                        sumArray.Add(sum);
                    }

                    if (sumArray.Count > 0)
                    {
                        // Weighted pick over running sums: weights 2, 5 and 3 give sums 2, 7 and
                        // 10. A roll of 6.1 passes 2 but not 7, so the second entry wins. A roll
                        // equal to a sum picks that entry, and a roll of exactly the total picks
                        // the last.
                        float rnd = UnityEngine.Random.Range(0, sum);

                        int ind = 0;
                        while (rnd > sumArray[ind])
                            ind++;

                        itemsList.Add(itemsArray[ind]);
                    }
                }

                if (award.RewardMoneys.Count > 0)
                {
                    float sum = 0;
                    List<float> sumArray = new List<float>();
                    List<ShopTemplateActionsMoney> moneyArray = new List<ShopTemplateActionsMoney>();

                    foreach (var money in award.RewardMoneys)
                    {
                        moneyArray.Add(new ShopTemplateActionsMoney { amount = money.amount, currency = money.currency, Weight = money.weight });
                        sum = sum + money.weight;
                        sumArray.Add(sum);
                    }

                    if (sumArray.Count > 0)
                    {
                        float rnd = UnityEngine.Random.Range(0, sum);

                        int ind = 0;
                        while (rnd > sumArray[ind])
                            ind++;

                        moneyList.Add(moneyArray[ind]);
                    }
                }
            }

            MyAnalytics.AddCurrency(moneyList, "Parachute");

            RewardPanel.Instance.Show(itemsList.ToArray(), moneyList.ToArray(), new ShopTemplateActionsPet[0], Currency.GOLD, new ActionEntityWhereFromGoldGacha());
        }

        public void Show()
        {
            Black.SetActive(true);
            
            // Pauses the game while the panel is up; only OnCloseClick unpauses it.
            MApplication.pause = true;
            
            ClickSound.instance.PlayClick2();
            
            ParachutePanel.gameObject.SetActive(true);
        }

        public void OnCloseClick()
        {
            // After a 0.35 s shrink the panel is hidden and its scale restored to one for the next
            // Show. The game is then unpaused and the canvas switched off.
            ParachutePanel.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
            {
                MApplication.pause = false;
                
                ParachutePanel.SetActive(false);
                ParachutePanel.transform.localScale = Vector3.one;
                Black.SetActive(false);
                
                CanvasSwitcher.SwitchOffCanvas(ParachutePanel.transform.root.GetComponent<Canvas>());
            });
        }
    }
}
