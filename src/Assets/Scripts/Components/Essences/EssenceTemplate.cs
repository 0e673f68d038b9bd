using System.Xml.Serialization;

// Эссенция: пока предмет name лежит в инвентаре, награды из source больше на долю bonus (не меньше 1)
[XmlType("essence")]
public class EssenceTemplate
{
    [XmlAttribute("name")]
    public string name;

    [XmlAttribute("source")]
    public EssenceSourceEnum source;

    [XmlAttribute("bonus")]
    public float bonus;
}
