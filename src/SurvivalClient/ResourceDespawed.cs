/*
 * A serializable record pairing a resource id with a time value, written as the XML attributes id
 * and time; XmlSerializer needs the parameterless constructor.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

namespace SurvivalClient
{
    [System.Serializable]
    [XmlType("despawned_res")]
    public class ResourceDespawed
    {
        [XmlAttribute("id")]
        public int id;

        [XmlAttribute("time")]
        public long time;

        public ResourceDespawed ()
        {
        }

        public ResourceDespawed (int id, long time)
        {
            this.id = id;
            this.time = time;
        }
    }
}
