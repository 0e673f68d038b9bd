/*
 * Describes a stat bonus that applies to other items, matched either by weapon type or by item
 * name from the modify list. On first use, each check parses modify once and caches the result.
 * The list is split into entries that are WeaponType names and entries that are not.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

// Бонус предмета к статам других предметов: по типу оружия или по имени предмета
// modify - список через запятую, например "Axe,Pickaxe" или "Primal_Axe"
[XmlType("stat")]
public class ItemStatModify
{
    [XmlAttribute("name")]
    public StatEnum name;
    [XmlAttribute("value")]
    public float value;
    [XmlAttribute("modify")]
    public string modify = string.Empty;

    /// <summary>
    /// These lists are filled lazily; later changes to modify are not reparsed.
    /// </summary>
    private List<WeaponType> types;
    private List<string> names;

    public bool CanModifyType(WeaponType type)
    {
        if (types == null)
        {
            types = PaseToWeaponTypeList(modify);
        }
        return types.Contains(type);
    }

    public bool CanModifyItem(string itemName)
    {
        if (names == null)
        {
            names = PaseToStringList(modify);
        }
        return names.Contains(itemName);
    }

    // элементы списка, которые являются типами оружия
    public static List<WeaponType> PaseToWeaponTypeList(string list)
    {
        List<WeaponType> result = new List<WeaponType>();
        foreach (string part in Split(list))
        {
            // Matches enum names only and is case-sensitive, so an entry such as 3 becomes an item
            // name.
            if (Enum.IsDefined(typeof(WeaponType), part))
            {
                result.Add((WeaponType)Enum.Parse(typeof(WeaponType), part));
            }
        }
        return result;
    }

    // остальные элементы списка - имена предметов
    public static List<string> PaseToStringList(string list)
    {
        List<string> result = new List<string>();
        foreach (string part in Split(list))
        {
            if (!Enum.IsDefined(typeof(WeaponType), part))
            {
                result.Add(part);
            }
        }
        return result;
    }

    private static string[] Split(string list)
    {
        // Commas, semicolons and spaces all separate entries, and empty ones are dropped: "Axe,
        // Pickaxe" yields Axe and Pickaxe, and a null list yields nothing.
        return (list ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
