using System;
using System.Xml.Serialization;

public abstract class ShopTemplateAction
{
  [XmlAttribute("name")] public string name;

  [XmlAttribute("int_number")] public int IntervalNumber;

  /// <summary>
  /// XmlSerializer cannot write a nullable value type as an attribute. Weight is skipped and
  /// round-tripped through WeightXml instead.
  /// </summary>
  [XmlIgnore] public float? Weight;
  /// <summary>
  /// Invariant culture keeps "0.5" parsing the same on every device locale. A missing or empty
  /// attribute gives null. Non-numeric text throws during deserialization.
  /// </summary>
  [XmlAttribute("weight")] public string WeightXml { get { return Weight?.ToString(System.Globalization.CultureInfo.InvariantCulture); } set { Weight = string.IsNullOrEmpty(value) ? (float?)null : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); } }

  /// <summary>
  /// Bonus has no XML attribute, so XmlSerializer reads it from a child element named Bonus.
  /// </summary>
  public bool Bonus;

  /// <summary>
  /// XmlSerializer needs a parameterless constructor on every serialized type. The ones below exist
  /// for the same reason.
  /// </summary>
  protected ShopTemplateAction()
  {
  }

  protected ShopTemplateAction(string name, bool bonus = false)
  {
    this.name = name;
    this.Bonus = bonus;
  }
}

/// <summary>
/// Represents the XML complex type with information about the shop template actions with items.
/// </summary>
[XmlTypeAttribute("add_item")]
public class ShopTemplateActionsItems : ShopTemplateAction
{
  [NonSerialized] private ItemTemplate _itemInfo;
  [XmlIgnore] public int? InStock;
  /// <summary>
  /// A missing or empty in_stock gives null. Otherwise the text must be an integer, parsed with the
  /// current culture.
  /// </summary>
  [XmlAttribute("in_stock")] public string InStockXml { get { return InStock?.ToString(); } set { InStock = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value); } }

  /// <summary>
  /// Gets or sets the amount.
  /// </summary>
  [XmlAttribute("amount")] public int amount = 1;

  public ShopTemplateActionsItems()
  {
  }

  public ShopTemplateActionsItems(string name, int amount, bool bonus = false) : base(name, bonus)
  {
    this.amount = amount;
  }

  /// <summary>
  /// Gets the item info.
  /// </summary>
  public ItemTemplate itemInfo
  {
    get
    {
      // The template is looked up on first access and cached. A failed lookup leaves null, so it
      // is retried on every later access.
      if (_itemInfo == null)
      {
        _itemInfo = ParseObjects.instance.items.GetTemplate(name);
      }

      return _itemInfo;
    }
    set { _itemInfo = value; }
  }

  public override string ToString()
  {
    // A null Weight prints as an empty field.
    return String.Format("{0} {1} {2}", this.name, this.amount, this.Weight);
  }
}

/// <summary>
/// Represents the XML complex type with information about the shop template actions with money.
/// </summary>
[XmlTypeAttribute("add_money")]
public class ShopTemplateActionsMoney : ShopTemplateAction
{
  /// <summary>
  /// Gets or sets the currency.
  /// </summary>
  [XmlAttribute("currency")] public Currency currency;

  /// <summary>
  /// Gets or sets the amount.
  /// </summary>
  [XmlAttribute("amount")] public int amount;

  [XmlIgnore] public int? InStock;
  [XmlAttribute("in_stock")] public string InStockXml { get { return InStock?.ToString(); } set { InStock = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value); } }

  public ShopTemplateActionsMoney()
  {
  }

  public ShopTemplateActionsMoney(string name, Currency currency, int amount, bool bonus = false) : base(name, bonus)
  {
    this.currency = currency;
    this.amount = amount;
  }

  public override string ToString()
  {
    return String.Format("{0} {1} {2} {3}", name, currency, amount, Weight);
  }
}

/// <summary>
/// Represents the XML complex type with information about the shop template actions with pets.
/// </summary>
[XmlTypeAttribute("add_pet")]
public class ShopTemplateActionsPet : ShopTemplateAction
{
  /// <summary>
  /// Gets or sets the type.
  /// </summary>
  [XmlAttribute("color")] public NPCColorEnum color;

  [XmlIgnore] public int? InStock;
  [XmlAttribute("in_stock")] public string InStockXml { get { return InStock?.ToString(); } set { InStock = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value); } }

  public ShopTemplateActionsPet()
  {
  }

  public ShopTemplateActionsPet(string name, NPCColorEnum color, bool bonus = false) : base(name, bonus)
  {
    this.color = color;
  }
}

/// <summary>
/// Represents the XML complex type with information about the shop template actions with special purchases.
/// </summary>
[XmlTypeAttribute("add_special")]
public class ShopTemplateActionsSpecial : ShopTemplateAction
{
  /// <summary>
  /// Gets or sets the special name.
  /// </summary>
  [XmlAttribute("special")] public string special;

  [XmlAttribute("is_active")] public bool is_active;
}
