using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Повтор квеста: Repeats - сколько раз ещё запустится сам (null - без конца),
    // Cost/Currency - цена повтора за деньги (растёт в Ratio раз), Count - сколько раз можно купить (null - без предела)
    [Serializable]
    public class IncendentRepeatProperties
    {
        [XmlElement("cost")]
        public float? Cost;

        [XmlElement("count")]
        public int? Count;

        [XmlAttribute("currency")]
        public Currency Currency;

        [XmlAttribute("ratio")]
        public float Ratio = 1f;

        [XmlElement("repeats")]
        public int? Repeats;
    }
}
