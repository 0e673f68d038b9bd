using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Represents the XML complex type with information about shop templates.
/// </summary>
[XmlTypeAttribute("shop_templates")]
public class ShopCollection
{
  /// <summary>
  /// Gets or sets the shop template.
  /// </summary>
  [XmlElement("shop_template")]
  public ShopTemplate[] Templates;

  #region methods

  /// <summary>
  /// Load file and create ShopCollection.
  /// </summary>
  public static ShopCollection LoadFromTextAsset(string path)
  {
    // The path is a Resources path without extension. The XML root element must be named
    // shop_templates.
    TextAsset text = Resources.Load<TextAsset>(path);
    XmlSerializer serializer = new XmlSerializer(typeof(ShopCollection), new XmlRootAttribute("shop_templates"));
    return serializer.Deserialize(new StringReader(text.text)) as ShopCollection;
  }

  /// <summary>
  /// Gets all action templates with the type.
  /// </summary>
  /// <param name="type">The type.</param>
  public List<ShopTemplate> GetTemplatesType(ShopItemType type)
  {
    List<ShopTemplate> newList = new List<ShopTemplate>();
    foreach (ShopTemplate t in Templates)
    {
      if (t.type == type)
      {
        // Templates marked isIgnore are returned only in debug builds.
        if (BuildSettings.isDebug || !t.isIgnore)
        {
          newList.Add(t);
        }
      }
    }
    return newList;
  }

  /// <summary>
  /// The category filter is applied on top of the type filter, so ignored templates stay excluded
  /// outside debug builds here too.
  /// </summary>
  public List<ShopTemplate> GetTemplatesType(ShopItemType type, ShopCategory category)
  {
    List<ShopTemplate> list = GetTemplatesType(type);
    return list.FindAll(r => r.Category.CompareTo(category) == 0);
  }

  /// <summary>
  /// Gets all templates with the cost in such a currency.
  /// </summary>
  /// <param name="currency">The currency.</param>
  public ShopTemplate[] GetTemplatesFrom(Currency currency)
  {
    // Unlike GetTemplatesType, this and GetTemplate do not skip isIgnore templates.
    return Array.FindAll(Templates, match => match.currency == currency);
  }

  /// <summary>
  /// Gets the shop template by name.
  /// </summary>
  /// <param name="name">The name.</param>
  public ShopTemplate GetTemplate(string name)
  {
    // This returns the first template with that name in file order, or null when none matches.
    return Array.Find(Templates, item => item.name == name);
  }

  /// <summary>
  /// Gets the template with item.
  /// </summary>
  /// <param name="item_name">Name of the item.</param>
  public ShopTemplate GetTemplateWithItem(string item_name)
  {
    // Only ITEM templates are searched, in file order. The first template containing the item
    // wins, even if later ones also contain it.
    List<ShopTemplate> shop_items = GetTemplatesType(ShopItemType.ITEM);
    for (int i = 0, j = shop_items.Count; i < j; i++)
    {
      for (int u = 0, v = shop_items[i].items.Length; u < v; u++)
      {
        if (shop_items[i].items[u].name.CompareTo(item_name) == 0)
        {
          return shop_items[i];
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Gets the template with item count.
  /// </summary>
  public ShopTemplate GetTemplateWithItemCount(string item_name, int minCount)
  {
    List<ShopTemplate> shop_items = GetTemplatesType(ShopItemType.ITEM);
    for (int i = 0, j = shop_items.Count; i < j; i++)
    {
      for (int u = 0, v = shop_items[i].items.Length; u < v; u++)
      {
        // The first ITEM template offering at least minCount of the item wins. Example: with
        // minCount 5, an entry of amount 3 is skipped.
        if (shop_items[i].items[u].name.CompareTo(item_name) == 0 && shop_items[i].items[u].amount >= minCount)
        {
          return shop_items[i];
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Determines whether this instance has item in list.
  /// </summary>
  /// <param name="item_name">Name of the item.</param>
  public bool HasItem(string item_name)
  {
    return !(GetTemplateWithItem(item_name) == null);
  }

  /// <summary>
  /// Prints the array.
  /// </summary>
  public void PrintArray()
  {
    // This is a debug dump of every template, ignored ones included.
    Debug.Log("ShopCollection Count:" + Templates.Length);
    foreach (ShopTemplate t in Templates)
    {
      string s = string.Empty;
      s += " name " + t.name;
      s += " type " + t.type;
      s += " cost " + t.cost;
      s += " icon " + t.properties.icon;
      Debug.Log(s);
    }
  }

  #endregion
}
