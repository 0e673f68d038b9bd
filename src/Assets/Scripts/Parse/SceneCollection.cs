/*
 * Loads region settings from an XML text asset whose root is scenes. GetScene returns the first
 * entry with an equal name, or null when none matches.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Регионы игры и их настройки (data/scenes)
[XmlType("scenes")]
public class SceneCollection
{
    [XmlElement("scene")]
    public SceneTemplate[] Scenes;

    public static SceneCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(SceneCollection), new XmlRootAttribute("scenes"));
        return serializer.Deserialize(new StringReader(text.text)) as SceneCollection;
    }

    public SceneTemplate GetScene(string name)
    {
        return Array.Find(Scenes, r => r.name == name);
    }
}
