using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Квест, который видит игрок: иконка, описание, получена ли награда, просмотрен ли
    [Serializable]
    public class Quest
    {
        [XmlElement("properties")]
        public QuestProperties Properties;

        [XmlAttribute("claimed")]
        public bool Claimed;

        [XmlAttribute("looked")]
        public bool Looked;
    }

    [Serializable]
    public class QuestProperties
    {
        // Ключ локализации, может содержать &what&, &from&, &wherewith&
        [XmlAttribute("description")]
        public string Description;

        [XmlAttribute("icon")]
        public string Icon;
    }
}
