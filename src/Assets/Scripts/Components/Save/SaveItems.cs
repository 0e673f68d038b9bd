/*
 * The player's inventory and bag size, stored as save_items XML at data/items. The load and the
 * save both use the same root name and path, and saving goes through a backup.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Инвентарь игрока и размер рюкзака (data/items)
    [Serializable]
    [XmlRoot("save_items")]
    public class SaveItems
    {
        private const string ROOT = "save_items";
        private const string PATH = "data/items";

        /// <summary>
        /// When the attribute is absent the XML reader leaves this initializer, so the bag keeps
        /// Bag.DEFAULT_SIZE.
        /// </summary>
        [XmlAttribute("bag_size")]
        public int bagSize = Bag.DEFAULT_SIZE;

        [XmlElement("item")]
        public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

        public static SaveItems LoadFromPersistentData()
        {
            return SaveFile.Load<SaveItems>(ROOT, PATH);
        }

        public static void SaveCurrentItems(SaveItems items)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, items, PATH);
        }
    }
}
