/*
 * Describes one NPC as read from data XML: id and name attributes, tame, stats, properties and ai
 * child elements each held in a nested class, and a list of loot entries. The initializers create
 * the nested objects, so they are not null when their element is missing, while list stays null.
 * The name is also the key for localization text and icons.
 */
using System.Xml.Serialization;
using UnityEngine;

// Шаблон животного: приручение, статы, поведение и добыча
[XmlType("npc")]
public class NPCTemplate
{
    [XmlAttribute("id")]
    public int npc_id;
    [XmlAttribute("name")]
    public string name;
    [XmlElement("tame")]
    public NPCTame tame = new NPCTame();
    [XmlElement("stats")]
    public NPCStats stats = new NPCStats();
    [XmlElement("properties")]
    public NPCProperties properties = new NPCProperties();
    [XmlElement("ai")]
    public NPCAI ai = new NPCAI();
    [XmlElement("list")]
    public ResourcesAddItemList[] list;

    public string GetNameLocalization()
    {
        // Example: name Bear looks up #Bear, and GetInfoLocalization looks up #BearInfo.
        return Localization.GetText("#" + name);
    }

    public string GetInfoLocalization()
    {
        return Localization.GetText("#" + name + "Info");
    }

    public Sprite GetIcon()
    {
        return MyLoad.GetIcon(name, false);
    }

    public Sprite GetColorSprite(NPCColorEnum color)
    {
        // The colour's enum name is appended to the NPC name after an underscore.
        return MyLoad.GetIcon(name + "_" + color, false);
    }

    // Приручение: сколько яиц нужно (0 - не приручается), где живёт, что умеет
    public class NPCTame
    {
        [XmlAttribute("count")]
        public int count;
        // шанс выпадения яйца при убийстве, %
        [XmlAttribute("egg_chance")]
        public float egg_chance;
        [XmlAttribute("can_underwater")]
        public bool canUnderwater;
        [XmlAttribute("can_swim")]
        public bool canSwim;
        [XmlAttribute("can_bottom")]
        public bool canBottom;
        [XmlAttribute("can_fly")]
        public bool can_fly;
        /// <summary>
        /// This defaults to true when the attribute is absent, while the other abilities default to
        /// false.
        /// </summary>
        [XmlAttribute("can_attack")]
        public bool can_attack = true;
    }

    public class NPCStats
    {
        [XmlAttribute("max_hp")]
        public float max_hp;
        [XmlAttribute("attack")]
        public float attack;
        [XmlAttribute("walk_speed")]
        public float walk_speed;
        [XmlAttribute("run_speed")]
        public float run_speed;
        [XmlAttribute("fly_speed")]
        public float fly_speed;
        [XmlAttribute("walk_speed_anim_coef")]
        public float walk_speed_anim_coef = 1;
    }

    public class NPCProperties
    {
        [XmlAttribute("stopping_distance")]
        public float stopping_distance;
        [XmlAttribute("spawn_radius")]
        public float spawn_radius;
        [XmlAttribute("danger_distance")]
        public float danger_distance;
        // секунды до возрождения после убийства, 0 - не возрождается
        [XmlAttribute("respawn")]
        public long respawn;
    }

    public class NPCAI
    {
        /// <summary>
        /// Defaults to the first enum member, AGGRESSIVE, when the attribute is absent.
        /// </summary>
        [XmlAttribute("type")]
        public NPCAIEnum type;
    }
}
