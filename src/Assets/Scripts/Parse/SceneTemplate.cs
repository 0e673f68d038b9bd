/*
 * Describes one region as read from XML: flags for building, pets and weather, plus additional
 * scenes. Each AdditionalScene keeps its raw quality text and a parsed list. ConvertQualityLevels
 * must run before ContainQualityLevel; otherwise the check sees an empty list and returns false.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

// Регион: что в нём можно и какие сцены подгружаются вместе с ним
[XmlType("scene")]
public class SceneTemplate
{
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("can_build")]
    public bool canBuild;
    [XmlAttribute("use_pet")]
    public bool usePet;
    [XmlAttribute("use_weather")]
    public bool useWeather;
    [XmlElement("additional_scene")]
    public AdditionalScene[] additional_scene;

    // Дополнительная сцена, загружается при нужном качестве графики
    public class AdditionalScene
    {
        [XmlAttribute("name")]
        public string name;
        // уровни качества через запятую, например "1,2"
        [XmlAttribute("quality")]
        public string quality = string.Empty;

        /// <summary>
        /// XmlSerializer skips this field because it is private, so only ConvertQualityLevels fills
        /// it.
        /// </summary>
        private List<int> qualityLevels = new List<int>();

        public void ConvertQualityLevels()
        {
            qualityLevels.Clear();
            foreach (string level in quality.Split(','))
            {
                int value;
                // Blank or non-numeric parts are skipped. For example, "1, x,3" yields 1 and 3,
                // and an empty quality yields nothing.
                if (int.TryParse(level.Trim(), out value))
                {
                    qualityLevels.Add(value);
                }
            }
        }

        public bool ContainQualityLevel(int level)
        {
            return qualityLevels.Contains(level);
        }
    }
}
