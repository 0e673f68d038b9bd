/*
 * Loads the sales configuration from a Unity Resources text asset: the down-time range and the
 * auto_collections array of sales, whose elements may be any type included on Sale.
 */
using System.Xml.Serialization;
using System.IO;
using Survival.Interface.Game.Shop;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Item;
using UnityEngine;
using UnityEngine.Assertions;

namespace Survival.Interface.Game.Sales
{
    [XmlType("actions_collections")]
    public class SalesCollection
    {

        [XmlAttribute("Down_time_max")]
        public float DownTimeMax;

        [XmlAttribute("Down_time_min")]
        public float DownTimeMin;
        [XmlArray("auto_collections")]
        public Sale[] AutoSales;

        public static SalesCollection LoadFromTextAsset(string path)
        {
            TextAsset actionsXml = (TextAsset)Resources.Load(path, typeof(TextAsset));


            SalesCollection result;

            // XML names are case-sensitive, so the asset's root element must be
            // Actions_Collections as written here, not the lowercase type name.
            XmlSerializer serializer = new XmlSerializer(typeof(SalesCollection), new XmlRootAttribute("Actions_Collections"));

            StringReader reader = new StringReader(actionsXml.text);

            result = serializer.Deserialize(reader) as SalesCollection;

            Assert.IsNotNull(result);

            return result;
        }
    }
}
