using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Подписка: карта за реальные деньги, награда забирается по интервалам
    [XmlType("subscription")]
    public class Subscription : global::Offer
    {
        public Subscription()
        {
            Currency = Currency.REAL;
            InterfaceParams.InterfaceVariant = "Subscription";
            Card = new OfferCard();
        }
    }
}
