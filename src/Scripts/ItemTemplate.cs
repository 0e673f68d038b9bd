/*
 * Describes one item type as read from XML and turns it into display text and an icon. Its arrays
 * default to empty, so the loops still run safely when an element is absent from the XML.
 * Durability is scaled through the armor or weapon lists in the global item properties, reached
 * via ParseObjects.instance. Each localization method builds one section of text, and
 * GetInfoLocalization joins them in a fixed order.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

[XmlTypeAttribute("item_template")]
public class ItemTemplate
{
    [XmlAttribute("item_id")]
    public int itemId;
    [XmlAttribute("remove_type")]
    public bool remove_type = true;
    [XmlAttribute("name")]
    public string itemName;
    [XmlAttribute("slot")]
    public EquipedSlot slot;
    [XmlAttribute("type")]
    public WeaponType type;
    [XmlAttribute("max_stack")]
    public int max_stack;
    [XmlElement("properties")]
    public ItemProperties properties = new ItemProperties();
    [XmlArray("stats")]
    [XmlArrayItem("stat")]
    public ItemStat[] stats = new ItemStat[0];
    [XmlArray("extra")]
    [XmlArrayItem("stat")]
    public ItemStatModify[] stats_modify = new ItemStatModify[0];
    [XmlArray("actions")]
    [XmlArrayItem("heal")]
    public ItemActions[] actions = new ItemActions[0];
    [XmlAttribute("durability")]
    public int m_durability;
    public static Dictionary<ItemInventoryType, List<WeaponType>> ItemInventoryCategory;
    /// <summary>
    /// Armor is checked first, so a type in both lists gets ArmorK. A type in neither list gets 1.
    /// </summary>
    public float durabilityMultiK
    {
        get
        {
            if (ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, type))
                return ParseObjects.instance.defaultValue.ArmorK;
            if (ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.weapon, type))
                return ParseObjects.instance.defaultValue.WeaponK;
            return 1;
        }
    }
    /// <summary>
    /// The cast truncates: m_durability 100 with a multiplier of 1.5 gives 150, and with 0.33 gives
    /// 33.
    /// </summary>
    public int durability { get { return (int)(m_durability * durabilityMultiK); } }
    public override string ToString()
    {
        string str = string.Empty;
        str += "\n itemId: " + itemId;
        str += "\n itemName: " + itemName;
        str += "\n slot: " + slot;
        str += "\n type: " + type;
        str += "\n max_stack: " + max_stack;
        str += "\n max_stack: " + max_stack;
        str += "\n m_durability: " + m_durability;
        str += "\n durabilityMultiK: " + durabilityMultiK;
        str += "\n durability: " + durability;
        return str;
    }
    public float getStatValue(StatEnum name)
    {
        // The first stat with that name wins. A miss makes ?. yield null, and ?? turns that into
        // 0.
        return Array.Find(stats, r => r.name == name)?.value ?? 0;
    }
    public string GetNameLocalization()
    {
        return Localization.GetText("#GameIcon" + itemName + "Info");
    }
    public string GetDescriptionLocalization()
    {
        return Localization.GetText("#GameIcon" + itemName + "Info2");
    }
    public string GetActionsLocalization()
    {
        var text = string.Empty;
        foreach (var temp in actions)
        {
            // Only actions with a positive value are listed.
            if (temp.value > 0)
            {
                text += Localization.GetText("#Stat_" + temp.stat) + " +" + temp.value + "\n";
            }
        }

        return text;
    }
    public string GetStatsLocalization()
    {
        var text = string.Empty;
        var ignoreStats = new List<StatEnum>() { StatEnum.RANGE, StatEnum.SPEED };

        foreach (var stat in stats)
        {

            // Non-positive values are skipped, as are RANGE and SPEED.
            if (stat.value > 0 && !ignoreStats.Contains(stat.name))
            {
                // Values up to 1 are shown as fractions: 0.25 becomes "25%" and 1 becomes "100%",
                // while 5 stays "5".
                string valueText = stat.value <= 1 ? string.Format("{0}%", stat.value * 100) : string.Format("{0}", stat.value);

                text += Localization.GetText("#Stat_" + stat.name.ToString()) + " " + valueText + "\n";
            }

        }
        return text + GetExtraLocalization();

    }
    public string GetExtraLocalization()
    {
        var text = string.Empty;
        var ignoreStats = new List<StatEnum>() { StatEnum.RANGE, StatEnum.SPEED };
        foreach (var stat in stats_modify)
        {

            if (stat.value > 0 && !ignoreStats.Contains(stat.name))
            {
                string valueText = stat.value <= 1 ? string.Format("{0}%", stat.value * 100) : string.Format("{0}", stat.value);
                text += Localization.GetText("#Stat_" + stat.name.ToString()) + " " + valueText;
                var extraText = string.Empty;

                // The same modify string is parsed twice, once as weapon types and once as item
                // names. Each item name is resolved through the loaded item collection, so it must
                // match a template name.
                var typeList = ItemStatModify.PaseToWeaponTypeList(stat.modify);
                if (typeList.Count > 0)
                {
                    for (var i = 0; i < typeList.Count; i++)
                    {
                        if (i != 0) extraText += ", ";
                        var type = typeList[i];
                        extraText += Localization.GetText("#ItemType_" + type.ToString());
                    }
                }
                var stringList = ItemStatModify.PaseToStringList(stat.modify);
                if (stringList.Count > 0)
                {
                    for (var i = 0; i < stringList.Count; i++)
                    {
                        if (i != 0) extraText += ", ";
                        var type = ParseObjects.instance.items.GetTemplate(stringList[i]).GetNameLocalization();
                        extraText += type;
                    }
                }
                // Parentheses are added only when something was listed, so a stat with no targets
                // ends right after its value.
                if (extraText.Length > 0)
                {
                    extraText = " (" + extraText + ")";
                }
                text += extraText + "\n";
            }

        }
        return text;

    }
    public string GetDurabilityLocalization()
    {
        // Shows the unscaled m_durability. When it is 0 or less, equippable items show the
        // not-destroyed text and inventory-only items show nothing.
        if (m_durability > 0)
        {
            return string.Format("{0} {1}", Localization.GetText("#GameDurability"), m_durability);
        }else
        {
            return is_for_equip ? Localization.GetText("#GameDurabilityNotDestroy") : string.Empty;
        }
    }
    public string GetDurabilityLocalization(int itemDurability)
    {
        if (m_durability > 0)
        {
            // Converts the live, scaled value back to base units. With itemDurability 75, a
            // multiplier of 1.5 and m_durability 100, it shows 50/100.
            return string.Format("{0} {1}/{2}", Localization.GetText("#GameDurability"), (int)(itemDurability / durabilityMultiK), m_durability);
        }
        else
        {
            return is_for_equip ? Localization.GetText("#GameDurabilityNotDestroy") : string.Empty;
        }
    }

    public string GetInfoLocalization()
    {
        var text = this.GetDescriptionLocalization() + "\n";
        text += this.GetActionsLocalization();
        text += this.GetStatsLocalization();
        text += this.GetDurabilityLocalization();
        // Trim removes the trailing newline left by the sections, and the leading one when the
        // description is empty.
        text = text.Trim();
        return text;
    }
    private Sprite _icon;
    public Sprite GetIcon()
    {
        // The icon is cached after the first non-null load. A null result is retried on the next
        // call.
        if (_icon == null)
        {
            string path = itemName;
            this._icon = MyLoad.GetIcon(path, false);
        }

        return this._icon;
    }
    public bool forShooting { get { return type == WeaponType.Bow; } }
    public bool is_for_equip { get { return slot != EquipedSlot.Inventory; } }

}




public class ItemProperties
{
    [XmlAttribute("is_for_building")]
    public bool is_for_build;
    [XmlAttribute("is_for_use")]
    public bool is_for_use;
    [XmlAttribute("despawn_time")]
    public long despawn_time;
}

public class ItemStat
{
    [XmlAttribute("name")]
    public StatEnum name;
    [XmlAttribute("value")]
    public float value;

}
