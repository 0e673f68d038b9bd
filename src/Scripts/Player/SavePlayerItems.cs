/*
 * Holds one item as XML attributes for saving. The item is keyed by template id and carries object
 * id, count, durability and an equipped flag. Its name is looked up from the template id on every
 * read. ToString prints name, count and durability.
 */
using System;
using System.Xml.Serialization;

// Предмет в виде для сохранения (сундуки, ящики, выпавшие предметы)
[Serializable]
[XmlType("save_item")]
public class SavePlayerItems
{
    [XmlAttribute("template_id")]
    public int itemTemplateId;

    [XmlAttribute("id")]
    public int itemObjectId;

    [XmlAttribute("count")]
    public int itemCount;

    [XmlAttribute("durability")]
    public int itemDurability;

    [XmlAttribute("equipped")]
    public bool isEquipped;

    public SavePlayerItems()
    {
    }

    // копия предмета с другим количеством
    public SavePlayerItems(SavePlayerItems item, int count)
    {
        itemTemplateId = item.itemTemplateId;
        itemObjectId = item.itemObjectId;
        // Only the count changes; the object id is copied too, so the copy and the source share
        // it.
        itemCount = count;
        itemDurability = item.itemDurability;
        isEquipped = item.isEquipped;
    }

    public string itemName
    {
        get { return ParseObjects.instance.items.GetNameById(itemTemplateId); }
    }

    public override string ToString()
    {
        // Example output: "Stone x3 (50)".
        return string.Format("{0} x{1} ({2})", itemName, itemCount, itemDurability);
    }
}
