/*
 * Reads the essence list from an XML text asset in Resources and filters it by reward source.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

// Эссенции (data/essenses)
[XmlRoot("essences")]
public class EssencesCollection
{
    [XmlElement("essence")]
    public EssenceTemplate[] Essences = new EssenceTemplate[0];

    public static EssencesCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(EssencesCollection));
        // A missing asset leaves text null and this line throws.
        return serializer.Deserialize(new StringReader(text.text)) as EssencesCollection;
    }

    public List<EssenceTemplate> GetEssences(EssenceSourceEnum source)
    {
        // Returns a new list in file order each call.
        return Essences.Where(x => x.source == source).ToList();
    }
}
