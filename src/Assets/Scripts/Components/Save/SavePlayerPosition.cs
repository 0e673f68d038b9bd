/*
 * Saves the player's position and rotation in a separate file for each region. Path appends
 * SceneIsland.instance.Region to data/position when it is called, so load and save use whichever
 * region is current at that moment.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Позиция игрока в текущем регионе (data/position<Region>)
    [Serializable]
    [XmlRoot("save_position")]
    public class SavePlayerPosition
    {
        private const string ROOT = "save_position";

        [XmlElement("position")]
        public SerializableVector3 playerPosition;

        [XmlElement("rotation")]
        public SerializableQuaternion playerRotation = new SerializableQuaternion(0, 0, 0, 1);

        private static string Path
        {
            get { return "data/position" + SceneIsland.instance.Region; }
        }

        public static SavePlayerPosition LoadFromPersistentData()
        {
            return SaveFile.Load<SavePlayerPosition>(ROOT, Path);
        }

        public static void SaveCurrentPosition(SavePlayerPosition position)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, position, Path);
        }
    }
}
