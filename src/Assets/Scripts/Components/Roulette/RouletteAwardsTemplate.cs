/*
 * Holds the roulette's XML configuration and the prize bundles it produces. Each
 * RouletteAwardsTemplate covers one Currency, with costs for 1 and 10 spins, weighted add_item and
 * add_money entries, and daily entries. GetAwards draws weighted random prizes from the money and
 * item entries and adds them into a RouletteAwards, which merges repeated prizes by item name or
 * by currency. Daily entries take no part in the draw; they are only read for their largest count.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Assertions;

[XmlType("awards")]
public class RouletteAwardsTemplate
{
    [XmlAttribute("type")]
    public Currency type;
    [XmlAttribute("cost_1")]
    public int cost1;
    [XmlAttribute("cost_10")]
    public int cost10;
    
    [XmlElement("add_item")]
    public RouletteAwardsItems[] items = new RouletteAwardsItems[0];
    [XmlElement("add_money")]
    public RouletteAwardsMoney[] money = new RouletteAwardsMoney[0];
    [XmlElement("daily")]
    public RouletteAwardsDaily[] daily = new RouletteAwardsDaily[0];

    /// <summary>
    /// Runs count independent draws into one result. For example, count 10 with the same item drawn
    /// twice gives a single entry with twice the amount.
    /// </summary>
    public RouletteAwards GetAwards(int count)
    {
        RouletteAwards awards = new RouletteAwards();

        int weight = GetWeight();

        for (int i = 0; i < count; ++i)
        {
            // Picks a number from 1 to weight inclusive, then walks the money entries and then the
            // item entries, subtracting each weight until rand reaches zero or below. Example:
            // money weights {3} and item weights {2, 5} give a total of 10. Rand 2 picks the money
            // entry. Rand 4 leaves 1 after money, and 1-2 = -1 picks the first item. Rand 6 leaves
            // 3, then 1, then -4, which picks the second item.
            int rand = Random.Range(1, weight + 1);

            if (rand > 0 && money != null)
            {
                foreach (RouletteAwardsMoney award in money)
                {
                    rand -= award.weight;

                    if (rand <= 0)
                    {
                        awards.AddMoney(award.currency, award.amount);

                        break;
                    }
                }
            }

            // The rand > 0 test skips the items once a money entry has won. If every weight is
            // zero, rand stays at 1 and the draw adds nothing.
            if (rand > 0 && items != null)
            {
                foreach (RouletteAwardsItems award in items)
                {
                    rand -= award.weight;

                    if (rand <= 0)
                    {
                        awards.AddItem(award.name, award.amount);

                        break;
                    }
                }
            }
        }

        return awards;
    }

    /// <summary>
    /// Returns the largest count among the daily entries, or 0 when there are none. Because result
    /// starts at 0, negative counts also give 0.
    /// </summary>
    public int GetDaylyCountMax()
    {
        if (daily == null || daily.Length == 0)
        {
            return 0;
        }

        int result = 0;

        foreach (RouletteAwardsDaily award in daily)
        {
            if (award.count > result)
            {
                result = award.count;
            }
        }

        return result;
    }

    /// <summary>
    /// Sums the item and money weights. GetAwards uses this total as the upper bound of its roll,
    /// so both methods must cover the same entries.
    /// </summary>
    public int GetWeight()
    {
        int result = 0;

        if (items != null)
        {
            foreach (RouletteAwardsItems award in items)
            {
                result += award.weight;
            }
        }

        if (money != null)
        {
            foreach (RouletteAwardsMoney award in money)
            {
                result += award.weight;
            }
        }

        return result;
    }
}

[XmlType("roulette_add_item")]
public class RouletteAwardsItems
{
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("amount")]
    public int amount;
    [XmlAttribute("weight")]
    public int weight;
    [XmlAttribute("special")]
    public bool special;
}

[XmlType("roulette_add_money")]
public class RouletteAwardsMoney
{
    [XmlAttribute("currency")]
    public Currency currency;
    [XmlAttribute("amount")]
    public int amount;
    [XmlAttribute("weight")]
    public int weight;
    [XmlAttribute("special")]
    public bool special;
}

[XmlType("daily")]
public class RouletteAwardsDaily
{
    [XmlAttribute("count")]
    public int count;
    
    /// <summary>
    /// XmlIgnore keeps the serializer off these fields, so the add_item and add_money elements pass
    /// only through the properties below, whose setters turn null into an empty array.
    /// </summary>
    [XmlIgnore]
    public ShopTemplateActionsItems[] add_item = new ShopTemplateActionsItems[0];
    [XmlIgnore]
    public ShopTemplateActionsMoney[] add_money = new ShopTemplateActionsMoney[0];
    // .NET's XmlSerializer sets an array with no elements to null, where the game's Mono left it empty
    [XmlElement("add_item")]
    public ShopTemplateActionsItems[] AddItemXml { get { return add_item; } set { add_item = value ?? new ShopTemplateActionsItems[0]; } }
    [XmlElement("add_money")]
    public ShopTemplateActionsMoney[] AddMoneyXml { get { return add_money; } set { add_money = value ?? new ShopTemplateActionsMoney[0]; } }
}

public class RouletteAwards
{
    public List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
    public List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();

    public void AddItem(string name, int amount)
    {
        // Merges by name: an existing entry with an equal name gets the amount added to it;
        // otherwise a new entry is appended.
        ShopTemplateActionsItems item = items.Find((match) => match.name.CompareTo(name) == 0);

        if (item != null)
        {
            item.amount += amount;
        }
        else
        {
            items.Add(new ShopTemplateActionsItems(name, amount, false));
        }
    }

    public void AddMoney(Currency currency, int amount)
    {
        ShopTemplateActionsMoney money = moneys.Find((match) => match.currency == currency);

        if (money != null)
        {
            money.amount += amount;
        }
        else
        {
            moneys.Add(new ShopTemplateActionsMoney("sample", currency, amount, false));
        }
    }

    /// <summary>
    /// Folds another bundle into this one through AddItem and AddMoney, so matching names and
    /// currencies merge rather than duplicate.
    /// </summary>
    public void AddAward(RouletteAwards award)
    {
        foreach (ShopTemplateActionsItems item in award.items)
        {
            AddItem(item.name, item.amount);
        }

        foreach (ShopTemplateActionsMoney money in award.moneys)
        {
            AddMoney(money.currency, money.amount);
        }
    }

    /// <summary>
    /// Writes each item as "name - amount" and each currency as "currency amount", one per line.
    /// </summary>
    public override string ToString()
    {
        string result = string.Empty;

        foreach (ShopTemplateActionsItems item in items)
        {
            result += item.name + " - " + item.amount + "\n";
        }

        foreach (ShopTemplateActionsMoney money in moneys)
        {
            result += money.currency + " " + money.amount + "\n";
        }

        return result;
    }
}
