/*
 * Represents one owned item stack: a looked-up item template plus instance data (object id, count,
 * durability, equip flag) mapped to XML attributes. The three-argument constructor looks up the
 * template from its id and takes durability from the template's base value. The Update methods
 * overwrite single fields without raising events, leaving notification to the owning collection.
 * ItemFoSave flattens the stack into a SavePlayerItems record, and the localization methods build
 * display text from the template plus the current durability.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlTypeAttribute("item")]
public class PlayerItemsTemplate
{

    /// <summary>
    /// Filled by the constructor's template lookup; if the lookup fails it stays null and
    /// durability keeps its default.
    /// </summary>
    [NonSerialized, XmlElementAttribute("item_template")]
    public ItemTemplate itemInfo;

    [XmlAttributeAttribute("id")]
    public int itemObjectId;

    [XmlAttributeAttribute("count")]
    public int itemCount;

    [XmlAttributeAttribute("durability")]
    public int itemDurability;

    [XmlAttributeAttribute("equipped")]
    public bool isEquipped;

    public PlayerItemsTemplate()
    {
    }

    /// <summary>
    /// Every new instance starts unequipped, whatever the caller intends.
    /// </summary>
    public PlayerItemsTemplate(int itemObjectId, int itemTemplateId, int itemCount)
    {
        this.itemObjectId = itemObjectId;
        this.itemCount = itemCount;
        isEquipped = false;
        itemInfo = ParseObjects.instance.items.GetTemplate(itemTemplateId);
        if (itemInfo != null)
        {
            itemDurability = itemInfo.durability;
        }
    }

    public override String ToString()
    {
        String message = string.Empty;
        message += "\n itemInfo: " + itemInfo.ToString();
        message += "\n itemObjectId: " + itemObjectId;
        message += "\n itemCount: " + itemCount;
        message += "\n itemDurability: " + itemDurability;
        message += "\n isEquipped: " + isEquipped;
        return message;
    }

    public void UpdateItem(int itemCount, int itemDurability, bool isEquipped)
    {
        this.itemCount = itemCount;
        this.itemDurability = itemDurability;
        this.isEquipped = isEquipped;
    }
    public void UpdateItemCount(int itemCount)
    {
        this.itemCount = itemCount;
    }
    public void UpdateItemDurability(int itemDurability)
    {
        this.itemDurability = itemDurability;
    }

    public void UpdateItemEquipped(bool isEquipped)
    {
        this.isEquipped = isEquipped;
    }

    #region Serialization
    /// <summary>
    /// isEquipped is always saved as false, and the template id is read from itemInfo, which must
    /// be set.
    /// </summary>
    public SavePlayerItems ItemFoSave()
    {
        SavePlayerItems resultItem = new SavePlayerItems();
        resultItem.itemTemplateId = itemInfo.itemId;
        resultItem.itemObjectId = itemObjectId;
        resultItem.itemCount = itemCount;
        resultItem.itemDurability = itemDurability;
        resultItem.isEquipped = false;
        return resultItem;
    }
    #endregion

    #region Text
    /// <summary>
    /// Получить текст описания
    /// </summary>
    public string GetDurabilityLocalization()
    {
        return itemInfo.GetDurabilityLocalization(itemDurability);
    }
    /// <summary>
    /// Получить полный текст описания
    /// </summary>
    public string GetInfoLocalization()
    {
        // Joins description, actions, stats and durability text; Trim removes the whitespace
        // around the result, including a trailing newline when the later parts are empty.
        String message = itemInfo.GetDescriptionLocalization() + "\n";
        message += itemInfo.GetActionsLocalization();
        message += itemInfo.GetStatsLocalization();
        message += GetDurabilityLocalization();
        message = message.Trim();
        return message;
    }
    #endregion

    /// <summary>
    /// Shallow copy: the template reference is shared and the instance fields are copied, so
    /// changing the clone's count leaves the original alone.
    /// </summary>
    public PlayerItemsTemplate Clone()
    {
        return new PlayerItemsTemplate()
        {
            itemInfo = this.itemInfo,
            itemObjectId = this.itemObjectId,
            itemCount = this.itemCount,
            itemDurability = this.itemDurability,
            isEquipped = this.isEquipped
        };
    }

    /// <summary>
    /// Equipped sorts first: equipped against unequipped gives -1, the reverse gives 1, and the
    /// same flag gives 0.
    /// </summary>
    public int CompareTo(PlayerItemsTemplate other)
    {
        if (this.isEquipped == other.isEquipped)
            return 0;
        else if (this.isEquipped)
            return -1;
        else
            return 1;
    }
}
