/*
 * Keeps three lists of despawned entries: resources, animals and buildings. They are stored in one
 * XML file per region. Both load and save build the path from SceneIsland.instance.Region when
 * called, so they need that instance present and set to the region meant.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SurvivalClient;

namespace Survival.Save
{
    // Собранные ресурсы, убитые животные и сгнившие постройки текущего региона (data/despawned<Region>)
    [Serializable]
    [XmlRoot("despawned_resources")]
    public class SaveDespawnedResources
    {
        /// <summary>
        /// Same name as the XmlRoot attribute.
        /// </summary>
        private const string ROOT = "despawned_resources";

        [XmlArray("resources")]
        public List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();

        [XmlArray("animals")]
        public List<ResourceDespawed> despawnAnimals = new List<ResourceDespawed>();

        [XmlArray("buildings")]
        public List<ResourceDespawed> despawnBuilding = new List<ResourceDespawed>();

        private static string Path
        {
            // Built on each call, so after a region change loading and saving use the new region's
            // file.
            get { return "data/despawned" + SceneIsland.instance.Region; }
        }

        public static SaveDespawnedResources LoadFromPersistentData()
        {
            return SaveFile.Load<SaveDespawnedResources>(ROOT, Path);
        }

        public static void SaveCurrentDespawnedResources(SaveDespawnedResources resources)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, resources, Path);
        }
    }
}
