/*
 * Stores cached banner entries as XML in cachedBanners.xml, under the root element
 * cached_banners_collection. Loading creates a missing directory and an empty file, then
 * deserializes it. Saving overwrites the file in the persistent data path's data folder, and
 * deleting removes it. All three use the same root name, so saved files read back.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using PelteTra.Unity.Api;

namespace PelteTra.Unity.Common
{
    [XmlType("cached_banners_collection")]
    public class ImageCacheCollection
    {
        [XmlArray("cached_banners")]
        public List<ImageCacheDataModel> CachedBanners;

        /// <summary>
        /// Writes a document with an empty CachedBanners list, so the load that follows has a valid
        /// file to read. The false argument overwrites rather than appends.
        /// </summary>
        private static void NewTestCollections(string path)
        {
            ImageCacheCollection tempImage = new ImageCacheCollection();
            tempImage.CachedBanners = new List<ImageCacheDataModel>();

            XmlSerializer serializer =
                new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
            TextWriter writer = new StreamWriter(path + "/cachedBanners.xml", false);
            serializer.Serialize( writer, tempImage );
            writer.Close();
        }

        /// <summary>
        /// Seeds the directory and file first, so a first run reads an empty collection instead of
        /// hitting a missing file.
        /// </summary>
        public static ImageCacheCollection LoadFromPersistentData(string path)
        {        
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            if (!new FileInfo(path + "/cachedBanners.xml").Exists)
            {
                NewTestCollections(path);
            }
        
            XmlSerializer deserializer = 
                new XmlSerializer(typeof (ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
            using (XmlReader reader = XmlReader.Create( path + "/cachedBanners.xml"))
            {
                return deserializer.Deserialize( reader ) as ImageCacheCollection;
            }
        }

        public static void SaveCurrentCachedBanners(ImageCacheCollection offers)
        {
            XmlSerializer serializer = 
                new XmlSerializer(typeof (ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
            // Writes to persistentDataPath/data regardless of the path given to
            // LoadFromPersistentData. The default StreamWriter mode replaces existing content.
            TextWriter writer = new StreamWriter(Application.persistentDataPath + "/data/cachedBanners.xml");
            serializer.Serialize( writer, offers );
            writer.Close();
        }

        /// <summary>
        /// Afterwards, loading from that same directory writes a fresh empty file.
        /// </summary>
        public static void DeleteCurrentCachedBanners()
        {
            FileInfo info = new FileInfo(Application.persistentDataPath + "/data/cachedBanners.xml");
            if (info.Exists)
            {
                info.Delete();
            }
        }
    }

    /// <summary>
    /// One serialized entry that pairs Data with the ImgPath string.
    /// </summary>
    public class ImageCacheDataModel
    {
        public BBObject Data;
        public string ImgPath;
    }
}
