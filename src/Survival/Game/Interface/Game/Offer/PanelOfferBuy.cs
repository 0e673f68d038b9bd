/*
 * Drives the offer panel. It reads the currently selected offer from OfferChecker.Instance and
 * picks one of several layout variants from the offer's InterfaceVariant string. It then fills the
 * reward boxes, prices, countdowns and the watch, claim and buy buttons, and it handles purchase
 * clicks by currency. UpdateSelectOffer is the central refresh: it hides every variant, runs the
 * per-variant setup action built in Awake, then updates claim state, offer text, timer and price,
 * and starts a one-second ticker. It does nothing until Awake has built its lookup maps. Show and
 * Hide animate the panel with DOTween and toggle the global pause flag, while the buy, claim and
 * navigation handlers change OfferChecker state and re-check offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Survival.Incendent;

namespace Survival.Interface.Game.Offer {
    using Offer = global::Offer;
    public class PanelOfferBuy : MonoBehaviour {
        /// <summary>
        /// Variant positions. Each one indexes InterfaceVariants and the parallel per-variant UI
        /// arrays below. Awake maps variant names to these positions, and "Common" takes position
        /// 0.
        /// </summary>
        const int OFFER_WATCH_ADS = 7;
        const int OFFER_FIRST = 8;
        const int OFFER_DIVIDENDS = 9;
        private const int OFFER_COMMON_CARD=10;
        private const int OFFER_PIG_IN_POG=11;
        private const int OFFER_COMMON_DINO=12;
        /// <summary>
        /// Set in Awake. Any later instance that wakes overwrites this reference.
        /// </summary>
        public static PanelOfferBuy Instance;
        /// <summary>
        /// These arrays are indexed by variant position, so each must be at least as long as the
        /// highest position in use (12 for "Common_Dino"). Slots may be null only where the code
        /// checks for null before use.
        /// </summary>
        public Text[] TextsTime;
        public Text[] TextsCost;
        public Text[] TextsOffer;
        public Image[] CurrencyImages;
        public Text[] IntervalTexts;
        public Button BtnNext;
        public Button BtnPrev;
        public Image PrevBtnImage;
        public Image NextBtnImage;
        public OfferScroll OffersScroll;
        public Sprite[] CurrencySprites;
        public Text DinoHealthText;
        public Text DinoDamageText;
        public Text DinoNameText;
        public Image DinoImage;
        /// <summary>
        /// Holds the six reward slots for offers without a Card. OfferCardBoxes holds the slots
        /// used when the offer has a Card. The loops that hide unused slots assume six entries in
        /// each array.
        /// </summary>
        public OfferGoodBox[] OfferGoodBoxes;
        public OfferGoodBox[] OfferCardBoxes;
        [SerializeField] public GameObject ItemsRetroRays;
        public Image[] CinemaScreens;
        public Sprite[] CinemaSprites;
        public RewardPanel RewardPanel;
        public GoToShop GoToPanel;
        public Text[] OldCostTexts;
        public Image OldCurrencyImage;
        public GameObject[] OldCostContainers;
        public Button[] WatchButton;
        public Button[] ClaimButtons;
        public Button[] BuyButtons;
        public Text[] ClaimButtonTexts;
        public Text[] ClaimButtonDisabledTexts;
        public Text[] NewRewardedWatchTimer;
        public GameObject[] NotRewardedContainer;
        public RectTransform OfferPanel;
        public GameObject[] InterfaceVariants;
        /// <summary>
        /// Built in Awake from InterfaceParams.InterfaceVariant names to variant positions. A name
        /// missing from this map throws KeyNotFoundException in UpdateSelectOffer.
        /// </summary>
        private Dictionary<string, int> _offerVariantsNameToPos;
        /// <summary>
        /// Maps the offer's AwardsUi value to an index into CinemaSprites. It is only read for the
        /// ad-watch and first-purchase variants.
        /// </summary>
        private Dictionary<AwardInterfaceType, int> _cinemaUiDictionary;
        
        /// <summary>
        /// Holds one setup action per InterfaceVariants position. The action activates that variant
        /// and fills its contents.
        /// </summary>
        private Dictionary<int, System.Action> _offerVariantsDictionary;
        

        /// <summary>
        /// Holds the one-second ticker for the rewarded-video countdown. UpdateCurrency clears it
        /// before a new countdown is started.
        /// </summary>
        private CompositeDisposable _rewardedTimer = new CompositeDisposable();
        private CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Holds the one-second ticker for the offer's remaining time. UpdateSelectOffer clears it
        /// before subscribing again, so refreshes do not stack tickers.
        /// </summary>
        private CompositeDisposable _timerDispose = new CompositeDisposable();
        [SerializeField] public Image[] TimerScreenImages;
        public GameObject AncillaryPanel;

        /// <summary>
        /// Appends a single '0' when the value is below 10, so that 5 renders as "05".
        /// </summary>
        private void TimerAddZero(int i, ref StringBuilder sB)
        {
            if (i<10)
            {
                sB.Append('0');
            }
        }
        

        /// <summary>
        /// Builds an HH:MM:SS string with whole days folded into the hour field. For example, 1 day
        /// 2 h 3 min 4 s gives 26:03:04. Hours above 99 keep all their digits, so the field can
        /// grow wider than two characters.
        /// </summary>
        private string TimerFormat(TimeSpan span)
        {
            var str = new StringBuilder();

            // Each day adds 24 hours. For example, 3 days and 5 hours gives 77.
            var time = span.Days * 24 + span.Hours;
            TimerAddZero(time, ref str);
            str.Append(time);
            str.Append(':');
            
            TimerAddZero(span.Minutes, ref str);
            str.Append(span.Minutes);
            str.Append(':');
            
            TimerAddZero(span.Seconds, ref str);
            str.Append(span.Seconds);
            
            return str.ToString();

        }

        /// <summary>
        /// Refreshes the countdown for one variant. A card offer that was already bought counts
        /// down to the end of its current interval; every other offer counts down its remaining
        /// duration. Spans longer than 365 days swap the text for the TimerScreenImages image. The
        /// SetActive calls only fire when the active state actually has to change.
        /// </summary>
        private void UpdateTimer(int timeNum)
        {
            if (OfferChecker.Instance.SelectedOffer.Value == null)
            {
                return;
            }

            if (TextsTime[timeNum] == null)
            {
                return;
            }

            var now = MyNetworkTime.Instance.GetTimeUTC();
            var selectedOffer = OfferChecker.Instance.SelectedOffer.Value;
            TimeSpan span;
            // The membership test uses OfferNameComparer, so a bought offer matches the selected
            // one by name rather than by reference.
            if (OfferChecker.Instance.SelectedOffer.Value.Card != null &&
                OfferChecker.Instance.BuyedOffers.Contains(OfferChecker.Instance.SelectedOffer.Value,
                    new OfferChecker.OfferNameComparer()))
            {
                span = OfferChecker.Instance.EndInterval(selectedOffer, now);
            }else
            {
                span = OfferChecker.Instance.LeftDuration(selectedOffer, now);
            }
                
                
            // 366 days or more counts as "too long to show". TimerScreenImages[timeNum] must exist
            // here, because only TextsTime[timeNum] is null-checked above.
            if (span.Days>365)
            {
                if (TextsTime[timeNum].isActiveAndEnabled)
                {
                    TextsTime[timeNum].gameObject.SetActive(false);
                }

                if (!TimerScreenImages[timeNum].isActiveAndEnabled)
                {
                    TimerScreenImages[timeNum].gameObject.SetActive(true);
                }
            }
            else
            {
                // TimerFormat is applied in this branch. For example, 90 minutes left shows as
                // 01:30:00.
                TextsTime[timeNum].text = TimerFormat(span);
                if (!TextsTime[timeNum].isActiveAndEnabled)
                {
                    TextsTime[timeNum].gameObject.SetActive(true);
                }
                if (TimerScreenImages[timeNum].isActiveAndEnabled)
                {
                    TimerScreenImages[timeNum].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets the watch button's interactivity and label from the rewarded-video span. It then
        /// subscribes a one-second ticker that keeps the label current through
        /// UpdateDelayRewardedTimer. The label object is switched on whatever the span is.
        /// </summary>
        private void SetWatchVideoButton(bool isOnDelay, int varNum)
        {
            WatchButton[varNum].interactable = (!isOnDelay);
            NewRewardedWatchTimer[varNum].gameObject.SetActive(true);
            var spn = GetRewardedVideoSpan();
            // A span under one second means a video can be watched now. Most variants then show
            // the localized "#Watch" label. The ad-watch variant instead clears the label and
            // shows its timer-screen image.
            if (spn < TimeSpan.FromSeconds(1))
            {
                if (varNum != OFFER_WATCH_ADS)
                {
                    NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                }
                else
                {
                    NewRewardedWatchTimer[varNum].text = string.Empty;
                    TimerScreenImages[varNum].gameObject.SetActive(true);
                }
            }
            else
            {
                // While a countdown runs, the label shows the remaining time, and the ad-watch
                // variant hides its image so that the numbers are visible.
                NewRewardedWatchTimer[varNum].text = TimerFormat(spn);
                if (varNum == OFFER_WATCH_ADS)
                {
                    TimerScreenImages[varNum].gameObject.SetActive(false);
                }
            }

            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
            {
                UpdateDelayRewardedTimer(varNum);
            }).AddTo(_rewardedTimer);
        }

        /// <summary>
        /// Picks the countdown target for rewarded videos. With no views left (CurrentCount below
        /// 1) it counts to ResetTime; otherwise it counts to the end of the delay between views
        /// (DelayStop). Once that moment has passed the span is negative, and callers treat it as
        /// ready through their under-one-second checks.
        /// </summary>
        private TimeSpan GetRewardedVideoSpan()
        {
            TimeSpan span;
            if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount < 1)
            {
                span = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.ResetTime - MyNetworkTime.Instance.GetTimeUTC();
            }else
            {
                span = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.DelayStop - MyNetworkTime.Instance.GetTimeUTC();

            }

            return span;
        }

        /// <summary>
        /// Runs once per second. While time remains, it only rewrites the label. When the span
        /// drops under one second, it clears the ticker and re-runs SetWatchVideoButton with the
        /// current delay state, which subscribes a new ticker. So each later tick repeats this
        /// clear-and-resubscribe and keeps the button state following CheckDelayDuration.
        /// </summary>
        private void UpdateDelayRewardedTimer(int varNum)
        {
            
            // The ticker can still fire after the selection is cleared, so a missing offer ends
            // the tick early.
            if (OfferChecker.Instance.SelectedOffer.Value == null)
            {
                return;
            }
            var spn = GetRewardedVideoSpan();
            if (spn < TimeSpan.FromSeconds(1))
            {
                _rewardedTimer.Clear();
                SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), varNum);
                if (varNum != OFFER_WATCH_ADS)
                {
                    NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                }
                else
                {
                    NewRewardedWatchTimer[varNum].text = string.Empty;
                }
                
                return;
            }

            NewRewardedWatchTimer[varNum].text = TimerFormat(spn);
        }


        /// <summary>
        /// Sets up the buttons for offers priced in an in-game currency. A zero cost (within
        /// float.Epsilon) or a claimable card switches to the Claim button. Otherwise the Buy
        /// button shows the cost together with the currency icon and the old-price block. The watch
        /// button is hidden in both cases.
        /// </summary>
        void InsideCurrencyProcesser(int interVar)
        {
            if (WatchButton[interVar]!=null)
            {
                WatchButton[interVar].gameObject.SetActive(false);
            }
            
            var bstate = OfferChecker.Instance.ClaimButtonStateCheck();
            if (Math.Abs(OfferChecker.Instance.SelectedOffer.Value.Cost) < float.Epsilon || bstate == ClaimButtonState.Claim)
            {
                BuyButtons[interVar].gameObject.SetActive(false);
                ClaimButtons[interVar].gameObject.SetActive(true);
                // Listeners are removed first, because this runs on every refresh. Without it, one
                // click would invoke several stacked handlers.
                ClaimButtons[interVar].onClick.RemoveAllListeners();
                
                // A claimable card routes the click to BtnClaimCard. A free offer routes it to
                // BtnBuy, which takes the same path as a paid in-game purchase.
                if (bstate == ClaimButtonState.Claim)
                {
                    ClaimButtons[interVar].onClick.AddListener(BtnClaimCard);
                }
                else
                {
                    ClaimButtons[interVar].onClick.AddListener(BtnBuy);
                }
                
                
                CurrencyImages[interVar].gameObject.SetActive(false);
                if (OldCostContainers[interVar] != null)
                {
                    OldCostContainers[interVar].SetActive(false);
                }
            }
            else
            {
                BuyButtons[interVar].gameObject.SetActive(true);
                ClaimButtons[interVar].gameObject.SetActive(false);
                // The float cost is printed with its default formatting. For example, 150 shows as
                // "150".
                TextsCost[interVar].text = OfferChecker.Instance.SelectedOffer.Value.Cost.ToString();
                CurrencyImages[interVar].gameObject.SetActive(true);
                if (OldCostContainers[interVar] != null)
                {
                    OldCostContainers[interVar].SetActive(true);
                }
            }
            if (NotRewardedContainer[interVar]!=null)
            {
                NotRewardedContainer[interVar].SetActive(true);
            }
        }
        
        /// <summary>
        /// Chooses the price display by the offer's currency. Any running rewarded countdown is
        /// stopped first. The three in-game currencies each set their icon (index 0 sapphire, 1
        /// gold, 2 ancillary) and then share InsideCurrencyProcesser. Ad-priced offers show the
        /// watch button and hide the not-rewarded container.
        /// </summary>
        private void UpdateCurrency(int interVar)
        {
            _rewardedTimer.Clear();
            var offerName = OfferChecker.Instance.SelectedOffer.Value.Name;
            switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
            {
                case Currency.REAL:
                    if (WatchButton[interVar]!=null)
                    {
                        WatchButton[interVar].gameObject.SetActive(false);
                    }
                    
                    // The offer name doubles as the store product id. When the store returns an
                    // empty price string, the raw name is shown in place of a price.
                    var priceString = MyIAP.instance.GetLocalizedPriceString(offerName);
                    if (priceString == string.Empty)
                    {
                        TextsCost[interVar].text = offerName;
                    }
                    else
                    {
                        TextsCost[interVar].text = priceString;
                    }

                    // A real-money offer can also carry an ad option. The watch countdown is set
                    // up only when AdsProperty is present.
                    if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty!=null)
                    {
                        SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), interVar);
                    }

                    if (CurrencyImages[interVar]!=null)
                    {
                        CurrencyImages[interVar].gameObject.SetActive(false);
                    }
                    
                    if (NotRewardedContainer[interVar]!=null)
                    {
                        NotRewardedContainer[interVar].SetActive(true);
                    }
                    
                    break;
                case Currency.SAPPHIRE:
                    CurrencyImages[interVar].sprite = CurrencySprites[0];
                    InsideCurrencyProcesser(interVar);
                    break;
                case Currency.GOLD:
                    CurrencyImages[interVar].sprite = CurrencySprites[1];
                    InsideCurrencyProcesser(interVar);
                    break;
                case Currency.ANCILLARY:
                    CurrencyImages[interVar].sprite = CurrencySprites[2];
                    InsideCurrencyProcesser(interVar);
                    break;
                case Currency.ADS:
                    SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), interVar);
                    if (NotRewardedContainer[interVar]!=null)
                    {
                        NotRewardedContainer[interVar].SetActive(false);
                    }
                    
                    if (WatchButton[interVar]!=null)
                    {
                        WatchButton[interVar].gameObject.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns a null reward array into an empty one, so that the Union calls in UniteItems can
        /// run on every category.
        /// </summary>
        private T[] FillNull<T>(T[] toFill) where T : ShopTemplateAction
        {
            if (toFill==null)
            {
                toFill=new T[0];
            }

            return toFill;
        }

        /// <summary>
        /// Collects the selected offer's goods into one list. The selected offer itself is changed,
        /// because null reward collections and arrays are replaced with empty ones in place. A card
        /// offer takes the rewards of its current interval from CheckCard; any other offer merges
        /// its valuable and simple rewards per category. The result is ordered as pets, then money,
        /// then items.
        /// </summary>
        private List<ShopTemplateAction> UniteItems()
        {
            Offer offer = OfferChecker.Instance.SelectedOffer.Value;
            if (offer.ValuableRewards == null)
            {
                offer.ValuableRewards=new RewardCollection();
            }

            if (offer.SimpleRewards == null)
            {
                offer.SimpleRewards=new RewardCollection();
            }
            
            offer.ValuableRewards.Pet = FillNull(offer.ValuableRewards.Pet);
            offer.SimpleRewards.Pet = FillNull(offer.SimpleRewards.Pet);
            offer.ValuableRewards.Items = FillNull(offer.ValuableRewards.Items);
            offer.SimpleRewards.Items = FillNull(offer.SimpleRewards.Items);
            offer.ValuableRewards.Money = FillNull(offer.ValuableRewards.Money);
            offer.SimpleRewards.Money = FillNull(offer.SimpleRewards.Money);
            
            
            List<ShopTemplateAction> petActions;
            List<ShopTemplateAction> itemsActions;
            List<ShopTemplateAction> moneyActions;
            if (offer.Card != null)
            {
                // The interval check runs before GetInterval and CheckCard, the same order
                // BtnClaimCard uses.
                OfferChecker.Instance.CheckCardInterval();
                int interval = OfferChecker.Instance.GetInterval();
                ShopTemplateActionsItems[] itemsCards;
                ShopTemplateActionsMoney[] moneysCards;
                ShopTemplateActionsPet[] petsCards;
                OfferChecker.Instance.CheckCard(OfferChecker.Instance.SelectedOffer.Value, interval, out itemsCards,
                    out moneysCards, out petsCards);

                petActions = new List<ShopTemplateAction>(petsCards);
                itemsActions = new List<ShopTemplateAction>(itemsCards);
                moneyActions = new List<ShopTemplateAction>(moneysCards);
                
            }
            else
            {
                // Union drops duplicates by default equality. For example, valuable pets [A] and
                // simple pets [A, B] give [A, B].
                petActions = new List<ShopTemplateAction>(offer.ValuableRewards.Pet.Union(new List<ShopTemplateAction>(offer.SimpleRewards.Pet)).Distinct()
                    .ToList());

                itemsActions = new List<ShopTemplateAction>(offer.ValuableRewards.Items.Union(new List<ShopTemplateAction>(offer.SimpleRewards.Items)).Distinct()
                    .ToList());

                moneyActions = new List<ShopTemplateAction>(offer.ValuableRewards.Money.Union(new List<ShopTemplateAction>(offer.SimpleRewards.Money)).Distinct()
                    .ToList());
            }

            // This order decides box placement: SetItemBox puts entry i into box i, so pets take
            // the first boxes.
            List<ShopTemplateAction> offerGoods =
                new List<ShopTemplateAction>(petActions.Union(moneyActions).Union(itemsActions).ToList());
            
            return offerGoods;
        }

        /// <summary>
        /// Fills the box with entry i when the list is long enough. It returns false once i passes
        /// the end, which tells the caller to stop filling.
        /// </summary>
        private bool SetItemBox(List<ShopTemplateAction> offerGoods, OfferGoodBox offerBox, int i)
        {
            if (i<offerGoods.Count)
            {
                offerBox.SetBox(OfferChecker.Instance.SelectedOffer.Value, offerGoods, i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the highlighted single-reward layout: the rays are turned on, box 0 gets the only
        /// good, and boxes 1 to 5 are hidden. More than one good throws. With no goods, box 0 keeps
        /// whatever it showed before.
        /// </summary>
        private void UpdateSuperValuableItemContainer()
        {
            ItemsRetroRays.SetActive(true);
            
            List<ShopTemplateAction> offerGoods = UniteItems();
            
            if (offerGoods.Count>1)
            {
                throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
            }
            
            SetItemBox(offerGoods, OfferGoodBoxes[0], 0);

            for (int i = 1; i < 6; i++)
            {
                OfferGoodBoxes[i].gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Builds the dinosaur layout. It hides all six reward boxes and fills the portrait and
        /// stats from the NPC template whose name matches the offer's single good. The list must
        /// hold an entry, because offerGoods[0] is read. More than one entry throws.
        /// </summary>
        private void UpdateDinoContainer()
        {
            ItemsRetroRays.SetActive(false);
            
            List<ShopTemplateAction> offerGoods = UniteItems();

            if (offerGoods.Count>1)
            {
                throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
            }

            for (int i = 0; i < 6; i++)
            {
                OfferGoodBoxes[i].gameObject.SetActive(false);
            }
           
            var npcs = new List<NPCTemplate>(ParseObjects.instance.npcs.NPCs);

            // Matches on the good's name. If no template matches, the dinosaur fields keep their
            // previous contents.
            var npc = npcs.Find(x => x.name == offerGoods[0].name);
            
            if (npc==null) return;

            DinoImage.sprite = npc.GetColorSprite(NPCColorEnum.NORMAL);
            DinoNameText.text = npc.name;
            DinoHealthText.text = npc.stats.max_hp.ToString();
            DinoDamageText.text = npc.stats.attack.ToString();
        }
        
        /// <summary>
        /// Builds the default grid of up to six goods. Card offers fill OfferCardBoxes and other
        /// offers fill OfferGoodBoxes, both in list order. For example, four goods fill boxes 0 to
        /// 3 and then hide boxes 4 and 5. More than six goods throws.
        /// </summary>
        private void UpdateNormalItemsContainer()
        {
            ItemsRetroRays.SetActive(false);
            
            List<ShopTemplateAction> offerGoods = UniteItems();
            
            if (offerGoods.Count>6)
            {
                throw new ArgumentOutOfRangeException("Too many goods", new ArgumentOutOfRangeException());
            }
            int count=0;
            if (OfferChecker.Instance.SelectedOffer.Value.Card == null)
            {
                foreach (var offerBox in OfferGoodBoxes)
                {
                    if (!SetItemBox(offerGoods, offerBox, count))
                    {
                        break;
                    }

                    count++;
                }
            }
            else
            {
                foreach (var offerBox in OfferCardBoxes)
                {
                    if (!SetItemBox(offerGoods, offerBox, count))
                    {
                        break;
                    }

                    count++;
                }
            }

            // count continues from where filling stopped, so only the unused tail of the same box
            // array is hidden.
            for (; count < 6; count++)
            {
                (OfferChecker.Instance.SelectedOffer.Value.Card == null ? OfferGoodBoxes : OfferCardBoxes)[count].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the common variants (positions 0, 10 and 12). It activates the variant, fills
        /// the goods layout chosen by AwardsUi, then shows the crossed-out old price. An AwardsUi
        /// value outside the three handled types returns before the old-price step.
        /// </summary>
        private void UpdateCommonOffer(int varNum)
        {
            InterfaceVariants[varNum].SetActive(true);

            if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Default)
            {
                UpdateNormalItemsContainer();
            }
            else if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Retro_Rays)
            {
                UpdateSuperValuableItemContainer();
            }
            else if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Base_Dino)
            {
                UpdateDinoContainer();
            }
            else
            {
                return;
            }

            
            // Real-money offers have no old price, so the old-price block is hidden and the rest
            // is skipped.
            if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.REAL)
            {
                OldCostContainers[varNum].SetActive(false);
                return;
            }

            OldCostTexts[varNum].text = OfferChecker.Instance.SelectedOffer.Value.OldCost.ToString();
            // OldCurrencyImage is a single shared image. It copies whatever sprite this variant's
            // currency icon currently holds.
            OldCurrencyImage.sprite = CurrencyImages[varNum].sprite;

            OldCostTexts[varNum].gameObject.SetActive(true);
            OldCostContainers[varNum].SetActive(true);
        }

        
        /// <summary>
        /// Sets up the variants not handled as common. Each one is activated, but only the ad-watch
        /// (7) and first-purchase (8) variants swap their cinema screen sprite. That sprite comes
        /// from the offer's AwardsUi, and a value missing from _cinemaUiDictionary throws.
        /// </summary>
        private void UpdateSpecOffer(int varNum)
        {
            InterfaceVariants[varNum].SetActive(true);

            if (varNum != OFFER_WATCH_ADS && varNum != OFFER_FIRST)
            {
                return;
            }

            CinemaScreens[varNum].sprite = CinemaSprites[_cinemaUiDictionary[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi]];
        }

        /// <summary>
        /// Runs the interval-based claim logic, which only applies to the dividends (9) and common
        /// card (10) variants. Every other variant just hides its interval text. In the Claim state
        /// an active claim button is shown, in the Buy state the buy button, and in the Locked
        /// state a disabled claim button with its disabled caption. The interval number is visible
        /// in the claim and locked states only.
        /// </summary>
        private void DividendsStateProcess(int varNum)
        {
            if (varNum != OFFER_DIVIDENDS && varNum != OFFER_COMMON_CARD)
            {
                if (IntervalTexts[varNum]!=null)
                {
                    IntervalTexts[varNum].gameObject.SetActive(false);
                }
                
                return;
            }
                
            // The interval is refreshed before CardIntervalNum and ClaimButtonStateCheck are read,
            // so both reflect the current moment.
            OfferChecker.Instance.CheckCardInterval();
                
            IntervalTexts[varNum].text = OfferChecker.Instance.CardIntervalNum.Value.ToString();
            var state = OfferChecker.Instance.ClaimButtonStateCheck();
            switch (state)
            {
                case ClaimButtonState.Claim:
                    BuyButtons[varNum].gameObject.SetActive(false);
                    ClaimButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].interactable = true;
                    ClaimButtonTexts[varNum].gameObject.SetActive(true);
                    ClaimButtonDisabledTexts[varNum].gameObject.SetActive(false);
                    IntervalTexts[varNum].gameObject.SetActive(true);

                    break;
                case ClaimButtonState.Buy:
                    BuyButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].gameObject.SetActive(false);
                    IntervalTexts[varNum].gameObject.SetActive(false);
                    break;
                case ClaimButtonState.Locked:
                    BuyButtons[varNum].gameObject.SetActive(false);
                    ClaimButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].interactable = false;
                    ClaimButtonTexts[varNum].gameObject.SetActive(false);
                    ClaimButtonDisabledTexts[varNum].gameObject.SetActive(true);
                    IntervalTexts[varNum].gameObject.SetActive(true);
                    break;
            }
            
        }

        /// <summary>
        /// Refreshes the whole panel for the selected offer. The order is: variant setup, claim
        /// state, offer text, timer, then price. For in-game currencies UpdateCurrency runs after
        /// DividendsStateProcess, so its buy and claim visibility is the one left in place. The
        /// closing ticker repeats UpdateTimer every second on unscaled main-thread time, so it
        /// keeps running while the game is paused.
        /// </summary>
        public void UpdateSelectOffer()
        {
            if (OfferChecker.Instance.SelectedOffer.Value == null)
            {
                return;
            }

            // The map stays null until Awake runs, so a refresh before then does nothing.
            if (_offerVariantsNameToPos==null)
            {
                return;
            }

            foreach (var variant in InterfaceVariants)
            {
                if (variant!=null)
                {
                    variant.SetActive(false);
                }
            }

            // The variant name must be in the map, and its position must be below
            // InterfaceVariants.Length. Actions exist only for positions inside that array.
            var interVar = _offerVariantsNameToPos[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.InterfaceVariant];

            _offerVariantsDictionary[interVar].Invoke();

            DividendsStateProcess(interVar);

            TextsOffer[interVar].text = Localization.GetText(OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.OfferText);
                
            UpdateTimer(interVar);

                
            UpdateCurrency(interVar);

            
            // The previous timer ticker is cleared first, so only one ticker updates the
            // countdown. The lambda captures interVar, so it keeps updating the variant chosen by
            // this refresh.
            _timerDispose.Clear();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
            {
                UpdateTimer(interVar);
            }).AddTo(_timerDispose);
            
            Resources.UnloadUnusedAssets();
        }

        public void ScrollPrevButtonSwitch(bool sw)
        {
            BtnPrev.interactable = sw;
        }
        
        public void ScrollNextButtonSwitch(bool sw)
        {
            BtnNext.interactable = sw;
        }

        /// <summary>
        /// Flips the previous button between its pressed and highlighted sprites on each call.
        /// Calling it repeatedly makes the button blink.
        /// </summary>
        public void ScrollPrevButtonFlashing()
        {
            if (PrevBtnImage.sprite != BtnPrev.spriteState.pressedSprite)
            {
                PrevBtnImage.sprite = BtnPrev.spriteState.pressedSprite;
            }else
            {                
                PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;

            }
        }

        /// <summary>
        /// Ends the blink by restoring the highlighted sprite, whichever sprite was showing.
        /// </summary>
        public void ScrollPrevButtonStopFlash()
        {
                PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;
        }

        public void ScrollNextButtonStopFlash()
        {
            NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;
        }

        public void ScrollNextButtonFlashing()
        {
            if (NextBtnImage.sprite != BtnNext.spriteState.pressedSprite)
            {
                NextBtnImage.sprite = BtnNext.spriteState.pressedSprite;
            }else
            {
                NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;

            }
        }

        /// <summary>
        /// Rebuilds the scroll strip from PresentedOffers. Each offer becomes a model with its
        /// position, image path, name, a looked flag matched by name and a selected flag when its
        /// position equals OfferIndex. Nothing happens while the scroll is inactive. Otherwise the
        /// full-menu flag is raised, and OnDisable lowers it again.
        /// </summary>
        public void UpdateOfferScroll()
        {
            if (!OffersScroll.isActiveAndEnabled)
            {
                return;
            }
            MApplication.fullMenu = true;
            List<OfferScroll.OfferModel> offerCollectionElements = new List<OfferScroll.OfferModel>();
            var counter = 0;
            foreach (Offer offer in OfferChecker.Instance.PresentedOffers)
            {
                OfferScroll.OfferModel closedOffer = new OfferScroll.OfferModel();
                closedOffer.ImagePath = offer.InterfaceParams.ImagePath;
                closedOffer.Name = offer.Name;
                if (OfferChecker.Instance.LookedOffers.Contains(offer,new OfferChecker.OfferNameComparer()))
                {
                    closedOffer.Looked = true;
                }
                else
                {
                    closedOffer.Looked = false;
                }
                closedOffer.Index = counter;
                if (counter == OfferChecker.Instance.OfferIndex.Value)
                {
                    closedOffer.Selected = true;
                }else
                {
                    closedOffer.Selected = false;
                }
                offerCollectionElements.Add(closedOffer);
                counter++;
            }
            OffersScroll.UpdateOffers(offerCollectionElements);
        }
        
        /// <summary>
        /// Publishes the instance and builds the lookup maps. Every InterfaceVariants position gets
        /// a setup action: positions 0, 10 and 12 use the common setup, and all other positions use
        /// the special one. For example, with 13 variants, positions 1 to 9 and 11 get
        /// UpdateSpecOffer.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            _offerVariantsDictionary = new Dictionary<int, System.Action>();
            int counter = 0;
            _offerVariantsNameToPos = new Dictionary<string, int>
            {
                {"Common", 0},
                {"Ad_Base", OFFER_WATCH_ADS},
                {"Subscription", OFFER_DIVIDENDS},
                {"Common_Div", OFFER_COMMON_CARD},
                {"Art_PigInPoke", OFFER_PIG_IN_POG},
                {"Common_Dino",OFFER_COMMON_DINO}
            };
            foreach (var variant in InterfaceVariants)
            {
                // A fresh local is copied on each pass. The lambdas capture this local, whereas
                // capturing counter would make every action see its final value.
                var variantPos = counter;
                if (variantPos == 0 || variantPos == OFFER_COMMON_CARD || variantPos == OFFER_COMMON_DINO)
                {
                    _offerVariantsDictionary.Add(variantPos, () =>
                    {
                        UpdateCommonOffer(variantPos);
                    });
                }
                else
                {
                    _offerVariantsDictionary.Add(variantPos, () =>
                    {
                        UpdateSpecOffer(variantPos);
                    });
                }

                counter++;
                

            }
            // The values are indices into CinemaSprites, so that array needs at least six entries
            // for these keys.
            _cinemaUiDictionary = new Dictionary<AwardInterfaceType, int>()
            {
                {AwardInterfaceType.ViewAdsBig, 0},
                {AwardInterfaceType.ViewAdsSmall, 1},
                {AwardInterfaceType.NoAds, 2},
                {AwardInterfaceType.FirstPurchase_01, 3},
                {AwardInterfaceType.FirstPurchase_02, 4},
                {AwardInterfaceType.FirstPurchase_03, 5}
            };
        }

        /// <summary>
        /// Unity calls OnEnable before Start on first activation. This second call therefore
        /// repeats the refresh after every object's Awake has run.
        /// </summary>
        private void Start()
        {
            OnEnable();   
        }

        /// <summary>
        /// Refreshes on every activation and starts listening for the end of purchases. OnDisable
        /// removes the listener.
        /// </summary>
        private void OnEnable()
        {
            UpdateSelectOffer();
            Events.instance.AddListener<EventBuyItemEnd>(BuyItemEndListener);
        }

        /// <summary>
        /// Undoes the full-menu flag raised by UpdateOfferScroll and releases unused assets when
        /// the panel closes.
        /// </summary>
        private void OnDisable()
        {
            MApplication.fullMenu = false;
            Resources.UnloadUnusedAssets();
            Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemEndListener);
        }

        /// <summary>
        /// When a purchase ends, offers are re-checked and the selection is reset to the offer at
        /// OfferIndex. That index must still be within PresentedOffers.
        /// </summary>
        void BuyItemEndListener(EventBuyItemEnd arg)
        {
            OfferChecker.Instance.CheckOffers();
            OfferChecker.Instance.SelectedOffer.Value = OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
        }

        /// <summary>
        /// Records the purchase of the offer at OfferIndex, re-checks offers and refreshes. The
        /// same re-check and refresh run once more 0.2 seconds later on the default scheduler, and
        /// that timer is not kept in any disposable.
        /// </summary>
        public void UpdateBuyOffer()
        {
            OfferChecker.Instance.CheckBuyOffer(OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value]);
            OfferChecker.Instance.CheckOffers();
            UpdateSelectOffer();
            Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(x =>
                {
                    
                    OfferChecker.Instance.CheckOffers();
                    UpdateSelectOffer();
                    
                }
            );
        }

        /// <summary>
        /// Only checks the balance and deducts nothing. When gold or sapphires are short, it opens
        /// the shop panel for that currency. When the ancillary currency is short, it opens
        /// AncillaryPanel. Real-money, ad and any other currency values return true.
        /// </summary>
        bool GetMoneys(Currency curr, float cost)
        {
            switch (curr)
            {
                case Currency.GOLD:
                    if (Balance.golds < cost)
                    {
                        GoToPanel.PanelShow(Currency.GOLD);
                            return false;
                    }
                    break;
                case Currency.SAPPHIRE:
                    if (Balance.crystalEgg < cost)
                    {
                        GoToPanel.PanelShow(Currency.SAPPHIRE);
                            return false;
                    }
                    break;
                case Currency.ANCILLARY:
                    if (Balance.ancillary<cost)
                    {
                        AncillaryPanel.SetActive(true);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Claims the current card interval. The interval is refreshed, its rewards are read with
        /// CheckCard and shown in the reward panel, and only then does ClaimCard record the claim.
        /// The panel is refreshed afterwards so the button moves to its next state.
        /// </summary>
        public void BtnClaimCard()
        {
            OfferChecker.Instance.CheckCardInterval();
            int intervalNum = OfferChecker.Instance.CardIntervalNum.Value;

            ShopTemplateActionsItems[] goodsItemsActions;
            ShopTemplateActionsMoney[] goodsMoneyActions;
            ShopTemplateActionsPet[] goodsPetActions;
            
            
            OfferChecker.Instance.CheckCard(OfferChecker.Instance.SelectedOffer.Value, intervalNum,
                out goodsItemsActions, out goodsMoneyActions, out goodsPetActions);

            RewardPanel.Show(goodsItemsActions, goodsMoneyActions, goodsPetActions,
                OfferChecker.Instance.SelectedOffer.Value.Currency,
                new ActionEntityWhereFromOffer()
                {
                    Name = OfferChecker.Instance.SelectedOffer.Value.Name
                });
            OfferChecker.Instance.ClaimCard(OfferChecker.Instance.SelectedOffer.Value, intervalNum);
            UpdateSelectOffer();
        }

        /// <summary>
        /// Handles the buy click by currency. For real money it starts a store purchase for the
        /// offer at OfferIndex and updates the ad delay counters, without using the goods collected
        /// here. For in-game currencies it checks and deducts the balance, shows the rewards and
        /// records the purchase. For ads it starts a rewarded video and reports a failed load.
        /// </summary>
        public void BtnBuy()
        {
            ShopTemplateActionsItems[] goodsItemsActions;
            ShopTemplateActionsMoney[] goodsMoneyActions;
            ShopTemplateActionsPet[] goodsPetActions;
            
            
            OfferChecker.Instance.GetGoodsCollections(OfferChecker.Instance.SelectedOffer.Value,
                out goodsItemsActions, out goodsMoneyActions, out goodsPetActions);
            
            // The purchase sound plays before any balance check, so it also plays when the shop
            // panel opens for insufficient funds.
            PlayerSound.BuyItem();
            
            switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
            {
                case Currency.REAL:
                    MyIAP.instance.Buy(OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value].Name);
                    OfferChecker.Instance.AdsPropertyDelayCountSets(OfferChecker.Instance.SelectedOffer.Value);
                    break;
                case Currency.GOLD:
                case Currency.SAPPHIRE:
                case Currency.ANCILLARY:

                    // Stops before any deduction or reward when the balance is too low.
                    if (!GetMoneys(OfferChecker.Instance.SelectedOffer.Value.Currency, OfferChecker.Instance.SelectedOffer.Value.Cost))
                    {
                           return;
                    }

                    // Exactly one of these three branches matches, so the cost is taken from the
                    // one balance named by the offer's currency.
                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.GOLD)
                    {
                        Balance.golds -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    }

                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.SAPPHIRE)
                    {
                        Balance.crystalEgg -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    }
                    
                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.ANCILLARY)
                    {
                        Balance.ancillary -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    }
                    
                    RewardPanel.Show(goodsItemsActions, goodsMoneyActions, goodsPetActions, OfferChecker.Instance.SelectedOffer.Value.Currency,
                        new ActionEntityWhereFromOffer()
                        {
                            Name = OfferChecker.Instance.SelectedOffer.Value.Name
                        });
                    OfferChecker.Instance.AdsPropertyDelayCountSets(OfferChecker.Instance.SelectedOffer.Value);
                    UpdateBuyOffer();
                    break;
                case Currency.ADS:
                    // The placement name is "Free_" followed by the offer name. A false result
                    // means no video was shown, and the same name is reported.
                    if (!MyAppodeal.showRewardedVideo("Free_" + OfferChecker.Instance.SelectedOffer.Value.Name, "offer"))
                    {
                        WorldEvents.VideoNotLoad("Free_" + OfferChecker.Instance.SelectedOffer.Value.Name);
                        return;       
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the panel only when network time is available, because the countdowns depend on
        /// it. The game is paused, and the panel scales up from a quarter of its size over one
        /// second on unscaled time, so it animates while paused. The offer is selected by name at
        /// two points: after ten frames, when every scroll box is also deselected, and again when
        /// the animation completes. An unknown name selects index 0.
        /// </summary>
        public void Show(string offerName="")
        {
            if (!MyNetworkTime.Instance.isNetworkTime)
            {
                return;
            }
            MApplication.pause = true;
            MenuSound.ShopOpen();
            transform.parent.gameObject.SetActive(true);
            // From() animates from the quarter scale back to the current scale. The completion
            // callback resets localScale to one, so the next Show starts from full size.
            OfferPanel.DOScale(Vector3.one / 4F, 1f).From().SetUpdate(true).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
                OfferChecker.Instance.SelectedOffer.Value =
                    OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
                OfferPanel.localScale = Vector3.one;
                OfferChecker.Instance.CheckOffers();
            });
            // SampleFrame(10).First() emits once, on the tenth frame, so the selection appears
            // well before the one-second animation ends.
            Observable
                .EveryUpdate()
                .SampleFrame(10)
                .First()
                .Subscribe(x =>
                {
                    OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
                    OfferChecker.Instance.SelectedOffer.Value =
                        OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
                    foreach (OfferBox offerBox in OffersScroll.OfferBoxesList)
                    {
                        offerBox.Selected.Value = false;
                    }
                });
        }

        /// <summary>
        /// Shrinks the panel to zero over 0.35 seconds on unscaled time, then unpauses, hides the
        /// parent and resets the scale for the next Show. Finally it switches off the root canvas.
        /// </summary>
        public void Hide()
        {
            MenuSound.BagClose();
            OfferPanel.DOScale(Vector3.zero, 0.35f).SetUpdate(true).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                MApplication.pause = false;
                transform.parent.gameObject.SetActive(false);
                OfferPanel.localScale = Vector3.one;
                CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
            });
        }

        /// <summary>
        /// Moves to the named offer. SelectedOffer still holds the offer being left when it is
        /// added to LookedOffers, so the old offer is the one marked as seen.
        /// </summary>
        public void UpdateSelectedOffer(string offerName)
        {
            OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
            OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
            OfferChecker.Instance.CheckOffers();
        }

        /// <summary>
        /// Steps forward one offer and marks the offer being left as looked before CheckOffers
        /// runs.
        /// </summary>
        public void BtnNextClick()
        {
            OfferChecker.Instance.OfferIndex.Value++;
            OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
            OfferChecker.Instance.CheckOffers();
        }

        /// <summary>
        /// Steps back one offer, marking the offer being left as looked in the same way as
        /// BtnNextClick.
        /// </summary>
        public void BtnPrevClick()
        {
            OfferChecker.Instance.OfferIndex.Value--;
            OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
            OfferChecker.Instance.CheckOffers();
        }

        /// <summary>
        /// Returns the position of the first presented offer with this name. A null list or an
        /// unknown name gives 0. For example, with offers A, B and C, "B" gives 1 and "X" gives 0.
        /// </summary>
        public int GetOfferIndex(string offerName)
        {
            if (OfferChecker.Instance.PresentedOffers==null)
            {
                return 0;
            }
            var offerList = new List<Offer>(OfferChecker.Instance.PresentedOffers);
            var currentOffer = offerList.Find(x => x.Name == offerName);
            return currentOffer == null
                ? 0
                : new List<Offer>(OfferChecker.Instance.PresentedOffers).IndexOf(currentOffer);
        }

        /// <summary>
        /// Returns "RU" when the current language is Russian and "EN" for every other language.
        /// </summary>
        private static string GetLang() {
            return Localization.instance.Lang == Localization.Language.Russian ? "RU" : "EN";
        }

        /// <summary>
        /// Disposes the subscriptions held in _disposables and _timerDispose when the application
        /// quits.
        /// </summary>
        private void OnApplicationQuit()
        {
            _disposables.Clear();
            _timerDispose.Clear();
        }
    }
}
