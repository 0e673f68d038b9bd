/*
 * Drives one reusable shop slot. SetTemplate fills the slot from a ShopTemplate: the icon or 3D
 * model, the reward label, the bonus ribbon, the price and the description. It then calls
 * CheckActive, which applies the template's purchase rule: a cooldown timer, an owned item or pet,
 * or an item already bought. ClickItem spends gold or sapphires, hands real-money items to the
 * owning panel, or plays a rewarded video and records the purchase. SetBtn keeps the interactable
 * state in _isActive and fades the slot, while SwitchWithAnimation and HideAnimation slide and
 * fade it from the rest position that StartPosition captures once.
 */
using System;
using System.Linq;
using System.Text;
using DG.Tweening;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Save;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopSlotTemplate : MonoBehaviour
    {
        public PanelShopGold panelShop;

        public Button itemIconTemplateButton;
        public Text textCurrencyAdd;
        public Text textCost;

        public Image imgCost;
        public Image imgItem;
        public Image imgCurrency;

        public RawImage RawImageItem;
        public GameObject BonusRibbon;

        public Text BonusText;

        public Text TimerText;
        public Text FreeText;

        public Text DescriptionText;

        ShopTemplate template;
        private bool _isActive = true;
        private Button thisBtn;
        public GameObject[] bestPurchase;
        private Vector3 _position = Vector3.zero;

        public Sprite GroundBack;
        public Sprite CloudsBack;

        CompositeDisposable _timerDispose = new CompositeDisposable();
        LayoutElement _layoutElement;

        PetUIModel _animalModel;
        bool _isInit;

        CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Returns true with the first matching entry only when the active sale casts to
        /// CategoryBonusSale and one of its entries targets cat. In every other case pars is null
        /// and the result is false.
        /// </summary>
        bool CheckBonus(ShopCategory cat, out CategoryBonusSaleParams pars)
        {
            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryBonusSale sale))
            {
                var variants = sale.CategoriesSale.AsEnumerable().Where(q => q.SaleCategory == cat);
                if (variants.Any())
                {
                    pars = variants.ToList()[0];
                    return true;
                }
            }

            pars = null;
            return false;
        }

        /// <summary>
        /// Order matters. The view, ribbons, label and price are set first, and CheckActive runs
        /// last so its purchase rules can override the button state the currency branch set. For
        /// example, a TIMER item on cooldown ends up disabled even though the GOLD branch called
        /// SetBtn(true).
        /// </summary>
        public void SetTemplate(ShopTemplate newTemplate)
        {
            template = newTemplate;
            gameObject.SetActive(true);

            // Slots are reused across templates, so the bonus ribbon starts hidden. Only the GOLD
            // and SAPPHIRE branches can turn it back on.
            BonusRibbon.SetActive(false);

            SetView(newTemplate);


            // The raw name is the default label; the SPECIAL branch replaces it with localized
            // text.
            textCurrencyAdd.text = template.properties.name;
            imgCurrency.gameObject.SetActive(true);

            // Clears every ribbon left from the previous template before enabling this template's
            // ribbon.
            Array.ForEach(bestPurchase, (r) => { r.SetActive(false); });
            

            if (newTemplate.ribbon != ShopRibbon.None)
            {
                // A ribbon whose numeric value is n lights bestPurchase[n - 1], so the array needs
                // an entry for every ribbon value other than None.
                bestPurchase[(int)(newTemplate.ribbon) - 1].SetActive(true);
            }
            
            switch (newTemplate.type)
            {
                case ShopItemType.GOLD:
                {
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.GOLD);
                    SetTimerActive(false);
                    if (CheckBonus(ShopCategory.GOLD, out CategoryBonusSaleParams pars))
                    {
                        BonusRibbon.SetActive(true);
                        // The ribbon shows only the extra amount. With SaleQuantityCoef 1.5 and a
                        // first money amount of 1000, (1.5 - 1) * 1000 = 500 and the ribbon reads
                        // "+500"; fractions are floored.
                        BonusText.text = "+" + Mathf.FloorToInt((pars.SaleQuantityCoef - 1) * newTemplate.money[0].amount);
                    }
                    break;
                }
                case ShopItemType.SAPPHIRE:
                {
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.SAPPHIRE);
                    SetTimerActive(false);
                    if (CheckBonus(ShopCategory.SAPPHIRE, out CategoryBonusSaleParams pars))
                    {
                        BonusRibbon.SetActive(true);
                        BonusText.text = "+" + Mathf.FloorToInt((pars.SaleQuantityCoef - 1) * newTemplate.money[0].amount);
                    }
                    break;
                }
                case ShopItemType.SPECIAL:
                    textCurrencyAdd.text = Localization.GetText(template.properties.name);
                    imgCurrency.gameObject.SetActive(false);
                    SetTimerActive(false);
                    break;
            }

            // The cost comes from the sale checker, as it does in ClickItem, so the price shown is
            // the price charged. The second out value is discarded.
            SalesChecker.Instance.GetCurrentCostAmount(template, out int cost, out _);
            switch (template.currency)
            {
                case Currency.GOLD:
                    SetBtn(true);
                    imgCost.gameObject.SetActive(true);
                    textCost.text = cost.ToString();
                    imgCost.sprite = MyLoad.GetIcon(Currency.GOLD);
                    break;
                case Currency.SAPPHIRE:
                    SetBtn(true);
                    imgCost.gameObject.SetActive(true);
                    textCost.text = cost.ToString();
                    imgCost.sprite = MyLoad.GetIcon(Currency.SAPPHIRE);
                    break;
                // The real-money price is the store's localized string. Until the product is
                // initialized, the slot shows a not-working message and stays disabled.
                case Currency.REAL:
                    imgCost.gameObject.SetActive(false);
                    if (MyIAP.instance.GetProductIsInit(template.name))
                    {
                        textCost.text = MyIAP.instance.GetLocalizedPriceString(template.name);
                        SetBtn(true);
                    }
                    else
                    {
                        textCost.text = Localization.GetText("#ShopNotWork");
                        SetBtn(false);
                    }
                    break;
                case Currency.ADS:
                    imgCost.gameObject.SetActive(true);
                    imgCost.sprite = MyLoad.GetIcon(Currency.ADS);
                    if (template.currency == Currency.ADS)
                    {
                        textCost.text = Localization.GetText("#Free");
                        SetBtn(true);
                    }
                    break;
                // ANCILLARY leaves the price fields and the button as the previous template set
                // them.
                case Currency.ANCILLARY:
                    break;
                // Any other currency throws, so a new Currency member needs its own case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // An empty description hides the whole description container, not just the text.
            if (template.properties.text != String.Empty)
            {
                DescriptionText.text = Localization.GetText(template.properties.text);
                DescriptionText.transform.parent.gameObject.SetActive(true);
            }
            else
            {

                DescriptionText.transform.parent.gameObject.SetActive(false);
            }
            
            CheckActive();
        }

        /// <summary>
        /// Adds a LayoutElement if none exists yet. StartPosition does the same, because it can run
        /// before Start.
        /// </summary>
        private void Start()
        {
            if (_layoutElement == null) _layoutElement = gameObject.AddComponent<LayoutElement>();
        }

        /// <summary>
        /// Records the slot's laid-out world position as its rest point, then sets ignoreLayout so
        /// the layout group stops moving the slot. The position is written back after the flag is
        /// set so the slot stays where the layout put it. Every later animation returns to
        /// _position.
        /// </summary>
        public void StartPosition()
        {
            if (_layoutElement == null) _layoutElement = gameObject.AddComponent<LayoutElement>();
            _layoutElement.CalculateLayoutInputHorizontal();
            _position = transform.position;
            _layoutElement.ignoreLayout = true;
            transform.position = _position;
        }

        /// <summary>
        /// ART shows the template's sprite and hides the model view. MODEL shows the RawImage with
        /// a backdrop and builds or reuses the model. Any other view value changes nothing.
        /// </summary>
        void SetView(ShopTemplate newTemplate)
        {
            switch (newTemplate.properties.view)
            {
                case TypeView.ART:
                    imgItem.gameObject.SetActive(true);
                    RawImageItem.transform.parent.gameObject.SetActive(false);
                    RawImageItem.gameObject.SetActive(false);
                    imgItem.sprite = template.GetShopIcon();

                    break;
                case TypeView.MODEL:
                    imgItem.gameObject.SetActive(false);
                    RawImageItem.transform.parent.gameObject.SetActive(true);
                    var back = RawImageItem.transform.parent.GetComponent<Image>();
                    // The template named dino_pteranodon gets the clouds backdrop; every other
                    // model gets the ground backdrop.
                    if (newTemplate.name == "dino_pteranodon")
                    {
                        back.sprite = CloudsBack;
                    }
                    else
                    {
                        back.sprite = GroundBack;
                    }
                    RawImageItem.gameObject.SetActive(true);
                    CreateModel(newTemplate);
                    break;
            }

        }

        /// <summary>
        /// Models are cached by template name in the shop panel's NpcPrefabs list, so showing the
        /// same template again reuses its instance. On a miss, it loads a prefab from Resources
        /// using "prefab/NPC_UI/", then the icon name, then "Shop". It creates the model with the
        /// current list count as its index and adds it to the cache. If the prefab is missing,
        /// nothing is shown and _animalModel keeps its previous value.
        /// </summary>
        void CreateModel(ShopTemplate newTemplate)
        {
            var anims = SceneOption.instance.panelShop.NpcPrefabs;
            PetUIModel anim = anims.Find(x => x.Template.name == newTemplate.name);
            if (anim != null)
            {
                _animalModel = anim;
                anim.Show(RawImageItem);
            }
            else
            {
                GameObject animObject = Resources.Load("prefab/NPC_UI/" + newTemplate.properties.icon + "Shop") as GameObject;
                if (animObject != null)
                {
                    anim = new PetUIModel();
                    anim.Create(newTemplate, animObject, SceneOption.instance.panelShop.NpcPrefabs.Count);
                    anim.Show(RawImageItem);
                    _animalModel = anim;
                    SceneOption.instance.panelShop.NpcPrefabs.Add(anim);
                }
            }
        }

        /// <summary>
        /// Applies the template's conduct rule against saved purchases and player state, and does
        /// nothing before a template is set. It is called again by the page scroller, by the
        /// countdown when a cooldown ends, and after an ad reward.
        /// </summary>
        public void CheckActive()
        {
            if (template == null)
            {
                return;
            }
            // The save entry with the template's name drives the TIMER rule; null means the item
            // was never bought.
            PurchaseTemplate purchase = ParseObjects.instance.PurchasesSave.Items.FirstOrDefault(itm => itm.name == template.name);
            switch (template.conduct)
            {
                case Conduct.STATIC:
                    break;
                case Conduct.TIMER:
                    if (purchase == null)
                    {
                        SetBtn(true);

                        SetTimerActive(false);
                    }
                    else
                    {
                        DateTime currTime = MyNetworkTime.Instance.GetTimeUTC();

                        // Cooldown example: a purchase at 12:00 with time 90 stays locked until
                        // 13:30 network UTC. During that window the button is disabled and a
                        // ticker updates the countdown once per second on unscaled time.
                        if (purchase.dateTime.AddMinutes(template.time) > currTime)
                        {
                            SetBtn(false);

                            SetTimerActive(true);

                            // Clears first so that a ticker left from an earlier call stops and
                            // only one ticker writes the text.
                            _timerDispose.Clear();
                            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                                .Subscribe((x) =>
                                {
                                    UpdateTimer(purchase);
                                })
                                .AddTo(_timerDispose);
                        }
                        else
                        {
                            SetBtn(true);
                            SetTimerActive(false);
                        }
                    }
                    break;
                // Hides the whole slot as soon as the player owns any of the listed items.
                case Conduct.INVENTORY:
                    if (HasItem())
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                    SetTimerActive(false);
                    break;
                // Owning any listed pet keeps the slot visible, but labels it purchased and
                // disables the icon button.
                case Conduct.DINO:
                    if (HasDino())
                    {
                        textCost.text = Localization.instance.getTextByKey("#Purchased");
                        itemIconTemplateButton.interactable = false;
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                    SetTimerActive(false);
                    break;
                case Conduct.PURCHASED:
                    if (template.IsSpeсialActive())
                    {
                        textCost.text = Localization.instance.getTextByKey("#Purchased");
                        itemIconTemplateButton.interactable = false;
                    }
                    break;
                default:
                    SetTimerActive(false);
                    break;
            }
        }

        /// <summary>
        /// The timer text itself is always enabled; its parent container controls visibility. The
        /// free label is localized from "#Free" followed by the item type's enum name.
        /// </summary>
        void SetTimerActive(bool active)
        {
            TimerText.gameObject.SetActive(true);
            TimerText.transform.parent.gameObject.SetActive(active);
            FreeText.text = Localization.GetText("#Free" + template.type);
        }

        /// <summary>
        /// Returns true as soon as any listed pet is tamed; an empty pet list gives false.
        /// </summary>
        bool HasDino()
        {
            foreach (ShopTemplateActionsPet actionsPet in template.pet)
            {
                if (MyPlayer.instance.petCollection.isTame(actionsPet.name)) return true;
            }
            return false;
        }

        bool HasItem()
        {
            foreach (ShopTemplateActionsItems t in template.items)
            {
                if (MyPlayer.instance.items.GetItemWithName(t.name) != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Remaining time is the purchase time plus template.time minutes, minus network UTC now.
        /// Below one second, the ticker is cleared and CheckActive re-evaluates the slot.
        /// </summary>
        void UpdateTimer(PurchaseTemplate purchaseTemplate)
        {
            DateTime expirienceTime = purchaseTemplate.dateTime.AddMinutes(template.time);
            DateTime currTime = MyNetworkTime.Instance.GetTimeUTC();
            TimeSpan ts = expirienceTime - currTime;

            if (ts.TotalSeconds < 1)
            {
                _timerDispose.Clear();
                CheckActive();
            }
            else
            {
                TimerText.text = TimerFormat(ts);
            }
        }

        /// <summary>
        /// Fields are not zero-padded. 1 day 2 h 5 min 7 s gives "26:5:7", 1 h 0 min 3 s gives
        /// "1:0:3", and 7 s gives "7".
        /// </summary>
        string TimerFormat(TimeSpan span)
        {
            StringBuilder ret = new StringBuilder();
            int hours = span.Days * 24 + span.Hours;
            if (hours > 0)
            {
                ret.Append(hours);
                ret.Append(':');
            }
            if (span.Minutes > 0 || hours > 0)
            {
                ret.Append(span.Minutes);
                ret.Append(':');
            }
            ret.Append(span.Seconds);
            return ret.ToString();
        }

        public void Hide()
        {
            imgItem.sprite = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores this template as the panel's selection before branching, so panel code reached
        /// from here sees it.
        /// </summary>
        public void ClickItem()
        {
            SceneOption.instance.panelShop.SelectedShopTemplate = template;
            SalesChecker.Instance.GetCurrentCostAmount(template, out int cost, out _);

            switch (template.currency)
            {

                case Currency.GOLD:
                    // Without enough gold, this switches the shop to the gold tab instead of
                    // buying and returns before the select analytics.
                    if (Balance.golds < cost)
                    {
                        SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                        return;
                    }
                    else
                    {
                        // The bonus manager returns the template whose items, money and pets are
                        // granted. The amount charged is still the clicked template's cost.
                        ShopTemplate findBonusTemplate = EssencesBonusManager.Instance.CheckForBonus(template);
                        Balance.golds -= cost;
                        RewardPanel.Instance.Show(findBonusTemplate.items, findBonusTemplate.money, findBonusTemplate.pet, Currency.GOLD, new ActionEntityWhereFromShop());
                        MyAnalytics.BuyInapp(template.name);
                    }
                    break;
                case Currency.SAPPHIRE:
                    if (Balance.crystalEgg < cost)
                    {
                        SceneOption.instance.panelShop.SetSelectType(ShopItemType.SAPPHIRE);
                        return;
                    }
                    else
                    {
                        ShopTemplate findBonusTemplate = EssencesBonusManager.Instance.CheckForBonus(template);
                        Balance.crystalEgg -= cost;
                        MyAnalytics.BuyInapp(template.name);
                        RewardPanel.Instance.Show(findBonusTemplate.items, findBonusTemplate.money, findBonusTemplate.pet, Currency.SAPPHIRE, new ActionEntityWhereFromShop());
                    }
                    break;
                // Real-money purchases go to the owning panel; nothing is charged here.
                case Currency.REAL:
                    if (panelShop != null && template != null)
                    {
                        panelShop.BuyItem(template);
                    }
                    break;
                case Currency.ADS:
                    // If the video call returns true, the purchase is recorded at once, which
                    // starts the cooldown for TIMER items. Otherwise a not-loaded event is raised.
                    // In both cases CheckActive refreshes the slot and the method returns without
                    // select analytics.
                    if (MyAppodeal.showRewardedVideo("Free_" + template.name, "shop"))
                    {
                        SceneOption.instance.panelShop.AdsCategory = "Bank";
                        SceneOption.instance.panelShop.ShopCategory = String.Empty;
                        SceneController.instance.panelInteraction.UpdateIndicator();
                        SavePurchases.AddPurchase(template);
                    }
                    else
                    {
                        WorldEvents.VideoNotLoad("Free_" + template.name);
                    }
                    
                    CheckActive();
                    return;
                case Currency.ANCILLARY:
                    break;
            }
            // Reached after gold, sapphire, real-money and ancillary clicks that did not return
            // early.
            if (template.type == ShopItemType.SPECIAL)
                MyAnalytics.SelectOffer(template.name);
            else
                MyAnalytics.SelectInapp(template.name);
        }

        /// <summary>
        /// Looks up the Button on this object lazily. For TIMER templates, the timer container is
        /// shown when value is true and hidden when it is false. _isActive keeps value so
        /// SwitchWithAnimation can decide whether to fade back in. With animation, the slot fades
        /// to full alpha when enabled or half alpha when disabled, over 0.3 s.
        /// </summary>
        public void SetBtn(bool value, bool animation = true)
        {
            if (thisBtn == null)
            {
                thisBtn = GetComponent<Button>();
            }

            if (thisBtn != null)
            {
                thisBtn.interactable = value;
            }

            if (template != null && template.conduct == Conduct.TIMER)
            {
                TimerText.transform.parent.gameObject.SetActive(value);
            }

            _isActive = value;
            if (animation)
            {
                if (value)
                {
                    FadeSlot(1f, 0.3f, Ease.Linear);
                }
                else
                {
                    FadeSlot(0.5f, 0.3f, Ease.Linear);
                }
            }
        }

        /// <summary>
        /// DOKill stops earlier tweens on each graphic so two fades do not fight. SetUpdate(true)
        /// runs the tween on unscaled time, so it also plays while the game is paused.
        /// </summary>
        public void FadeSlot(float alpha, float time, Ease ease)
        {
            foreach (var c in transform.GetComponentsInChildren<Image>())
            {
                c.DOKill();
                c.DOFade(alpha, time).SetEase(ease).SetUpdate(true) ;
            }
            foreach (var c in transform.GetComponentsInChildren<Text>())
            {
                c.DOKill();
                c.DOFade(alpha, time).SetEase(ease).SetUpdate(true);
            }
        }

        /// <summary>
        /// Fades to zero while moving 80 units left for Left or right otherwise, over 0.15 s. On
        /// completion the slot snaps back to rest and takes the new template. An elastic From()
        /// tween then starts it at rest minus the offset, on the opposite side, and settles it at
        /// rest. It fades back in only if the new template left the slot active.
        /// </summary>
        public void SwitchWithAnimation(ShopTemplate newTemplate, RectTransform parentTransform, ScrollDirection direction)
        {
            if (!_isInit)
            {
                StartPosition();
                _isInit = true;
            }

            // Cancels a pending position reset from HideAnimation so it cannot snap the slot
            // mid-animation.
            _disposable.Clear();

            FadeSlot(0, 0.15f, Ease.Linear);
            float offset = direction == ScrollDirection.Left ? -80f : 80f;
            transform.DOMoveX(transform.position.x + offset, 0.15f).SetEase(Ease.InSine).SetUpdate(true).OnComplete(() =>
            {
                transform.position = _position;
                transform.DOMoveX(transform.position.x - offset, 0.3f).SetEase(Ease.OutElastic, 4f, 1f).From().SetUpdate(true);

                SetTemplate(newTemplate);
                if (_isActive)
                {
                    FadeSlot(1, 0.3f, Ease.Linear);
                }
            });
        }

        /// <summary>
        /// Fades out in 0.1 s and disables the slot without the half-alpha fade. The model view is
        /// hidden at once, and the slot returns to its rest position after 0.5 s of unscaled time.
        /// </summary>
        public void HideAnimation(ScrollDirection direction)
        {
            if (!_isInit)
            {
                StartPosition();
                _isInit = true;
            }
            FadeSlot(0, 0.1f, Ease.Linear);

            SetBtn(false, false);
            _disposable.Clear();
            Observable.Timer(TimeSpan.FromSeconds(0.5), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe((x) =>
                {
                    transform.position = _position;
                })
                .AddTo(_disposable);

            RawImageItem.gameObject.SetActive(false);
        }
    }
}
