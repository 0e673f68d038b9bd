/*
 * Runs a repeating cycle of timed automatic shop sales and exposes the current one to the UI.
 * CheckSales needs network time, and it advances the state kept in CurrentSale: an active sale
 * runs until its duration ends, then a random downtime follows, then a new sale is drawn by weight
 * from ParseObjects.instance.Sales.AutoSales. The outcome sets HasSales and a sale type, which
 * later picks the shop page and button sprite, and SalesPanelAddon redraws its markers.
 * GetCurrentCostAmount gives one item's sale-adjusted cost or bonus, and SaveAllSales copies the
 * state back to ParseObjects.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Sales
{
    public class SalesChecker : MonoBehaviour
    {
        /// <summary>
        /// True while a sale is active; updated on each CheckSales call that runs with network
        /// time.
        /// </summary>
        public BoolReactiveProperty HasSales;
        private CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Item, Egg or Gold, taken in SaleCatChoose from the active sale; left as it was while no
        /// sale is active.
        /// </summary>
        private SaleType _saleType;

        public Button SalesButton;
        public Image SalesButtonImage;
        
        public Sprite ItemSale;
        public Sprite GoldSale;
        public Sprite EggSale;

        public SalesPanelAddon SalesAddon;

        /// <summary>
        /// Shared sale state, holding the active sale and the downtime window. When null,
        /// SalesPanelAddon.UpdateCurrentSale fills it from ParseObjects.instance.CurrentUserSale,
        /// and it must be set before CheckSales dereferences it.
        /// </summary>
        [HideInInspector] public CurrentUserSale CurrentSale;

        /// <summary>
        /// Both bounds are exclusive: with a start of 12:00:00 and Duration 3600, the sale counts
        /// as running only strictly between 12:00:00 and 13:00:00 network UTC.
        /// </summary>
        private bool CheckTime(Sale sale)
        {
            DateTime currentTimeNow = MyNetworkTime.Instance.GetTimeUTC();
            return (currentTimeNow > sale.StartTime) && (currentTimeNow < sale.StartTime.AddSeconds(sale.Duration));
        }

        /// <summary>
        /// Opens the shop tab and selects the page for _saleType, so the last sale checked decides
        /// the page; Egg maps to the sapphire page. The analytics call reads selectType after it is
        /// updated.
        /// </summary>
        public void SalesGroopChoose()
        {
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            switch (_saleType)
            {
                case SaleType.Egg:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.SAPPHIRE);
                    break;
                case SaleType.Item:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.ITEM);
                    break;
                case SaleType.Gold:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                    break;
            }

            MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "OTHER_TAB",
                SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        }

        /// <summary>
        /// Weighted pick: each sale's limit is the running sum of weights, so weights 2, 3, 5 give
        /// limits 2, 5, 10. A draw of 4.2 passes 2 but not 5 and picks index 1; a draw of exactly 2
        /// stays at index 0 because the test is strictly greater. A draw equal to the total stops
        /// at the last limit, and the array needs at least one sale because saleLimits[0] is read.
        /// </summary>
        private void ChooseNewSale(Sale[] sales)
        {
            float weightSum = 0f;

            System.Collections.Generic.List<float> saleLimits = new System.Collections.Generic.List<float>();
            for (int i = 0; i < sales.Length; i++)
            {
                float saleLimit = weightSum + sales[i].Weight;
                saleLimits.Add(saleLimit);
                weightSum = saleLimit;
            }

            float random = UnityEngine.Random.Range(0, weightSum);
            int splitIdx = 0;
            while (random > saleLimits[splitIdx])
            {
                splitIdx++;
            }

            CurrentSale.ActiveSale = sales.ToList()[splitIdx];
            // The start time is stamped on the chosen sale object, which CheckTime compares
            // against later.
            CurrentSale.ActiveSale.StartTime = MyNetworkTime.Instance.GetTimeUTC();

            if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupDiscountGoodSale discountGroup))
                CurrentSale.ActiveSale = discountGroup;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupBonusGoodSale bonusGroup))
                CurrentSale.ActiveSale = bonusGroup;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryBonusSale bonusCategory))
                CurrentSale.ActiveSale = bonusCategory;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryDiscountSale discountCategory))
                CurrentSale.ActiveSale = discountCategory;
        }

        /// <summary>
        /// Returns true only when the active sale covers this item: group sales match goods by shop
        /// name, and category sales match by category. A category bonus adds floor(first amount ×
        /// (coef − 1)), so amount 10 with coef 1.5 gives 5. A category discount gives floor(cost ×
        /// coef), so 100 × 0.8 gives 80. Otherwise newCost stays the base cost and addAmount stays
        /// 0.
        /// </summary>
        public bool GetCurrentCostAmount(ShopTemplate shopItem, out int newCost, out int addAmount)
        {
            newCost = (int) shopItem.cost;
            addAmount = 0;
            bool changedValue = false;
            
            if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupDiscountGoodSale _discountGroup))
            {
                var discountSale = _discountGroup.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
                if (discountSale != null)
                {
                    newCost = (int)discountSale.ShopNewCost;
                    changedValue = true;
                }
            }
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupBonusGoodSale _bonusGroup))
            {
                var bonusSale = _bonusGroup.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
                if (bonusSale != null)
                {
                    addAmount = bonusSale.AddItemsAmount;
                    changedValue = true;
                }
            }
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryBonusSale _bonusCategory))
            {
                var bonusSale = _bonusCategory.CategoriesSale.ToList().Find(x => x.SaleCategory == shopItem.Category);
                if (bonusSale != null)
                {
                    // Item amounts come first and then money amounts, and only the first value is
                    // used; with neither array, the default 0 makes the bonus 0.
                    var amounts = (shopItem.items ?? new ShopTemplateActionsItems[0]).Select(x => x.amount)
                        .Concat((shopItem.money ?? new ShopTemplateActionsMoney[0]).Select(x => x.amount));
                    addAmount = Mathf.FloorToInt(amounts.FirstOrDefault() * (bonusSale.SaleQuantityCoef - 1));
                    changedValue = true;
                }
            }
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryDiscountSale _discountCategory))
            {
                var discountSale = _discountCategory.CategoriesSale.ToList().Find(x => x.SaleCategory == shopItem.Category);
                if (discountSale != null)
                {
                    newCost = Mathf.FloorToInt(shopItem.cost * discountSale.SaleCostCoef);
                    changedValue = true;
                }
            }

            return changedValue;
        }

        private void ChooseNewDownTime()
        {
            // Downtime length in seconds, because SaleCheck adds it with AddSeconds; it is drawn
            // uniformly between the configured minimum and maximum.
            float downTimeDur = UnityEngine.Random.Range(ParseObjects.instance.Sales.DownTimeMin,
                ParseObjects.instance.Sales.DownTimeMax);
            CurrentSale.CurrentDownTime = downTimeDur;
            CurrentSale.CurrentDownTimeStart = MyNetworkTime.Instance.GetTimeUTC();
        }

        /// <summary>
        /// Steps the cycle once. An expired sale is cleared and a downtime starts, and a new sale
        /// is drawn only on a later call after that downtime has passed, so a gap always separates
        /// two sales. Category sales take the sale type from their first listed category, and group
        /// sales fall back to Weapons, which is Item.
        /// </summary>
        private bool SaleCheck()
        {
            var value = false;
            var sales = ParseObjects.instance.Sales.AutoSales;
            if (CurrentSale.ActiveSale != null)
            {
                if (!CheckTime(CurrentSale.ActiveSale))
                {
                    CurrentSale.ActiveSale = null;
                    ChooseNewDownTime();
                }
            }
            else if (MyNetworkTime.Instance.GetTimeUTC() >
                     CurrentSale.CurrentDownTimeStart.AddSeconds(CurrentSale.CurrentDownTime))
                ChooseNewSale(sales);

            if (CurrentSale.ActiveSale != null)
            {
                value = true;
                if (CastHelper.Cast<CategoryBonusSale>(CurrentSale.ActiveSale, out var bonusSale))
                    SaleCatChoose(bonusSale.CategoriesSale[0].SaleCategory);
                else if (CastHelper.Cast<CategoryDiscountSale>(CurrentSale.ActiveSale, out var discountSale))
                    SaleCatChoose(discountSale.CategoriesSale[0].SaleCategory);
                else
                    SaleCatChoose(ShopCategory.Weapons);
            }

            return value;
        }

        private void SaleCatChoose(ShopCategory cat)
        {
            switch (cat)
            {
                case ShopCategory.Resources:
                case ShopCategory.Instruments:
                case ShopCategory.Weapons:
                case ShopCategory.Clothes:
                case ShopCategory.Buildings:
                    _saleType = SaleType.Item;
                    break;
                case ShopCategory.SAPPHIRE:
                    _saleType = SaleType.Egg;
                    break;
                case ShopCategory.GOLD:
                    _saleType = SaleType.Gold;
                    break;
            }
        }

        /// <summary>
        /// Without network time, the sale state, HasSales and the panel are all left untouched.
        /// </summary>
        public void CheckSales()
        {
            if (!MyNetworkTime.Instance.isNetworkTime) return;
            HasSales.Value = SaleCheck();
            SalesAddon.UpdateCurrentSale();
        }

        /// <summary>
        /// The sprite follows _saleType, so it reflects the last SaleCheck.
        /// </summary>
        private void SalesButtonShow(bool show)
        {
            SalesButton.gameObject.SetActive(show);
            if (show)
                switch (_saleType)
                {
                    case SaleType.Egg:
                        SalesButtonImage.sprite = EggSale;
                        break;
                    case SaleType.Gold:
                        SalesButtonImage.sprite = GoldSale;
                        break;
                    case SaleType.Item:
                        SalesButtonImage.sprite = ItemSale;
                        break;
                }
        }


        public static SalesChecker Instance;

        private void Awake() => Instance = this;
        public void Init()
        {
            
        }

        /// <summary>
        /// Hands CurrentSale to ParseObjects.instance.CurrentUserSale; does nothing while
        /// CurrentSale is null.
        /// </summary>
        public void SaveAllSales()
        {
            if (CurrentSale == null) return;

            if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupDiscountGoodSale discountGroup))
                CurrentSale.ActiveSale = discountGroup;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out GroupBonusGoodSale bonusGroup))
                CurrentSale.ActiveSale = bonusGroup;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryBonusSale bonusCategory))
                CurrentSale.ActiveSale = bonusCategory;
            else if (CastHelper.Cast(CurrentSale.ActiveSale, out CategoryDiscountSale discountCategory))
                CurrentSale.ActiveSale = discountCategory;

            ParseObjects.instance.CurrentUserSale = CurrentSale;
        }

        private void OnApplicationQuit() => _disposables.Clear();
    }

    /// <summary>
    /// Two category params count as equal when their SaleCategory matches, whatever their other
    /// fields hold. The hash uses the same field, so equal params hash alike.
    /// </summary>
    public class ShopItemsByCategoryComparer : System.Collections.Generic.IEqualityComparer<CategorySaleParams>
    {
        public bool Equals(CategorySaleParams x, CategorySaleParams y)
        {
            if (x.SaleCategory == y.SaleCategory)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(CategorySaleParams saleParams)
        {
            // Check for null
            if (System.Object.ReferenceEquals(saleParams, null))
            {
                return 0;
            }
            //Get hash code for the Category field .
            return saleParams.SaleCategory.GetHashCode();
        }
    }

}
