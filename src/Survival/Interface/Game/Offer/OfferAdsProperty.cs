/*
 * XML block for an offer paid with ad views; Offer.UpdateOfferVersion overwrites Count, Period,
 * Delay, DelayMax and ViewOffer from a newer version and keeps the other fields.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Оффер за просмотр рекламы: сколько просмотров за период и пауза между ними
    [XmlType("offer_ads")]
    public class OfferAdsProperty
    {
        [XmlAttribute("count")]
        public int Count;

        [XmlAttribute("current_count")]
        public int CurrentCount;

        [XmlAttribute("period")]
        public float Period;

        [XmlAttribute("reset_time")]
        public DateTime ResetTime;

        [XmlAttribute("set_time")]
        public DateTime SetTime;

        [XmlAttribute("delay")]
        public float Delay;

        [XmlAttribute("delay_max")]
        public float DelayMax;

        [XmlAttribute("delay_stop")]
        public DateTime DelayStop;

        [XmlAttribute("view_offer")]
        public bool ViewOffer;

        public OfferAdsProperty Copy()
        {
            // A shallow copy is fully independent here because every field is a value type or
            // DateTime.
            return (OfferAdsProperty)MemberwiseClone();
        }
    }
}
