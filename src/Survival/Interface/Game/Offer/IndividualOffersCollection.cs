/*
 * XML record of one auto-offer group; OffersCollections keeps these in its auto_offers array and
 * finds a group by Name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Группа авто-офферов: из неё показывается один по весу, следующий — после паузы DownTimeMin..DownTimeMax секунд
    [XmlType("auto_offers_group")]
    public class IndividualOffersCollection
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("next_start")]
        public DateTime NextStart;

        [XmlAttribute("down_time_min")]
        public float DownTimeMin;

        [XmlAttribute("down_time_max")]
        public float DownTimeMax;

        /// <summary>
        /// XmlElement on the list writes each offer as a repeated offer child straight under the
        /// group, with no wrapping element.
        /// </summary>
        [XmlElement("offer")]
        public List<AutoOffer> IndividualAutoOffers = new List<AutoOffer>();
    }
}
