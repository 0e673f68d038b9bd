/*
 * Loads craft recipes from an XML text asset whose root is recipes, and looks one recipe up by
 * recipe_name.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Рецепты крафта (data/recipes)
[XmlType("recipes")]
public class RecipeCollection
{
    [XmlElement("recipe")]
    public RecipeTemplate[] Recipes;

    public static RecipeCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(RecipeCollection), new XmlRootAttribute("recipes"));
        return serializer.Deserialize(new StringReader(text.text)) as RecipeCollection;
    }

    public RecipeTemplate GetRecipe(string name)
    {
        // Searches the array in order and returns the first match, or null when no recipe has that
        // name.
        return Array.Find(Recipes, r => r.recipe_name == name);
    }
}
