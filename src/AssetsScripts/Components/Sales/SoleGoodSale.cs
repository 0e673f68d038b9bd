/*
 * Per-good sale settings keyed by shop name. The bonus subtype adds an amount of extra items; the
 * discount subtype sets a new cost.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class SoleGoodSale
    {
        [XmlAttribute("shop_name")]
        public string ShopName;
    }

    [XmlType("sole_bonus")]
    public sealed class SoleBonusGoodSale : SoleGoodSale
    {
        [XmlAttribute("amount")]
        public int AddItemsAmount;
    }

    [XmlType("sole_discount")]
    public sealed class SoleDiscountGoodSale : SoleGoodSale
    {
        [XmlAttribute("new_cost")]
        public float ShopNewCost;
    }
}
