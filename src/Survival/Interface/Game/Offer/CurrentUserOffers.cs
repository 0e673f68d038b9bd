/*
 * Holds the player's offer state as one XML document. It stores bought, looked and expired offers,
 * active auto offers, cached auto-offer groups, timed offers and subscriptions, plus a data
 * version and the first launch time. Loading and saving both use the current_user_offers root name
 * and the fixed SAVE_PATH. CheckVersion compares the stored version with the version of the offers
 * data.
 */
using System;
using System.Xml.Serialization;
using Survival.Save;

namespace Survival.Interface.Game.Offer
{
    // Сохранение офферов игрока (persistentDataPath/data/currentOffers.xml, зашифровано, с копией Old)
    [XmlRoot("current_user_offers")]
    public class CurrentUserOffers
    {
        private const string SAVE_PATH = "data/currentOffers";

        [XmlAttribute("version")]
        public int Version;

        [XmlAttribute("first_launch")]
        public DateTime FirstLaunch;

        [XmlArray("buyed")]
        [XmlArrayItem("offer")]
        public global::Offer[] BuyedOffers = new global::Offer[0];

        [XmlArray("looked")]
        [XmlArrayItem("offer")]
        public global::Offer[] LookedOffers = new global::Offer[0];

        [XmlArray("expired")]
        [XmlArrayItem("offer")]
        public global::Offer[] ExpiredOffers = new global::Offer[0];

        [XmlArray("active_auto")]
        [XmlArrayItem("offer")]
        public AutoOffer[] ActiveAutoOffers = new AutoOffer[0];

        [XmlArray("cached_auto_lists")]
        [XmlArrayItem("group")]
        public IndividualOffersCollection[] CachedAutoOfferLists = new IndividualOffersCollection[0];

        [XmlArray("cached_timed")]
        [XmlArrayItem("offer")]
        public TimedOffer[] CachedTimedOffers = new TimedOffer[0];

        [XmlArray("current_timed")]
        [XmlArrayItem("offer")]
        public TimedOffer[] CurrentTimedOffers = new TimedOffer[0];

        [XmlArray("cached_subscriptions")]
        [XmlArrayItem("offer")]
        public Subscription[] CachedSubscriptions = new Subscription[0];

        [XmlArray("current_subscriptions")]
        [XmlArrayItem("offer")]
        public Subscription[] CurrentSubscriptions = new Subscription[0];

        // true — сохранение старше данных игры: новые офферы надо добавить в кэш, старые обновить
        public static bool CheckVersion(CurrentUserOffers current, OffersCollections offers)
        {
            // Any difference counts: stored 3 with data 5, or stored 5 with data 3, both return
            // true.
            return current.Version != offers.Version;
        }

        public static CurrentUserOffers LoadFromPersistentData(string path)
        {
            // Reads from the fixed SAVE_PATH under the current_user_offers root name.
            return SaveFile.Load<CurrentUserOffers>("current_user_offers", SAVE_PATH);
        }

        public static void SaveCurrentUserOffers(CurrentUserOffers offers)
        {
            // Writes under the same root name and path that LoadFromPersistentData reads.
            LoadSaveHelper.SaveWithBackup("current_user_offers", offers, SAVE_PATH);
        }
    }
}
