/*
 * Reads the daily reward list from a Resources text asset with XmlSerializer. Templates keeps the
 * daily_reward elements in file order and defaults to an empty array.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Награды за вход семь дней подряд, по порядку дней
[XmlRoot("daily_rewards")]
public class DailyRewardCollection
{
    [XmlElement("daily_reward")]
    public DailyRewardTemplate[] Templates = new DailyRewardTemplate[0];

    public static DailyRewardCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(DailyRewardCollection));
        return serializer.Deserialize(new StringReader(text.text)) as DailyRewardCollection;
    }
}
