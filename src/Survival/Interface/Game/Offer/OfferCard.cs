/*
 * XML block for an offer card: the rewards, the interval length, the start and the intervals
 * already claimed. Copy and Offer.UpdateOfferVersion decide which parts are shared between
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Карта (подписка с интервалами): после покупки каждый интервал можно забрать свою награду (int_number у награды)
    [XmlType("offer_card")]
    public class OfferCard
    {
        [XmlElement("add_item")]
        public ShopTemplateActionsItems[] Items;

        [XmlElement("add_money")]
        public ShopTemplateActionsMoney[] Money;

        [XmlElement("add_pet")]
        public ShopTemplateActionsPet[] Pet;

        [XmlIgnore]
        public int? Quantity;

        [XmlAttribute("interval_duration")]
        public float IntervalDuration;

        [XmlAttribute("card_start")]
        public DateTime CardStart;

        /// <summary>
        /// Each claimed interval number is written as its own repeated claimed element.
        /// </summary>
        [XmlElement("claimed")]
        public List<int> ClaimedIntervals = new List<int>();

        [XmlAttribute("quantity")]
        public string QuantityXml
        {
            get { return Quantity.HasValue ? Quantity.Value.ToString(CultureInfo.InvariantCulture) : null; }
            // An empty or missing quantity attribute gives null; any other text must be an
            // invariant-culture integer, or int.Parse throws.
            set { Quantity = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture); }
        }

        public OfferCard Copy()
        {
            var copy = (OfferCard)MemberwiseClone();
            // MemberwiseClone leaves Items, Money and Pet shared with the original; only the
            // claimed list is duplicated, so claiming on the copy does not touch the source.
            copy.ClaimedIntervals = new List<int>(ClaimedIntervals);
            return copy;
        }
    }
}
