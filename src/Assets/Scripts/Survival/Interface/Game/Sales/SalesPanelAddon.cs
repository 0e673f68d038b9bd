/*
 * Draws the shop's sale markers from SalesChecker.Instance.CurrentSale. UpdateCurrentSale lights a
 * category toggle with a bonus or discount sprite for each category the active sale covers,
 * including the categories of the goods in a group sale, through a category-to-slot map that Init
 * builds. UpdateShopItemSale handles one shop item: it hides the price and quantity ribbons, then
 * shows a new price with its percent cut or an added amount when the sale applies. Init must run
 * before any refresh meets an active sale, since the toggle map is created only there.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Sales
{
    public class SalesPanelAddon : MonoBehaviour
    {
        public Sprite BonusSprite;
        public Sprite DiscountSprite;


        [Header("Toggles")] public Image[] GroupSaleImages;
        public Text[] GroupSaleText;
        
        [Space(10)]
        [Header("New Price")]
        public GameObject NewPricePlank;
        public Text NewPriceText;

        public GameObject PricePercentCoefRibbon;
        public Text PricePercentCoefText;
        
        [Space(10)]
        [Header("New Quantity")]
        public GameObject NewQuantityRibbon;
        public Text MainItemsCounText;
        public Text AddedItemCountText;
        
        [Space(10)]
        [Header("Add Coins")]
        public GameObject AddCoinsRibbon;

        public PanelShopGold PanelGold;

        /// <summary>
        /// Category-to-slot actions. GOLD and SAPPHIRE map to empty actions, so those categories
        /// never light a toggle.
        /// </summary>
        private Dictionary<ShopCategory, System.Action<Sprite, string>> _categoryToggleActions;

        private void SetOffSalesSprites()
        {
            foreach (var toggleImg in GroupSaleImages)
            {
                toggleImg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Slot i must exist in GroupSaleImages; larger indices are skipped rather than indexed.
        /// The label is localized from key.
        /// </summary>
        private void SetCategorySaleToggle(int i, Sprite sprite, string key)
        {
            //Dirty workaround
            if (i >= GroupSaleImages.Length)
                return;

            GroupSaleImages[i].sprite = sprite;
            GroupSaleImages[i].gameObject.SetActive(true);
            GroupSaleText[i].text = Localization.GetText(key);
        }

        /// <summary>
        /// For a single-item good, shows the base amount and the bonus, e.g. "x10" and "+5". For
        /// several items, shows the bonus alone as "x" plus addAmount and clears the second label.
        /// </summary>
        private void SetNewItemAmount(ShopTemplate shopItem, int addAmount)
        {
            NewQuantityRibbon.SetActive(true);

            if (shopItem.items.Length == 1)
            {
                MainItemsCounText.text = "x" + shopItem.items[0].amount;
                AddedItemCountText.text = "+" + addAmount;
            }
            else
            {
                MainItemsCounText.text = "x" + addAmount;
                AddedItemCountText.text = string.Empty;
            }
        }

        /// <summary>
        /// A coef of 0.75 gives the label "-25%" and, for cost 99, a price of floor(74.25) = 74.
        /// </summary>
        private void SetNewItemPrice(ShopTemplate shopItem, CategoryDiscountSaleParams discParams)
        {
            var discountAmount = ((1f - discParams.SaleCostCoef) * 100);
            
            PricePercentCoefText.text = "-" + discountAmount + "%";
            SetNewItemPrice(shopItem, Mathf.FloorToInt(shopItem.cost * discParams.SaleCostCoef));
        }

        /// <summary>
        /// The caller sets the percent text first; this shows the price plank and switches the
        /// ribbon on.
        /// </summary>
        private void SetNewItemPrice(ShopTemplate shopItem, float newPrice)
        {
            NewPricePlank.SetActive(true);
            NewPriceText.text = newPrice.ToString();

            PricePercentCoefRibbon.SetActive(true);
        }

        /// <summary>
        /// Runs before each item refresh, so markers from the previously shown item don't remain
        /// when the new one has no sale.
        /// </summary>
        private void SetOffItemSaleElements()
        {
            NewPricePlank.SetActive(false);
            PricePercentCoefRibbon.SetActive(false);
            NewQuantityRibbon.SetActive(false);
        }

        /// <summary>
        /// Indexes the toggle map directly, so the category must be one of its seven keys; other
        /// param types do nothing.
        /// </summary>
        private void UpdateCategoryToggles(CategorySaleParams category)
        {
            if (CastHelper.Cast(category, out CategoryBonusSaleParams bonusCategory))
                _categoryToggleActions[bonusCategory.SaleCategory]?.Invoke(BonusSprite, "#Bonus");
            else if (CastHelper.Cast(category, out CategoryDiscountSaleParams discountCategory))
                _categoryToggleActions[discountCategory.SaleCategory]?.Invoke(DiscountSprite, "#Discount");
        }

        private void UpdateCategorySale(IEnumerable<CategorySaleParams> categories)
        {
            foreach (var category in categories)
            {
                UpdateCategoryToggles(category);
            }
        }

        /// <summary>
        /// Callers pass only CategoryBonusSale or CategoryDiscountSale, so the else branch treats
        /// the sale as a discount. An item whose category the sale doesn't list gets no marker.
        /// </summary>
        private void UpdateCategoryCurrentItemShopInterface(ShopTemplate shopItem, Sale catSale)
        {
            CategorySaleParams catSaleParams;
            if (CastHelper.Cast(catSale, out CategoryBonusSale catBonusSale))
                catSaleParams = catBonusSale.CategoriesSale.ToList().Find(x => x.SaleCategory == shopItem.Category);
            else
            {
                CastHelper.Cast(catSale, out CategoryDiscountSale catDiscountSale);
                catSaleParams = catDiscountSale.CategoriesSale.ToList().Find(x => x.SaleCategory == shopItem.Category);
            }

            if (catSaleParams == null) return;

            // Bonus params on an item with no items reach the discount test, which fails for them,
            // so nothing is shown.
            if (CastHelper.Cast(catSaleParams, out CategoryBonusSaleParams bonusParams) && shopItem.items != null)
            {
                int addAmount;
                // With one item, the bonus is amount × coef − amount, raised to at least 1: 10 ×
                // 1.5 gives 5, while 3 × 1.2 = 3.6 gives 1. With several items, the coefficient
                // truncated to an int is the count shown.
                if (shopItem.items.Length == 1)
                {
                    var amount = shopItem.items[0].amount * bonusParams.SaleQuantityCoef;
                    
                    //If we didn't actually change the amount, add one.
                    if ((amount - shopItem.items[0].amount) < 1)
                        amount = shopItem.items[0].amount + 1;
                    
                    addAmount = Mathf.FloorToInt(amount - shopItem.items[0].amount);
                }
                else
                    addAmount = (int) bonusParams.SaleQuantityCoef;

                SetNewItemAmount(shopItem, addAmount);
            }
            else if (CastHelper.Cast(catSaleParams, out CategoryDiscountSaleParams discountParams))
                SetNewItemPrice(shopItem, discountParams);
        }

        /// <summary>
        /// Matches the good by shop name. Bonus goods show their fixed added amount; discount goods
        /// show their new cost with the cut rounded, so cost 200 and new cost 150 give "-25%".
        /// </summary>
        private void UpdateGroupCurrentItemShopInterface(ShopTemplate shopItem, Sale groupGoodSale)
        {
            SoleGoodSale sale;
            if (CastHelper.Cast(groupGoodSale, out GroupDiscountGoodSale discountGroupSale))
                sale = discountGroupSale.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
            else
            {
                CastHelper.Cast(groupGoodSale, out GroupBonusGoodSale bonusGroupSale);
                sale = bonusGroupSale.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
            }

            if (sale == null) return;

            if (CastHelper.Cast(sale, out SoleBonusGoodSale sBonus))
                SetNewItemAmount(shopItem, sBonus.AddItemsAmount);
            else if (CastHelper.Cast(sale, out SoleDiscountGoodSale sDisc))
            {
                PricePercentCoefText.text = "-" + Mathf.RoundToInt((1f - sDisc.ShopNewCost / shopItem.cost) * 100) + "%";
                SetNewItemPrice(shopItem, sDisc.ShopNewCost);
            }
        }

        /// <summary>
        /// Group sales carry no categories, so each good's category is looked up from its shop
        /// template and duplicates are removed. One params object of the matching kind is reused,
        /// with its category overwritten each loop, to pick the bonus or discount sprite.
        /// </summary>
        private void UpdateGroupSale(Sale groupGoodSale)
        {
            IEnumerable<ShopCategory> saleCategories;
            CategorySaleParams catParams;
            
            if (CastHelper.Cast(groupGoodSale, out GroupDiscountGoodSale discountGroupSale))
            {
                saleCategories = discountGroupSale.SaleGoods.Select(q => ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).AsEnumerable().Distinct();
                // The Select above is lazy, so this check returns before any template lookup when
                // the group is empty, leaving all toggles off.
                if (!discountGroupSale.SaleGoods.Any()) return;
                catParams = new CategoryDiscountSaleParams();
            }
            else
            {
                CastHelper.Cast(groupGoodSale, out GroupBonusGoodSale bonusGroupSale);
                saleCategories = bonusGroupSale.SaleGoods.Select(q => ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).AsEnumerable().Distinct();
                if (!bonusGroupSale.SaleGoods.Any()) return;
                catParams = new CategoryBonusSaleParams();
            }

            foreach (var group in saleCategories)
            {
                catParams.SaleCategory = group;
                UpdateCategoryToggles(catParams);
            }
        }

        /// <summary>
        /// Hides the item ribbons, then, if a sale is active, dispatches on its concrete type to
        /// the group or category handler.
        /// </summary>
        public void UpdateShopItemSale(ShopTemplate shopItem)
        {
            SetOffItemSaleElements();

            if (SalesChecker.Instance.CurrentSale.ActiveSale == null) return;
            
            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupDiscountGoodSale _discountGroup))
                UpdateGroupCurrentItemShopInterface(shopItem, _discountGroup);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupBonusGoodSale _bonusGroup))
                UpdateGroupCurrentItemShopInterface(shopItem, _bonusGroup);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryBonusSale _bonusCategory))
                UpdateCategoryCurrentItemShopInterface(shopItem, _bonusCategory);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryDiscountSale _discountCategory))
                UpdateCategoryCurrentItemShopInterface(shopItem, _discountCategory);
        }
        
        /// <summary>
        /// Loads CurrentSale from ParseObjects on first use, then switches every toggle off and
        /// relights only those the active sale covers. With no active sale, all toggles stay
        /// hidden; SalesChecker.CheckSales calls this after each check.
        /// </summary>
        public void UpdateCurrentSale()
        {
            if (SalesChecker.Instance.CurrentSale == null)
                SalesChecker.Instance.CurrentSale = ParseObjects.instance.CurrentUserSale;

            SetOffSalesSprites();

            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupDiscountGoodSale _discountGroup))
                UpdateGroupSale(_discountGroup);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupBonusGoodSale _bonusGroup))
                UpdateGroupSale(_bonusGroup);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryBonusSale _bonusCategory))
                UpdateCategorySale(_bonusCategory.CategoriesSale);
            else if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryDiscountSale _discountCategory))
                UpdateCategorySale(_discountCategory.CategoriesSale);
        }

        /// <summary>
        /// Slots 0 to 4 follow Resources, Instruments, Weapons, Clothes and Buildings; the refresh
        /// at the end draws the current sale at once.
        /// </summary>
        public void Init()
        {   
            _categoryToggleActions = new Dictionary<ShopCategory, System.Action<Sprite, string>>
            {
                {
                    ShopCategory.Resources, (sprite, key) => SetCategorySaleToggle(
                        0, sprite, key)
                },
                {
                    ShopCategory.Instruments, (sprite, key) => SetCategorySaleToggle(
                        1, sprite, key)
                },
                {
                    ShopCategory.Weapons, (sprite, key) => SetCategorySaleToggle(
                        2, sprite, key)
                },
                {
                    ShopCategory.Clothes, (sprite, key) => SetCategorySaleToggle(
                        3, sprite, key)
                },
                {
                    ShopCategory.Buildings, (sprite, key) => SetCategorySaleToggle(
                        4, sprite, key)
                },
                {
                    ShopCategory.GOLD, (sprite, key) =>
                    {
                        
                    }
                },
                {
                    ShopCategory.SAPPHIRE, (sprite, key) =>
                    {
                        
                    }
                }
            };
            
            OnEnable();
        }

        private void OnEnable()
        {
            UpdateCurrentSale();
        }

        private void OnDisable()
        {
            MApplication.fullMenu = false;
        }

        private void Update()
        {
        }
    }
}
