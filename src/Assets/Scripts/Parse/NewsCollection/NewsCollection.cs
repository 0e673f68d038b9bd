/*
 * Reads the news list from XML. LoadFromTextAsset loads a text asset by its Resources path and
 * deserializes a news_collection root. Each news element becomes one entry of Items, which
 * otherwise stays empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Parse.NewsCollection
{
    // Новости (data/news)
    [XmlRoot("news_collection")]
    public class NewsCollection
    {
        [XmlElement("news")]
        public List<News> Items = new List<News>();

        public static NewsCollection LoadFromTextAsset(string path)
        {
            TextAsset text = Resources.Load<TextAsset>(path);
            XmlSerializer serializer = new XmlSerializer(typeof(NewsCollection));
            return serializer.Deserialize(new StringReader(text.text)) as NewsCollection;
        }
    }
}
