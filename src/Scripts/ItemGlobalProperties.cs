/*
 * Holds named weapon-type lists, each with a coefficient k, read from the properties element. Each
 * lookup picks the first list whose id matches. Each list parses its type string into WeaponType
 * values once, on first use.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

[XmlTypeAttribute("properties")]
public class ItemGlobalProperties
{
    [XmlElement("type_list")]
    public ItemGlobalPropertiesList[] list;

    /// <summary>
    /// All three lookups scan list in order and return on the first id match. With no match they
    /// fall back to false, a new empty list or 0; list itself must be non-null.
    /// </summary>
    public bool ContainsInList(ItemGlobalPropertiesListType listName, WeaponType type)
    {

        foreach (var temp in list)
        {
            if (temp.id == listName)
            {
                return temp.ContainsInList(type);
            }
        }
        return false;
    }
    public List<WeaponType> GetWeaponType(ItemGlobalPropertiesListType listName)
    {

        foreach (var temp in list)
        {
            if (temp.id == listName)
            {
                return temp.GetWeaponType();
            }
        }
        return new List<WeaponType>();
    }
    public float GetK(ItemGlobalPropertiesListType listName)
    {

        foreach (var temp in list)
        {
            if (temp.id == listName)
            {
                return temp.k;
            }
        }
        return 0;
    }
}

[XmlTypeAttribute("type_list")]
public class ItemGlobalPropertiesList
{
    [XmlAttribute("id")]
    public ItemGlobalPropertiesListType id;
    [XmlAttribute("type")]
    public string type;
    [XmlAttribute("k")]
    public float k;
    /// <summary>
    /// Filled by the first ContainsInList or GetWeaponType call, so later changes to type are not
    /// seen. GetWeaponType hands out this same list object.
    /// </summary>
    private List<WeaponType> m_list;

    public bool ContainsInList(WeaponType weaponType)
    {
        if (m_list == null)
            m_list = ItemStatModify.PaseToWeaponTypeList(type);
        return m_list.Contains(weaponType);
    }
    public List<WeaponType> GetWeaponType()
    {
        if (m_list == null)
            m_list = ItemStatModify.PaseToWeaponTypeList(type);
        return m_list;
    }
}
