/*
 * XML block with an offer's timing; Offer.UpdateOfferVersion replaces it with a Copy of the newer
 * version's block and then restores ActualStartTime.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    // Время оффера: через сколько секунд после первого запуска, окно дат и длительность показа (0 — бессрочно)
    [XmlType("offer_time")]
    public class OfferTimeParams
    {
        [XmlAttribute("after_start")]
        public float AfterStart;

        [XmlAttribute("start_time")]
        public DateTime StartTime;

        /// <summary>
        /// Far-future default that stays when end_time is absent from the XML.
        /// </summary>
        [XmlAttribute("end_time")]
        public DateTime EndTime = new DateTime(3000, 1, 1);

        [XmlIgnore]
        public float? Duration;

        [XmlAttribute("actual_start_time")]
        public DateTime ActualStartTime;

        [XmlAttribute("duration")]
        public string DurationXml
        {
            get { return Duration.HasValue ? Duration.Value.ToString(CultureInfo.InvariantCulture) : null; }
            // A missing or empty duration gives null, which differs from an explicit 0; the text
            // is parsed with invariant culture, e.g. "1.5" gives 1.5f on any locale.
            set { Duration = string.IsNullOrEmpty(value) ? (float?)null : float.Parse(value, CultureInfo.InvariantCulture); }
        }

        public OfferTimeParams Copy()
        {
            return (OfferTimeParams)MemberwiseClone();
        }
    }
}
