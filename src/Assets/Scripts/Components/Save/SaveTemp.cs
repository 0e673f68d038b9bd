/*
 * Holds world and player state for the current game in one XML file under data/temp. The field
 * initializers act as new-game values, for two reasons. SaveFile returns a fresh SaveTemp when no
 * file is readable. XmlSerializer also keeps an initializer whenever that element is absent from
 * an older file.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Текущее состояние мира и игрока: время суток, погода, кровать, место смерти, питомец (data/temp)
    [Serializable]
    [XmlRoot("save_temp")]
    public class SaveTemp
    {
        private const string ROOT = "save_temp";
        private const string PATH = "data/temp";

        [XmlElement("cycle")]
        public DateTime Cycle = new DateTime(2000, 1, 1, 8, 0, 0);

        [XmlElement("clouds")]
        public TOD_CloudType Clouds = TOD_CloudType.Few;
        [XmlElement("weather")]
        public TOD_WeatherType Weather = TOD_WeatherType.Clear;
        [XmlElement("timer")]
        public float timer;
        [XmlElement("is_rain_now")]
        public bool isRainNow;
        [XmlElement("change_weather")]
        public bool changeWeather = true;
        [XmlElement("count_weather")]
        public int countWeather;
        [XmlElement("rain_range_intensity")]
        public float rainRangeIntensity;
        [XmlElement("rain_intensity")]
        public float rainintensity;
        [XmlElement("rain_fog_range")]
        public float rainFogRange = 1;

        [XmlElement("die_position")]
        public SerializableVector3 diePosition;
        /// <summary>
        /// The death region stays Island_1 until another region is saved here. The bed region below
        /// works the same way.
        /// </summary>
        [XmlElement("die_region")]
        public string dieRegion = "Island_1";
        [XmlElement("bed_position")]
        public SerializableVector3 bedPosition;
        [XmlElement("bed_region")]
        public string bedRegion = "Island_1";
        // регион, где игрок был в последний раз (null - ещё не играл)
        [XmlElement("player_region")]
        public string playerRegion;

        [XmlElement("nasatoceratops_eggs")]
        public int NasatoceratopsEggCollectionCount;
        // еда в быстром слоте
        [XmlElement("fast_food")]
        public string fast_food;
        [XmlElement("player_pet")]
        public SavePlayerPet PlayerPet = new SavePlayerPet();
        [XmlElement("gift_end_time")]
        public DateTime giftEndTime;
        // навыки игрока (алтари)
        [XmlArray("skills")]
        public PlayerSkill[] skills;

        public static SaveTemp LoadFromPersistentData()
        {
            return SaveFile.Load<SaveTemp>(ROOT, PATH);
        }

        public static void SaveCurrentTemp(SaveTemp temp)
        {
            LoadSaveHelper.SaveWithBackup(ROOT, temp, PATH);
        }
    }
}
