/*
 * One recipe ingredient: an item name and a count, read from XML attributes.
 */
using System.Xml.Serialization;

// Ингредиент рецепта
[XmlType("ingredient")]
public class Ingredients
{
    [XmlAttribute("name")]
    public string item_name;
    [XmlAttribute("count")]
    public int item_count;
}
