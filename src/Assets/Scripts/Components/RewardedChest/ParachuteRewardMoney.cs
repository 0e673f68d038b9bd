/*
 * One currency reward in a chest and its draw weight, all read as XML attributes of a
 * parachute_money element.
 */
using System.Xml.Serialization;

namespace Survival.Interface.RewardedChest
{
    // Валюта из сундука и её вес
    [XmlType("parachute_money")]
    public class ParachuteRewardMoney
    {
        [XmlAttribute("currency")]
        public Currency currency;

        [XmlAttribute("amount")]
        public int amount;

        [XmlAttribute("weight")]
        public float weight;
    }
}
