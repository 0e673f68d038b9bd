/*
 * Saves the buildings and drop boxes placed on the ground, each keyed by an int, in one encrypted
 * objects_ground file per island region. The region from SceneIsland.instance is appended to the
 * file name on both load and save, so each region keeps its own current and Old files. A region
 * with no valid file starts with two empty dictionaries.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Survival.Building;
using Survival.Island;
using UnityEngine;

namespace Survival.Save
{
    [Serializable]
    [XmlType("objects_ground")]
    public class SaveBuildings
    {
        [XmlElement("buildings")]
        public XmlSerializableDictionary<int, BuildingTemplate> buildings = new XmlSerializableDictionary<int, BuildingTemplate>();

        [XmlElement("boxes")]
        public XmlSerializableDictionary<int, DropBox> boxes = new XmlSerializableDictionary<int, DropBox>();

        public static void NewTestCollections(string path)
        {
            SaveBuildings test = new SaveBuildings();

            LoadSaveHelper.Save<SaveBuildings>(path, test, "objects_ground");
        }

        public static SaveBuildings LoadFromPersistentData()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveBuildings), new XmlRootAttribute("objects_ground"));
            string path = Application.persistentDataPath + "/data/";
            DirectoryInfo directory = new DirectoryInfo(path);
            if (!directory.Exists)
            {
                directory.Create();
            }

            // SceneIsland.instance must be set before loading or saving, since both read its
            // Region.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/objects_ground" + SceneIsland.instance.Region, out path, serializer))
            {
                NewTestCollections(path);
            }

            return LoadSaveHelper.Load<SaveBuildings>(path);
        }

        public static void SaveCurrentBuildings(SaveBuildings buildings)
        {
            LoadSaveHelper.SaveWithBackup("objects_ground", buildings, "data/objects_ground" + SceneIsland.instance.Region);
        }
    }
}
