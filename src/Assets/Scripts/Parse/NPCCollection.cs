/*
 * Loads every NPC template from a text asset in Resources. It then looks templates up by name, by
 * id, or by whether they can be tamed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Животные и динозавры (data/npcs)
[XmlType("npcs")]
public class NPCCollection
{
    [XmlElement("npc")]
    public NPCTemplate[] NPCs;

    public static NPCCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(NPCCollection), new XmlRootAttribute("npcs"));
        return serializer.Deserialize(new StringReader(text.text)) as NPCCollection;
    }

    public NPCTemplate GetTemplateByName(string name)
    {
        // Array.Find returns the first match, or null when nothing matches. The same holds for the
        // id lookup below.
        return Array.Find(NPCs, r => r.name == name);
    }

    public NPCTemplate GetTemplateById(int id)
    {
        return Array.Find(NPCs, r => r.npc_id == id);
    }

    // кого можно приручить
    public List<NPCTemplate> GetTame()
    {
        // A template counts as tameable when its tame count is above zero.
        return new List<NPCTemplate>(Array.FindAll(NPCs, r => r.tame.count > 0));
    }
}
