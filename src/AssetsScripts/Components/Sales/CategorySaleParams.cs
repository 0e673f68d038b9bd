/*
 * Per-category sale settings read from XML. The base class names the shop category, and the
 * discount and bonus subtypes add a cost or quantity coefficient for that category.
 */
using System.Xml.Serialization;
using Survival.Interface.Game.Shop.Manager;

namespace Survival.Interface.Game.Sales
{
    public class CategorySaleParams
    {
        [XmlAttribute("category")]
        public ShopCategory SaleCategory;
    }

    [XmlType("discount")]
    public sealed class CategoryDiscountSaleParams : CategorySaleParams
    {
        [XmlAttribute("cost")]
        public float SaleCostCoef;
    }

    [XmlType("bonus")]
    public sealed class CategoryBonusSaleParams : CategorySaleParams
    {
        [XmlAttribute("quantity")]
        public float SaleQuantityCoef;
    }
}
