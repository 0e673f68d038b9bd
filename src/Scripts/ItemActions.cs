using System.Xml.Serialization;

// Действие предмета при использовании: какой стат и на сколько меняется
[XmlType("heal")]
public class ItemActions
{
    [XmlAttribute("stat")]
    public StatEnum stat;
    [XmlAttribute("value")]
    public float value;
}
