/*
 * Extends the base offer with a selection weight stored in the auto_offer XML tag. When the offer
 * is updated from another version, the weight is copied too, but only if that source is also an
 * auto offer.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Авто-оффер: выбирается по весу из группы IndividualOffersCollection
    [XmlType("auto_offer")]
    public class AutoOffer : global::Offer
    {
        [XmlAttribute("weight")]
        public float Weight;

        public override void UpdateOfferVersion(global::Offer offer)
        {
            base.UpdateOfferVersion(offer);
            var autoOffer = offer as AutoOffer;
            if (autoOffer != null)
            {
                Weight = autoOffer.Weight;
            }
        }
    }
}
