/*
 * Maps the name, amount and weight attributes of one parachute_item XML element onto public
 * fields.
 */
using System.Xml.Serialization;

namespace Survival.Interface.RewardedChest
{
    // Предмет из сундука и его вес
    [XmlType("parachute_item")]
    public class ParachuteRewardItem
    {
        [XmlAttribute("name")]
        public string name;

        [XmlAttribute("amount")]
        public int amount;

        [XmlAttribute("weight")]
        public float weight;
    }
}
