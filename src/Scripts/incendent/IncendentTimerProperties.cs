using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Время на квест: Timer секунд (0 - без ограничения). Если задана Cost, по истечении
    // можно купить ещё Count секунд (цена растёт в Ratio раз), иначе квест проваливается
    [Serializable]
    public class IncendentTimerProperties
    {
        [XmlElement("cost")]
        public float? Cost;

        [XmlAttribute("count")]
        public float Count;

        [XmlAttribute("currency")]
        public Currency Currency;

        [XmlAttribute("ratio")]
        public float Ratio = 1f;

        [XmlAttribute("timer")]
        public float Timer;

        [XmlAttribute("guid")]
        public Guid TimerGuid;
    }
}
