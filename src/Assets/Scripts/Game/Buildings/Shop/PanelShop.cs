/*
 * The shop window. Showing it or picking a tab fills the page scroller with the ShopTemplates of
 * that type and resets it to the first page. A free item paid for with an ad is ready under
 * IsFreeReady, which uses PurchasesSave and the network time; readiness lights the tab indicators
 * and CheckShopIndicator. After a video, OnAdsShow grants SelectedShopTemplate through
 * RewardPanel. A special offer comes from a template's first active special entry that parses as a
 * SpectialOfferType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using UnityEngine;

namespace Survival.Interface.Game.Shop
{
    // Магазин: вкладки по виду товара (золото, сапфиры, особые, предметы), страницы товаров и бесплатные товары за рекламу
    public class PanelShop : MonoBehaviour
    {
        public PanelShopGold shopGold;
        public SalesPanelAddon SalesAddon;

        // значок "есть бесплатный товар" на вкладке, по номеру ShopItemType
        public GameObject[] TypeIndicators;

        public ShopItemType selectType = ShopItemType.GOLD;

        [HideInInspector] public List<PetUIModel> NpcPrefabs = new List<PetUIModel>();

        // для аналитики рекламы: откуда смотрели видео
        [HideInInspector] public string AdsCategory = string.Empty;
        [HideInInspector] public string ShopCategory = string.Empty;

        [HideInInspector] public ShopTemplate SelectedShopTemplate;

        private void OnEnable()
        {
            // Each time the panel is shown it rebuilds from the remembered tab, so items and
            // indicators reflect the current time and purchases.
            SetSelectType(selectType);
        }

        public void SetSelectType(ShopItemType type)
        {
            selectType = type;
            // распродажа могла начаться или кончиться: проверяем при каждом показе
            if (SalesChecker.Instance != null && SalesChecker.Instance.HasSales != null)
            {
                SalesAddon.UpdateCurrentSale();
                SalesChecker.Instance.CheckSales();
            }
            shopGold.PageScroller.SetItems(ParseObjects.instance.shop.GetTemplatesType(type), type);
            // Any tab switch opens page 0.
            shopGold.PageScroller.ShowPage(0);
            UpdateIndicators();
        }

        // открыть магазин на вкладке и странице товара этого особого предложения
        public void OpenSpecialOffer(SpectialOfferType type)
        {
            // When no template carries the offer, offerTemplate is null and the SPECIAL tab opens;
            // IndexOf(null) then gives -1.
            ShopTemplate offerTemplate = ParseObjects.instance.shop.Templates.FirstOrDefault(x => GetSpecialOfferType(x) == type);
            ShopItemType pageType = offerTemplate != null ? offerTemplate.type : ShopItemType.SPECIAL;
            SetSelectType(pageType);
            // The index is counted among templates passing CanAddInOfferList. For example, index 7
            // with ItemsToPage 3 opens page 2; an index of 0 or -1 leaves the page 0 that
            // SetSelectType already showed.
            int index = ParseObjects.instance.shop.GetTemplatesType(pageType).FindAll(x => x.CanAddInOfferList()).IndexOf(offerTemplate);
            if (index > 0)
            {
                shopGold.PageScroller.ShowPage(index / shopGold.PageScroller.ItemsToPage);
            }
        }

        // какое особое предложение показать на главном экране: первый доступный и ещё не купленный товар с add_special
        public SpectialOfferType CheckSpecialOffer()
        {
            foreach (ShopTemplate template in ParseObjects.instance.shop.Templates)
            {
                SpectialOfferType type = GetSpecialOfferType(template);
                // Templates are checked in order and the first match wins; debug builds also
                // consider items marked isIgnore.
                if (type != SpectialOfferType.None && (!template.isIgnore || BuildSettings.isDebug) && template.CanAddInOfferList() && !template.IsSpeсialActive())
                {
                    return type;
                }
            }
            return SpectialOfferType.None;
        }

        public bool CheckShopIndicator()
        {
            return ParseObjects.instance.shop.Templates.Any(IsFreeReady);
        }

        public void UpdateIndicators()
        {
            if (TypeIndicators == null)
            {
                return;
            }
            List<ShopTemplate> ready = ParseObjects.instance.shop.Templates.Where(IsFreeReady).ToList();
            for (int i = 0; i < TypeIndicators.Length; i++)
            {
                if (TypeIndicators[i] != null)
                {
                    // Indicator i is lit when a ready template's type, cast to int, equals i, so
                    // the array follows the ShopItemType values in order.
                    TypeIndicators[i].SetActive(ready.Any(x => (int)x.type == i));
                }
            }
        }

        // видео за бесплатный товар досмотрено (MyAppodeal, место "shop")
        public void OnAdsShow()
        {
            ShopTemplate template = SelectedShopTemplate;
            if (template == null)
            {
                return;
            }
            // CheckForBonus returns the template whose items, money and pet are granted, possibly
            // with an essence bonus; Currency.ADS is passed as the price.
            ShopTemplate bonusTemplate = EssencesBonusManager.Instance.CheckForBonus(template);
            RewardPanel.Instance.Show(bonusTemplate.items, bonusTemplate.money, bonusTemplate.pet, Currency.ADS, new ActionEntityWhereFromShop());
            MyAnalytics.ViewShowAds(AdsCategory, ShopCategory + template.name);
            // Slots and indicators are refreshed after the grant.
            shopGold.PageScroller.UpdateShopSlotTemplate();
            UpdateIndicators();
        }

        private static SpectialOfferType GetSpecialOfferType(ShopTemplate template)
        {
            SpectialOfferType type;
            if (template.special == null)
            {
                return SpectialOfferType.None;
            }
            foreach (ShopTemplateActionsSpecial special in template.special)
            {
                // The first active entry whose text parses as a SpectialOfferType wins.
                // Enum.TryParse here is case-sensitive and also accepts numeric strings.
                if (special.is_active && Enum.TryParse(special.special, out type))
                {
                    return type;
                }
            }
            return SpectialOfferType.None;
        }

        // бесплатный товар за рекламу, таймер которого прошёл
        private static bool IsFreeReady(ShopTemplate template)
        {
            if (template.currency != Currency.ADS || (template.isIgnore && !BuildSettings.isDebug) || !template.CanAddInOfferList())
            {
                return false;
            }
            Survival.Save.PurchaseTemplate purchase = ParseObjects.instance.PurchasesSave.Items.Find(x => x.name == template.name);
            // Ready when the item was never bought, does not run on TIMER, or when its purchase
            // time plus time minutes has passed in UTC; for example, an item bought at 12:00 with
            // time 30 is ready from 12:30.
            return purchase == null || template.conduct != Conduct.TIMER
                || purchase.dateTime.AddMinutes(template.time) <= MyNetworkTime.Instance.GetTimeUTC();
        }
    }
}
