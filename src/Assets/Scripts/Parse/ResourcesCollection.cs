/*
 * Loads the map resource templates from an XML text asset whose root is resources, and finds one
 * template by its numeric id.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Ресурсы на карте: деревья, кусты, камни (data/resources)
[XmlType("resources")]
public class ResourcesCollection
{
    [XmlElement("resource")]
    public ResourcesTemplate[] Resources;

    public static ResourcesCollection LoadFromTextAsset(string path)
    {
        // The name is fully qualified because, inside this class, the field named Resources hides
        // UnityEngine.Resources.
        TextAsset text = UnityEngine.Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(ResourcesCollection), new XmlRootAttribute("resources"));
        return serializer.Deserialize(new StringReader(text.text)) as ResourcesCollection;
    }

    // по типу объекта на карте (UniqueObject.typeId)
    public ResourcesTemplate GetResource(int id)
    {
        // Returns the first template whose id matches, or null if none does.
        return Array.Find(Resources, r => r.id == id);
    }
}
