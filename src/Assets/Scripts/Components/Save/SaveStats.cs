/*
 * The player's current stat values, keyed by StatEnum and stored as save_stats XML at data/stats.
 * They are loaded through SaveFile and saved with a backup, both under the same root name and
 * path.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Текущие HP, еда и кислород игрока (data/stats)
    [Serializable]
    [XmlRoot("save_stats")]
    public class SaveStats
    {
        private const string ROOT = "save_stats";
        private const string PATH = "data/stats";

        // null - статы ещё не сохранялись
        [XmlElement("player_stats")]
        public XmlSerializableDictionary<StatEnum, float> playerStats;

        public static SaveStats LoadFromPersistentData()
        {
            return SaveFile.Load<SaveStats>(ROOT, PATH);
        }

        public static void SaveCurrentStats(SaveStats stats)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, stats, PATH);
        }
    }
}
