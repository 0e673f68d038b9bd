/*
 * Rolls one loot set. GetReward draws a number against chance and, on success, gathers every
 * listed item and money entry into one new RouletteAwards.
 */
using System.Xml.Serialization;
using UnityEngine;

// Набор добычи: с шансом chance (%) выпадает всё, что в нём перечислено
[XmlType("list")]
public class ResourcesAddItemList
{
    [XmlAttribute("chance")]
    public float chance = 100;
    [XmlElement("add_item")]
    public RouletteAwardsItems[] items;
    [XmlElement("add_money")]
    public RouletteAwardsMoney[] money;

    public RouletteAwards GetReward()
    {
        // The draw lies between 0 and 100. With chance 30, a draw of 42 returns null and a draw of
        // 12 pays out; chance 0 never pays.
        if (Random.Range(0f, 100f) >= chance)
        {
            return null;
        }
        RouletteAwards award = new RouletteAwards();
        // XmlSerializer оставляет null, если таких элементов нет
        if (items != null)
        {
            foreach (RouletteAwardsItems item in items)
            {
                award.AddItem(item.name, item.amount);
            }
        }
        if (money != null)
        {
            foreach (RouletteAwardsMoney m in money)
            {
                award.AddMoney(m.currency, m.amount);
            }
        }
        return award;
    }
}
