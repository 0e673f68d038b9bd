using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Оффер по датам: появляется в окне дат (или после оффера своей цепочки) и держится Duration секунд.
    // Отличается от прочих только видом: OfferChecker ведёт такие офферы своим списком.
    [XmlType("timed_offer")]
    public class TimedOffer : global::Offer
    {
    }
}
