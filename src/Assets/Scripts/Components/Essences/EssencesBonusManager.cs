using System.Collections.Generic;
using UnityEngine;

// Добавляет к награде бонус эссенций игрока. Бонус — отдельные действия с Bonus = true (их видно в окне награды)
public class EssencesBonusManager
{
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
        List<ShopTemplateActionsItems> resultItems = items != null ? new List<ShopTemplateActionsItems>(items) : new List<ShopTemplateActionsItems>();
        List<ShopTemplateActionsMoney> resultMoney = money != null ? new List<ShopTemplateActionsMoney>(money) : new List<ShopTemplateActionsMoney>();

        foreach (EssenceTemplate essence in ParseObjects.instance.Essences.GetEssences(source))
        {
            if (MyPlayer.instance == null || MyPlayer.instance.items.GetItemWithName(essence.name) == null)
            {
                continue;
            }
            if (items != null)
            {
                foreach (ShopTemplateActionsItems item in items)
                {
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
        result.pet = pets ?? new ShopTemplateActionsPet[0];
        return result;
    }

    private static int BonusAmount(int amount, EssenceTemplate essence)
    {
        return Mathf.Max(1, Mathf.FloorToInt(amount * essence.bonus));
    }
}
