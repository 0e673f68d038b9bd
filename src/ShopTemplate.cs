using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Represents the XML complex type with information about the shop templates.
/// </summary>
[XmlTypeAttribute("shop_template")]
public class ShopTemplate
{
  /// <summary>
  /// Gets or sets the category.
  /// </summary>
  [XmlAttribute("category")] public ShopCategory Category;

  /// <summary>
  /// Gets or sets the shop template name.
  /// </summary>
  [XmlAttribute("name")] public string name = string.Empty;

  /// <summary>
  /// Gets or sets the shop template type.
  /// </summary>
  [XmlAttribute("type")] public ShopItemType type;

  /// <summary>
  /// Gets or sets the shop template currency.
  /// </summary>
  [XmlAttribute("currency")] public Currency currency;

  /// <summary>
  /// Gets or sets the shop template conduct.
  /// </summary>
  [XmlAttribute("conduct")] public Conduct conduct;

  /// <summary>
  /// Gets or sets the shop template time.
  /// </summary>
  [XmlAttribute("time")] public float time;

  /// <summary>
  /// Gets or sets the cost.
  /// </summary>
  [XmlAttribute("cost")] public float cost;

  /// <summary>
  /// Gets or sets the is ignore.
  /// </summary>
  [XmlAttribute("isIgnore")] public bool isIgnore;

  /// <summary>
  /// This flag and isEggMap select which Balance flag IsSpeсialActive reports.
  /// </summary>
  [XmlAttribute("isnoads")] public bool isNoAds;

  [XmlAttribute("iseggmap")] public bool isEggMap;

  [XmlAttribute("ribbon")] public ShopRibbon ribbon;

  /// <summary>
  /// Gets or sets the actions with items.
  /// </summary>
  [XmlElement("add_item")] public ShopTemplateActionsItems[] items = new ShopTemplateActionsItems[0];

  /// <summary>
  /// Gets or sets the actions with money.
  /// </summary>
  [XmlElement("add_money")] public ShopTemplateActionsMoney[] money = new ShopTemplateActionsMoney[0];

  /// <summary>
  /// Gets or sets the actions with pets.
  /// </summary>
  [XmlElement("add_pet")] public ShopTemplateActionsPet[] pet = new ShopTemplateActionsPet[0];

  /// <summary>
  /// Gets or sets the actions with special.
  /// </summary>
  [XmlElement("add_special")] public ShopTemplateActionsSpecial[] special = new ShopTemplateActionsSpecial[0];

  /// <summary>
  /// This field has no XML attribute, so it is read from a child element named "properties".
  /// </summary>
  public ShopTemplateProperties properties;

  #region methods

  public Sprite GetShopIcon()
  {
    return MyLoad.sprite("UI/Shop/" + properties.icon);
  }

  /// <summary>
  /// Gets the icon.
  /// </summary>
  /// <returns>The icon.</returns>
  public Sprite GetIcon()
  {
    // A single-item template shows that item's icon and gives null if the item name has no
    // template. Bundles use the icon from properties.
    if (items.Length == 1)
    {
      ItemTemplate item = ParseObjects.instance.items.GetTemplate(items[0].name);
      return item == null ? null : item.GetIcon();
    }

    return MyLoad.GetIcon(properties.icon);
  }

  /// <summary>
  /// Gets the name.
  /// </summary>
  /// <returns>The name.</returns>
  public string GetName()
  {
    // This requires the single item's name to resolve to an item template. The same holds for the
    // three methods below.
    if (items.Length == 1)
    {
      ItemTemplate item = ParseObjects.instance.items.GetTemplate(items[0].name);
      return item.GetNameLocalization();
    }

    return Localization.GetText(properties.name);
  }

  /// <summary>
  /// Gets the name without the localization.
  /// </summary>
  /// <returns>The name without the localization.</returns>    
  public string GetNameNotLocalization()
  {
    if (items.Length == 1)
    {
      ItemTemplate item = ParseObjects.instance.items.GetTemplate(items[0].name);
      return item.itemName;
    }

    return properties.name;
  }

  /// <summary>
  /// Gets the description.
  /// </summary>
  /// <returns>The description.</returns>
  public string GetDescription()
  {
    if (items.Length == 1)
    {
      ItemTemplate item = ParseObjects.instance.items.GetTemplate(items[0].name);
      return item.GetDescriptionLocalization();
    }

    return Localization.GetText(properties.description);
  }

  public string GetItemDescription() {
    if (items.Length == 1)
    {
      ItemTemplate item = ParseObjects.instance.items.GetTemplate(items[0].name);
      // Equipable items show their stats and durability instead of their description text.
      if (item.is_for_equip) {
        string res = string.Empty;
        res += item.GetStatsLocalization();
        res += item.GetDurabilityLocalization();
        return res;
      }

      return item.GetDescriptionLocalization();
    }

    return Localization.GetText(properties.description);
  }

  /// <summary>
  /// Gets the count.
  /// </summary>
  /// <returns>The count.</returns>
  public int GetCount()
  {
    // A single-item template reports that item's amount. Every other template counts as 1.
    if (items.Length == 1)
    {
      return items[0].amount;
    }

    return 1;
  }

  public int GetItemsCount()
  {
    return items.Length;
  }

  public bool CanAddInOfferList() {
    // An egg-map offer is hidden once Balance.eggMap is set or the egg collection is complete.
    if (this.isEggMap) {
      if (Balance.eggMap || CollectingController.instance.NasatoceratopsEgg.IsComplete()) {
        return false;
      }
    }

    return true;
  }

  public bool IsSpeсialActive() {
    // isNoAds is checked first, so a template with both flags reports only Balance.noAds.
    if (isNoAds) {
      return Balance.noAds;
    }
    if (isEggMap) {
      return Balance.eggMap;
    }

    return false;
  } 

  #endregion
}
