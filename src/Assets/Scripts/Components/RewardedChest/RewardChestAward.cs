/*
 * Describes the rewarded chest as a list of ParachuteAwards read from XML whose root element is
 * rewarded_box_templates. LoadFromTextAsset reads a Unity Resources text asset and deserializes
 * it. NewTestCollections builds a one-entry sample and writes it out as plain, unencrypted XML.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Survival.Interface.RewardedChest;
using UnityEngine;
using UnityEngine.Assertions;

namespace Survival.Interface.RewardedChest
{
    
    [XmlType("rewarded_box_templates")]
    public class RewardChestAward
    {
        [XmlElement("awards")]
        public List<ParachuteAwards> Awards;

        public static RewardChestAward LoadFromTextAsset(string path)
        {
            // Resources.Load takes a path relative to a Resources folder, without the file
            // extension, and the cast expects the asset to be a TextAsset.
            TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));

            RewardChestAward result;

            XmlSerializer serializer = new XmlSerializer(typeof(RewardChestAward), new XmlRootAttribute("rewarded_box_templates"));
            StringReader reader = new StringReader(txt.text);

            result = serializer.Deserialize(reader) as RewardChestAward;

            // The as-cast gives null only if the deserialized root is some other type, and this
            // assertion reports that case.
            Assert.IsNotNull(result);

            return result;
        }
        
        private static void NewTestCollections(string path)
        {
            RewardChestAward test = new RewardChestAward();

            test.Awards = new List<ParachuteAwards>();

            List<ParachuteRewardItem> newList = new List<ParachuteRewardItem>();
            newList.Add(new ParachuteRewardItem
            {
                amount = 1,
                name = "egg",
                weight = 1
            });

            test.Awards.Add(new ParachuteAwards()
            {
                Name = ParachuteAwardType.Egg,
                RewardItems = newList
            });

            XmlSerializer serializer = new XmlSerializer(typeof(RewardChestAward), new XmlRootAttribute("rewarded_box_templates"));

            // The directory is persistentDataPath plus sdata with no separator between them. The
            // file written below is persistentDataPath plus 's' plus path, so a path that starts
            // with data lands inside this directory.
            DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath + "sdata");
            if (!directory.Exists)
            {
                directory.Create();
            }

            TextWriter writer = new StreamWriter(Application.persistentDataPath + 's' + path, false);
            serializer.Serialize(writer, test);
            writer.Close();
        }
    }
}
