/*
 * Stores the chest drop boxes, keyed by integer, as one XML document. LoadFromPersistentData reads
 * it through SaveFile, and SaveCurrentChest writes it through LoadSaveHelper with a backup.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Содержимое сундуков игрока (data/chests)
    [Serializable]
    [XmlRoot("save_chest")]
    public class SaveChest
    {
        /// <summary>
        /// Same name as the XmlRoot attribute.
        /// </summary>
        private const string ROOT = "save_chest";
        private const string PATH = "data/chests";

        [XmlElement("boxes")]
        public XmlSerializableDictionary<int, DropBox> boxes = new XmlSerializableDictionary<int, DropBox>();

        public static SaveChest LoadFromPersistentData()
        {
            return SaveFile.Load<SaveChest>(ROOT, PATH);
        }

        public static void SaveCurrentChest(SaveChest chest)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, chest, PATH);
        }
    }
}
