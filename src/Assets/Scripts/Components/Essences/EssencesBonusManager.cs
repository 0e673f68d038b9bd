/*
 * Builds the reward actually granted. The ShopTemplate overload first adds the current sale's
 * extra amount to the first item, or else to the first money entry. It then calls the array
 * overload with the shop source. The array overload copies the base rewards and, for each essence
 * of that source the player holds, appends a bonus copy of every item and money entry. Pets pass
 * through unchanged, and the result is a new ShopTemplate, leaving the inputs as they were.
 */
using System.Collections.Generic;
using Survival.Interface.Game.Sales;
using UnityEngine;

// Добавляет к награде бонус эссенций игрока. Бонус — отдельные действия с Bonus = true (их видно в окне награды)
public class EssencesBonusManager
{
    /// <summary>
    /// Created on first access to Instance.
    /// </summary>
    private static EssencesBonusManager _instance;

    public static EssencesBonusManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EssencesBonusManager();
            }
            return _instance;
        }
    }

    public ShopTemplate CheckForBonus(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] money, ShopTemplateActionsPet[] pets, EssenceSourceEnum source)
    {
        // Copies, so the caller's arrays are not changed; null becomes empty.
        List<ShopTemplateActionsItems> resultItems = items != null ? new List<ShopTemplateActionsItems>(items) : new List<ShopTemplateActionsItems>();
        List<ShopTemplateActionsMoney> resultMoney = money != null ? new List<ShopTemplateActionsMoney>(money) : new List<ShopTemplateActionsMoney>();

        foreach (EssenceTemplate essence in ParseObjects.instance.Essences.GetEssences(source))
        {
            // An essence applies only while the player holds an item with its name; with no player
            // no bonus is added.
            if (MyPlayer.instance == null || MyPlayer.instance.items.GetItemWithName(essence.name) == null)
            {
                continue;
            }
            if (items != null)
            {
                foreach (ShopTemplateActionsItems item in items)
                {
                    // Each owned essence adds its own entry: 10 wood with bonus 0.25 adds a
                    // separate 2 wood (floor of 2.5) marked as bonus.
                    resultItems.Add(new ShopTemplateActionsItems(item.name, BonusAmount(item.amount, essence), true));
                }
            }
            if (money != null)
            {
                foreach (ShopTemplateActionsMoney mon in money)
                {
                    resultMoney.Add(new ShopTemplateActionsMoney(mon.name, mon.currency, BonusAmount(mon.amount, essence), true));
                }
            }
        }

        ShopTemplate result = new ShopTemplate();
        result.items = resultItems.ToArray();
        result.money = resultMoney.ToArray();
        // Pets get no essence bonus; null becomes an empty array.
        result.pet = pets ?? new ShopTemplateActionsPet[0];
        return result;
    }

    // Товар магазина: его награда с бонусом текущей распродажи (к первому предмету или валюте), затем с бонусом эссенций
    public ShopTemplate CheckForBonus(ShopTemplate template)
    {
        // Only the sale's extra amount is used; the cost is discarded.
        SalesChecker.Instance.GetCurrentCostAmount(template, out _, out int addAmount);
        List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>(template.items ?? new ShopTemplateActionsItems[0]);
        List<ShopTemplateActionsMoney> money = new List<ShopTemplateActionsMoney>(template.money ?? new ShopTemplateActionsMoney[0]);
        // The sale extra goes to one entry only: with no items and money [100 gold], addAmount 20
        // gives 120 gold.
        if (addAmount > 0 && items.Count > 0)
        {
            items[0] = new ShopTemplateActionsItems(items[0].name, items[0].amount + addAmount);
        }
        else if (addAmount > 0 && money.Count > 0)
        {
            money[0] = new ShopTemplateActionsMoney(money[0].name, money[0].currency, money[0].amount + addAmount);
        }
        // Essence bonuses are computed from amounts that already include the sale extra.
        return CheckForBonus(items.ToArray(), money.ToArray(), template.pet, EssenceSourceEnum.shop);
    }

    private static int BonusAmount(int amount, EssenceTemplate essence)
    {
        // Floored, with a minimum of 1: 3 × 0.1 = 0.3 floors to 0 and becomes 1.
        return Mathf.Max(1, Mathf.FloorToInt(amount * essence.bonus));
    }
}
