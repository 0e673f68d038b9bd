/*
 * Holds the item templates and global item properties read from one XML text resource, and looks
 * templates up by name or numeric id. LoadFromTextAsset fills Properties and the Items array from
 * the root element item_templates. The lookups and ToString all scan Items, so they need a
 * successful load first. NewTestCollections writes a one-item sample file with the same serializer
 * settings.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[XmlTypeAttribute("item_templates")]
public class ItemCollection
{
    [XmlElement("properties")]
    public ItemGlobalProperties Properties;
    [XmlElement("item_template")]
    public ItemTemplate[] Items;

    /// <summary>
    /// Creates the folder persistentDataPath + "sdata" and then writes to persistentDataPath + "s"
    /// + path, so a path of "data/x.xml" lands at "sdata/x.xml" inside that folder. Passing false
    /// overwrites any existing file.
    /// </summary>
    private static void NewTestCollections(string path)
    {
        ItemCollection testCollections = new ItemCollection();
        testCollections.Items = new ItemTemplate[1];
        testCollections.Items[0] = new ItemTemplate();
        testCollections.Items[0].stats = new ItemStat[2];
        testCollections.Items[0].stats[0] = new ItemStat() { name = StatEnum.ATTACK, value = 300 };
        testCollections.Items[0].stats[1] = new ItemStat() { name = StatEnum.SPEED, value = 100 };

        XmlSerializer serializer = new XmlSerializer(typeof(ItemCollection), new XmlRootAttribute("item_templates"));
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(UnityEngine.Application.persistentDataPath + "sdata");
        if (!info.Exists)
        {
            info.Create();
        }
        System.IO.TextWriter streamWriter = new System.IO.StreamWriter(UnityEngine.Application.persistentDataPath + "s" + path, false);
        serializer.Serialize(streamWriter, testCollections);
        streamWriter.Close();

    }


    /// <summary>
    /// path is a Resources asset path without its extension. Resources.Load returns null when no
    /// asset exists there, and the .text access then throws.
    /// </summary>
    public static ItemCollection LoadFromTextAsset(string path)
    {
        UnityEngine.TextAsset itemDataXml = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path);
        XmlSerializer deserializer = new XmlSerializer(typeof(ItemCollection), new XmlRootAttribute("item_templates"));
        return deserializer.Deserialize(new System.IO.StringReader(itemDataXml.text)) as ItemCollection;
    }

    public ItemTemplate GetTemplate(string name)
    {
        // Array.Find returns the first match, or null if there is none. CompareTo is
        // culture-sensitive, whereas GetIdByName matches with the ordinal ==.
        return Array.Find(Items, r => r.itemName.CompareTo(name) == 0);
    }

    public ItemTemplate GetTemplate(int id)
    {
        return Array.Find(Items, r => r.itemId == id);
    }

    public int GetIdByName(string name)
    {
        ItemTemplate template = Array.Find(Items, r => r.itemName == name);
        // 0 means no template has that name, so it can't be told apart from a template whose id is
        // 0.
        return template != null ? template.itemId : 0;
    }

    public string GetNameById(int id)
    {
        ItemTemplate template = GetTemplate(id);
        return template != null ? template.itemName : string.Empty;
    }

    public override string ToString()
    {
        string str = string.Empty;
        foreach (var temp in Items)
        {
            string tStr = string.Empty;
            tStr += " itemId " + temp.itemId;
            tStr += " itemName " + temp.itemName;
            tStr += " slot " + temp.slot;
            tStr += " max_stack " + temp.max_stack;
            // Each action's stat text follows the count with no separator.
            tStr += " actions " + temp.actions.Length;
            foreach (var action in temp.actions)
            {
                tStr += action.stat.ToString();
            }

            str += tStr + "\n";
        }

        return str;

    }


}
