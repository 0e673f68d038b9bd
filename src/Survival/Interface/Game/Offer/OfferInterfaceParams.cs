using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Вид окна оффера: вариант панели (Common, Ad_Base, Subscription, Common_Div, Art_PigInPoke, Common_Dino), текст, картинка в списке, вид наград
    [XmlType("offer_interface")]
    public class OfferInterfaceParams
    {
        [XmlAttribute("variant")]
        public string InterfaceVariant = "Common";

        [XmlAttribute("text")]
        public string OfferText = string.Empty;

        [XmlAttribute("image")]
        public string ImagePath = string.Empty;

        [XmlAttribute("awards_ui")]
        public AwardInterfaceType AwardsUi;
    }
}
