/*
 * Loads the roulette_templates XML from a Unity Resources text asset into an array of
 * RouletteAwardsTemplate. Callers can then look up one template by Currency or get a one-line
 * summary per template.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Assertions;

[XmlType("roulette_templates")]
public class RouletteCollection
{
    [XmlElement("awards")]
    public RouletteAwardsTemplate[] Awards;

    public static RouletteCollection LoadFromTextAsset(string path)
    {
        TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));

        RouletteCollection result;

        XmlSerializer serializer = new XmlSerializer(typeof(RouletteCollection), new XmlRootAttribute("roulette_templates"));

        System.IO.StringReader reader = new System.IO.StringReader(txt.text);

        result = serializer.Deserialize(reader) as RouletteCollection;

        Assert.IsNotNull(result);

        return result;
    }

    public RouletteAwardsTemplate GetAwardType(Currency type)
    {
        // Array.Find returns the first template with a matching type, or null when none matches.
        return System.Array.Find(Awards, (match) => match.type == type);
    }

    public override string ToString()
    {
        string result = string.Empty;

        // Each line is the type followed by the counts of item, money and daily entries. A null
        // array adds nothing, so its count is simply absent from the line.
        foreach (RouletteAwardsTemplate award in Awards)
        {
            result += award.type + " ";

            if (award.items != null)
            {
                result += award.items.Length + " ";
            }

            if (award.money != null)
            {
                result += award.money.Length + " ";
            }

            if (award.daily != null)
            {
                result += award.daily.Length + " ";
            }

            result += "\n";
        }

        return result;
    }
}
