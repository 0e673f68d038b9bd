using System.Xml.Serialization;

// Рецепт: что получается, сколько, где крафтится и из чего
[XmlType("recipe")]
public class RecipeTemplate
{
    [XmlAttribute("name")]
    public string recipe_name;
    [XmlAttribute("count")]
    public int product_item_count = 1;
    // тип места крафта (Bonfire, Tannery...), пусто - в руках
    [XmlAttribute("place")]
    public string place = string.Empty;
    [XmlElement("ingredient")]
    public Ingredients[] ingredient;
}
