/*
 * Presents a claimable reward screen for an offer. Show ignores calls where all three reward
 * arrays are null or empty. Otherwise it hides and zero-scales every slot, then StartAnim fills
 * the slots through UpdateReward and slides the table and button in. After 1 s, ItemsAnim pops the
 * rays and boxes in one by one. UpdateReward stores the arrays, currency and source, and
 * ClaimReward later passes them to BuyHelper.Buy, so ClaimReward depends on a prior Show.
 */
using UnityEngine;
using Survival;
using Survival.Incendent;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace Survival.Interface.Game.Offer
{
    public class RewardPanel : MonoBehaviour
    {
        /// <summary>
        /// Delay after the table starts moving before the Get button begins to slide in.
        /// </summary>
        public const float APPEAR_DELAY = 0.5f;

        /// <summary>
        /// Pop-in duration of each slot, which is also the stagger between consecutive slots.
        /// </summary>
        public const float SCALE_TIME = 0.7f;

        public UnityEngine.UI.GridLayoutGroup[] grids;

        /// <summary>
        /// Box i pairs with RaysImage[i]: ItemsAnim and UpdateReward index both arrays with the
        /// same counter, so the two arrays must have the same length.
        /// </summary>
        public OfferRewardBox[] OfferRewardBoxes;

        public RectTransform[] RaysImage;

        public RectTransform RewardTable;

        public RectTransform GetButton;

        private ShopTemplateActionsItems[] _items;

        private ShopTemplateActionsMoney [] _moneys;

        private ShopTemplateActionsPet[] _pets;

        private Currency _currency;

        private ActionEntityWhereFrom _from;

        public static RewardPanel Instance;

        private CompositeDisposable _rayDisposable = new CompositeDisposable();

        /// <summary>
        /// Kept so that Show can kill a pop-in still running before it resets the slot scales.
        /// </summary>
        private Sequence itemsSequence;

        private void ItemsAnim()
        {
            // Appending the ray tweens plays them one after another, so ray i starts at SCALE_TIME
            // × i. Inserting box i at that same time makes it pop in with its ray; for example,
            // slot 2 starts at 1.4 s. Inactive boxes get no tween.
            itemsSequence = DOTween.Sequence();

            for (int i = 0; i < RaysImage.Count(); i++)
            {
                itemsSequence.Append(RaysImage[i].DOScale(Vector3.one, SCALE_TIME).SetEase(Ease.OutBounce));
                if (OfferRewardBoxes[i].isActiveAndEnabled)
                {
                    itemsSequence.Insert(SCALE_TIME * i, OfferRewardBoxes[i].GetComponent<RectTransform>().DOScale(Vector3.one, SCALE_TIME).OnStart(
                        () =>
                        {
                            MenuSound.instance.PrizePlay();
                        }
                        ).SetEase(Ease.OutBounce));
                }
            }
            // Lets the pop-in run while Time.timeScale is 0.
            itemsSequence.SetUpdate(true);
        }

        private void StartAnim(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from)
        {
            UpdateReward(items, moneys, pets, curr, from);
            var sequence = DOTween.Sequence();
            // The table drops from y 40 (set in Show) to −55 over 1 s. The button rises from −40
            // to 50 between 0.5 s and 1.5 s, and the slot pop-in starts at 1 s.
            sequence.Append(RewardTable.DOAnchorPosY(-55, 1f).SetEase(Ease.OutBounce));
            sequence.Insert(APPEAR_DELAY, GetButton.DOAnchorPosY(50, 1f).SetEase(Ease.OutBounce));
            sequence.InsertCallback(1f, () => { ItemsAnim(); }).SetUpdate(true);
        }

        private void UpdateReward(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from)
        {
            _items = items;
            _moneys = moneys;
            _pets = pets;
            _currency = curr;
            _from = from;

            // Every slot is enabled first; the loop below disables those past the reward count.
            foreach (var rayImage in RaysImage)
            {
                rayImage.gameObject.SetActive(true);
            }

            foreach (var box in OfferRewardBoxes)
            {
                box.gameObject.SetActive(true);
            }

            // Null arrays become empty lists so the Union chain below works.
            var petList = pets != null ? new List<ShopTemplateAction>(pets) : new List<ShopTemplateAction>();
            var itemList = items != null ? new List<ShopTemplateAction>(items) : new List<ShopTemplateAction>();
            var moneyList = moneys != null ? new List<ShopTemplateAction>(moneys) : new List<ShopTemplateAction>();

            // This writes the currency name into the same objects the caller passed, and that name
            // is later used as the box's image path.
            foreach (var elem in moneyList)
            {
                elem.name = ((ShopTemplateActionsMoney)elem).currency.ToString();
            }

            // Union drops entries that are equal under the type's Equals, and keeps the order
            // pets, money, items.
            var actionsList = petList.Union(moneyList).Union(itemList).ToList();

            // Rewards past the box count are not displayed, but ClaimReward still grants the full
            // arrays stored above.
            if (actionsList.Count > OfferRewardBoxes.Length)
            {
                actionsList = actionsList.Take(OfferRewardBoxes.Length).ToList();
            }

            int itemIndex = 0;
            foreach (var panel in OfferRewardBoxes)
            {
                if (itemIndex < actionsList.Count)
                {
                    panel.ImagePath.Value = actionsList[itemIndex].name;
                    if (actionsList[itemIndex] is ShopTemplateActionsPet)
                    {
                        panel.Amount.Value = 1;
                        panel.ImagePath.Value = actionsList[itemIndex].name;
                    }
                    else if (actionsList[itemIndex] is ShopTemplateActionsItems)
                    {
                        ShopTemplateActionsItems action = (ShopTemplateActionsItems)actionsList[itemIndex];
                        panel.Amount.Value = action.amount;
                    }
                    else if (actionsList[itemIndex] is ShopTemplateActionsMoney)
                    {
                        ShopTemplateActionsMoney action = (ShopTemplateActionsMoney)actionsList[itemIndex];
                        panel.Amount.Value = action.amount;
                    }   

                    OfferRewardBoxes[itemIndex].gameObject.SetActive(true);
                    RaysImage[itemIndex].gameObject.SetActive(true);

                    // The bonus flag picks the sprite set; a RetroRaysReward must sit on the ray
                    // or one of its children.
                    if (actionsList[itemIndex].Bonus == true)
                    {
                        RaysImage[itemIndex].GetComponentInChildren<RetroRaysReward>().SetRewardType(true);
                    }
                    else
                    {
                        RaysImage[itemIndex].GetComponentInChildren<RetroRaysReward>().SetRewardType(false);
                    }
                }
                else
                {
                    OfferRewardBoxes[itemIndex].gameObject.SetActive(false);
                    RaysImage[itemIndex].gameObject.SetActive(false);
                }
                itemIndex++;
            }

            // Up to 4 rewards use a constraint of 1, and more use 2; 5 rewards, for example, give
            // 2.
            var constraintCount = actionsList.Count <= 4 ? 1 : 2;

            foreach (var grid in grids)
            {
                grid.constraintCount = constraintCount;
            }
            // Frees assets that are no longer referenced, such as sprites replaced on the boxes.
            Resources.UnloadUnusedAssets();
        }

        public void Show(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from)
        {
            if ((items == null || !items.Any()) && (moneys == null || !moneys.Any()) && (pets == null || !pets.Any()))
            {
                return;
            }

            gameObject.SetActive(true);
            MenuSound.instance.FanfaraStartPlay();
            // Starting points for the slide-in run by StartAnim.
            RewardTable.anchoredPosition = new Vector2(RewardTable.anchoredPosition.x, 40);
            GetButton.anchoredPosition = new Vector2(GetButton.anchoredPosition.x, -40);

            itemsSequence.Kill(false);

            // Rays and boxes start hidden at zero scale; UpdateReward re-enables the used slots
            // and ItemsAnim grows them to full size.
            foreach (var rayImage in RaysImage)
            {
                rayImage.localScale = Vector3.zero;
                rayImage.gameObject.SetActive(false);
            }

            foreach (var item in OfferRewardBoxes)
            {
                item.GetComponent<RectTransform>().localScale = Vector3.zero;
                item.gameObject.SetActive(false);
            }

            StartAnim(items, moneys, pets, curr, from);
        }

        public void ClaimReward()
        {
            if (MenuSound.instance != null)
            {
                MenuSound.instance.FanfaraEndPlay();
            }
            
            // Grants exactly what the last Show received, including rewards that had no box.
            BuyHelper.Buy(_items, _moneys, _pets, _currency, _from);
            Hide();

            // When pets were granted, the options panel opens on the Pet tab with the first pet
            // selected.
            if (_pets != null && _pets.Length > 0)
            {
                SceneOption.instance.panelOption.ShowGroup(OptionTabs.Pet);
                SceneOption.instance.panelPet.SelectSlotByName(_pets[0].name);
            }

            if (PanelOfferBuy.Instance != null)
            {
                PanelOfferBuy.Instance.UpdateSelectOffer();
            }

            // This is checked after the pet branch, so the game stays paused whenever the options
            // panel is open.
            if (!SceneOption.instance.panelOption.gameObject.activeSelf)
            {
                MApplication.pause = false;
            }
            // Reports tutorial step 3 only while the tutorial is active at its Inventory step.
            if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Inventory)
            {
                MyAnalytics.Tutorial(3);
            }
        }

        public void Hide()
        {
            _rayDisposable.Clear();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Instance is assigned only here, so this must run before other code reads
        /// RewardPanel.Instance.
        /// </summary>
        public void Init()
        {
            Instance = this;
        }

    }
}
