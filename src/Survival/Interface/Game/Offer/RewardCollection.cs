/*
 * XML block of offer rewards; XmlElement on each array writes the entries as repeated add_item,
 * add_money and add_pet children with no wrapping element.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Награды оффера: предметы, валюта и питомцы
    [XmlType("offer_rewards")]
    public class RewardCollection
    {
        [XmlElement("add_item")]
        public ShopTemplateActionsItems[] Items;

        [XmlElement("add_money")]
        public ShopTemplateActionsMoney[] Money;

        [XmlElement("add_pet")]
        public ShopTemplateActionsPet[] Pet;
    }
}
