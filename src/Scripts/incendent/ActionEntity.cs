/*
 * Defines the entities that quest conditions refer to, in three families: what, where-from and
 * with. Each family has a base class with a Name, plus XmlInclude-registered subclasses whose
 * XmlType tag selects the kind on load. Most subclasses add no fields, so the type itself carries
 * the information. Item and instrument entries can narrow by weapon subtype, and currency entries
 * by currency.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Что: предмет, валюта, динозавр, квест, крутка рулетки. Пустое имя - любой объект своего вида
    [Serializable]
    [XmlInclude(typeof(ActionEntityWhatItem)), XmlInclude(typeof(ActionEntityWhatCurrency)), XmlInclude(typeof(ActionEntityWhatDino)),
     XmlInclude(typeof(ActionEntityWhatIncendent)), XmlInclude(typeof(ActionEntityWhatGoldGacha)), XmlInclude(typeof(ActionEntityWhatCrystalGacha))]
    public class ActionEntityWhat
    {
        [XmlAttribute("name")]
        public string Name = String.Empty;

        [XmlAttribute("amount")]
        public float Amount;
    }

    [Serializable]
    [XmlType("what_item")]
    public class ActionEntityWhatItem : ActionEntityWhat
    {
        /// <summary>
        /// NoneType stays when the subtype attribute is absent from the XML.
        /// </summary>
        [XmlAttribute("subtype")]
        public WeaponType Subtype = WeaponType.NoneType;
    }

    [Serializable]
    [XmlType("what_currency")]
    public class ActionEntityWhatCurrency : ActionEntityWhat
    {
        /// <summary>
        /// No initializer, so without the attribute it holds the Currency enum's zero value.
        /// </summary>
        [XmlAttribute("subtype")]
        public Currency Subtype;
    }

    /// <summary>
    /// Empty subclass: the what_dino tag alone marks the entry as a dinosaur.
    /// </summary>
    [Serializable]
    [XmlType("what_dino")]
    public class ActionEntityWhatDino : ActionEntityWhat
    {
    }

    /// <summary>
    /// Empty subclass; only the what_incendent tag marks the entry as a quest.
    /// </summary>
    [Serializable]
    [XmlType("what_incendent")]
    public class ActionEntityWhatIncendent : ActionEntityWhat
    {
    }

    /// <summary>
    /// Empty subclass; the tag names the gold roulette spin.
    /// </summary>
    [Serializable]
    [XmlType("what_gold_gacha")]
    public class ActionEntityWhatGoldGacha : ActionEntityWhat
    {
    }

    /// <summary>
    /// Empty subclass; the tag names the crystal roulette spin.
    /// </summary>
    [Serializable]
    [XmlType("what_crystal_gacha")]
    public class ActionEntityWhatCrystalGacha : ActionEntityWhat
    {
    }

    // Откуда: с динозавра, за квест, из магазина, из оффера, из ежедневной награды, из рулетки
    [Serializable]
    [XmlInclude(typeof(ActionEntityWhereFromDino)), XmlInclude(typeof(ActionEntityWhereFromIncendent)), XmlInclude(typeof(ActionEntityWhereFromShop)),
     XmlInclude(typeof(ActionEntityWhereFromOffer)), XmlInclude(typeof(ActionEntityWhereFromDailyReward)),
     XmlInclude(typeof(ActionEntityWhereFromGoldGacha)), XmlInclude(typeof(ActionEntityWhereFromCrystalGacha))]
    public class ActionEntityWhereFrom
    {
        [XmlAttribute("name")]
        public string Name = String.Empty;
    }

    /// <summary>
    /// Each where-from subclass is empty; only its XML tag tells the source apart.
    /// </summary>
    [Serializable]
    [XmlType("from_dino")]
    public class ActionEntityWhereFromDino : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_incendent")]
    public class ActionEntityWhereFromIncendent : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_shop")]
    public class ActionEntityWhereFromShop : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_offer")]
    public class ActionEntityWhereFromOffer : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_daily_reward")]
    public class ActionEntityWhereFromDailyReward : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_gold_gacha")]
    public class ActionEntityWhereFromGoldGacha : ActionEntityWhereFrom
    {
    }

    [Serializable]
    [XmlType("from_crystal_gacha")]
    public class ActionEntityWhereFromCrystalGacha : ActionEntityWhereFrom
    {
    }

    // Чем: инструментом, валютой, верхом на динозавре
    [Serializable]
    [XmlInclude(typeof(ActionEntityWhereWithInstrument)), XmlInclude(typeof(ActionEntityWhereWithCurrency)), XmlInclude(typeof(ActionEntityWhereWithDino))]
    public class ActionEntityWhereWith
    {
        [XmlAttribute("name")]
        public string Name = String.Empty;
    }

    [Serializable]
    [XmlType("with_instrument")]
    public class ActionEntityWhereWithInstrument : ActionEntityWhereWith
    {
        /// <summary>
        /// Same NoneType default as ActionEntityWhatItem.Subtype.
        /// </summary>
        [XmlAttribute("subtype")]
        public WeaponType Subtype = WeaponType.NoneType;
    }

    [Serializable]
    [XmlType("with_currency")]
    public class ActionEntityWhereWithCurrency : ActionEntityWhereWith
    {
        /// <summary>
        /// Holds the Currency zero value when the attribute is missing.
        /// </summary>
        [XmlAttribute("subtype")]
        public Currency Subtype;
    }

    /// <summary>
    /// Empty subclass; the with_dino tag alone marks riding a dinosaur.
    /// </summary>
    [Serializable]
    [XmlType("with_dino")]
    public class ActionEntityWhereWithDino : ActionEntityWhereWith
    {
    }
}
