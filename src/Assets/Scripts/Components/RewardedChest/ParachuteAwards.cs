using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.RewardedChest
{
    // Набор наград сундука: из предметов и из валюты выпадает по одной награде по весу
    [XmlType("parachute_awards")]
    public class ParachuteAwards
    {
        [XmlAttribute("name")]
        public ParachuteAwardType Name;

        [XmlElement("add_item")]
        public List<ParachuteRewardItem> RewardItems = new List<ParachuteRewardItem>();

        [XmlElement("add_money")]
        public List<ParachuteRewardMoney> RewardMoneys = new List<ParachuteRewardMoney>();
    }
}
