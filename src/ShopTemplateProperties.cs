using System.Xml.Serialization;

/// <summary>
/// Represents the XML complex type with information about properties of shop templates.
/// </summary>
[XmlTypeAttribute("properties")]
public class ShopTemplateProperties
{
  /// <summary>
  /// Gets or sets the type of view.
  /// </summary>
  [XmlAttribute("type_view")] public TypeView view;

  /// <summary>
  /// Gets or sets the icon.
  /// </summary>
  [XmlAttribute("icon")] public string icon = string.Empty;

  /// <summary>
  /// Gets or sets the name.
  /// </summary>
  [XmlAttribute("name")] public string name = string.Empty;

  /// <summary>
  /// Gets or sets the text.
  /// </summary>
  [XmlAttribute("text")] public string text = string.Empty;

  /// <summary>
  /// Gets or sets the description.
  /// </summary>
  [XmlAttribute("description")] public string description = string.Empty;
}
