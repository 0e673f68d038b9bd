/*
 * Models a timed shop sale read from XML, with a start time, duration, name, weight and active
 * flag. Four sale kinds extend it, each adding a list of goods or shop categories. The XmlInclude
 * attributes let the serializer read and write any of the four derived types wherever a Sale is
 * declared.
 */
using System;
using System.Xml.Serialization;
using Survival.Interface.Game.Shop.Manager;

namespace Survival.Interface.Game.Sales
{
    [XmlInclude(typeof(CategoryBonusSale))]
    [XmlInclude(typeof(CategoryDiscountSale))]
    [XmlInclude(typeof(GroupBonusGoodSale))]
    [XmlInclude(typeof(GroupDiscountGoodSale))]
    [XmlType("action")]
    public class Sale
    {
        [XmlAttribute("start_time")]
        public DateTime StartTime;

        [XmlAttribute("duration")]
        public float Duration;

        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("weight")]
        public float Weight;

        [XmlAttribute("active_now")]
        public bool ActiveNow;
    }

    [XmlType("group_bonus")]
    public sealed class GroupBonusGoodSale : Sale
    {
        /// <summary>
        /// XmlArray and XmlArrayItem place the entries inside a list element, each as a bonus
        /// element.
        /// </summary>
        [XmlArray("list"), XmlArrayItem("bonus")]
        public SoleBonusGoodSale[] SaleGoods;
    }

    [XmlType("group_discount")]
    public sealed class GroupDiscountGoodSale : Sale
    {
        [XmlArray("list"), XmlArrayItem("discount")]
        public SoleDiscountGoodSale[] SaleGoods;
    }

    [XmlType("category_discount")]
    public sealed class CategoryDiscountSale : Sale
    {
        [XmlArray("list")]
        public CategoryDiscountSaleParams[] CategoriesSale;
    }

    [XmlType("category_bonus")]
    public sealed class CategoryBonusSale : Sale
    {
        [XmlArray("list")]
        public CategoryBonusSaleParams[] CategoriesSale;
    }
}
