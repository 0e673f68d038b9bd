using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class SoleGoodSale
    {
        [XmlAttribute("shop_name")]
        public string ShopName;
    }

    [XmlType("bonus")]
    public sealed class SoleBonusGoodSale : SoleGoodSale
    {
        [XmlAttribute("amount")]
        public int AddItemsAmount;
    }

    [XmlType("discount")]
    public sealed class SoleDiscountGoodSale : SoleGoodSale
    {
        [XmlAttribute("new_cost")]
        public float ShopNewCost;
    }
}
