/*
 * XML block linking an offer to a chain. Copy is a shallow clone, which is independent here
 * because strings are immutable and the other fields are value types; UpdateOfferVersion keeps
 * CurrentChainTime.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Цепочка: оффер появляется через TimeMin..TimeMax секунд после покупки оффера ChainName
    [XmlType("offer_chain")]
    public class OfferChainParams
    {
        [XmlAttribute("name")]
        public string ChainName = string.Empty;

        [XmlAttribute("current_chain_time")]
        public DateTime CurrentChainTime = DateTime.MaxValue;

        [XmlAttribute("time_min")]
        public float TimeMin;

        [XmlAttribute("time_max")]
        public float TimeMax;

        public OfferChainParams Copy()
        {
            return (OfferChainParams)MemberwiseClone();
        }
    }
}
