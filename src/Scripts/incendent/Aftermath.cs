/*
 * Serializes a quest reward as repeated add_item, add_money and add_pet elements, each collected
 * into its list, plus a ui attribute that picks the reward layout. The lists start empty, so any
 * missing element kind leaves an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Награда за выполненный квест
    [Serializable]
    [XmlType("reward")]
    public class Aftermath
    {
        [XmlElement("add_item")]
        public List<ShopTemplateActionsItems> Items = new List<ShopTemplateActionsItems>();

        [XmlElement("add_money")]
        public List<ShopTemplateActionsMoney> Money = new List<ShopTemplateActionsMoney>();

        [XmlElement("add_pet")]
        public List<ShopTemplateActionsPet> Pet = new List<ShopTemplateActionsPet>();

        [XmlAttribute("ui")]
        public IncindentAfterMathUI Ui;
    }

    public enum IncindentAfterMathUI
    {
        Standart
    }
}
