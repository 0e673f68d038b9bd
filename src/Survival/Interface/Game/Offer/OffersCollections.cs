/*
 * Root of the offers XML, loaded from a Unity Resources text asset with XmlSerializer. It holds
 * timed offers, subscriptions and auto-offer groups; each array starts empty, so a section missing
 * from the XML leaves an empty array rather than null.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    // Все офферы игры (data/offer): по датам, подписки и группы авто-офферов
    [XmlRoot("offers_collections")]
    public class OffersCollections
    {
        [XmlAttribute("version")]
        public int Version;

        // авто-офферы показываются не раньше, чем через столько секунд после первого запуска
        [XmlAttribute("after_start")]
        public float AfterStart;

        [XmlArray("timed_offers")]
        [XmlArrayItem("offer")]
        public TimedOffer[] CommonDateOffers = new TimedOffer[0];

        [XmlArray("subscriptions")]
        [XmlArrayItem("offer")]
        public Subscription[] Subscriptions = new Subscription[0];

        [XmlArray("auto_offers")]
        [XmlArrayItem("group")]
        public IndividualOffersCollection[] AutoOfferLists = new IndividualOffersCollection[0];

        public IndividualOffersCollection this[string name]
        {
            // Array.Find returns the first group with this name, or null; a later group with a
            // duplicate name is never returned.
            get { return Array.Find(AutoOfferLists, x => x.Name == name); }
        }

        public static OffersCollections LoadFromTextAsset(string path)
        {
            // path is relative to a Resources folder, without extension, and must name a text
            // asset; otherwise Resources.Load gives null.
            TextAsset text = Resources.Load<TextAsset>(path);
            XmlSerializer serializer = new XmlSerializer(typeof(OffersCollections));
            return serializer.Deserialize(new StringReader(text.text)) as OffersCollections;
        }
    }
}
