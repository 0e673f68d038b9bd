using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Покупка товара магазина: имя шаблона и когда куплен (для товаров с таймером)
    [Serializable]
    [XmlType("purchase")]
    public class PurchaseTemplate
    {
        [XmlAttribute("name")]
        public string name;

        [XmlAttribute("date_time")]
        public DateTime dateTime;
    }
}
