using System.Xml.Serialization;

// Шаблон ресурса: чем добывается, сколько ударов выдерживает, что из него выпадает
[XmlType("resource")]
public class ResourcesTemplate
{
    [XmlAttribute("id")]
    public int id;
    [XmlAttribute("name")]
    public string name;
    // чем добывается (Axe, Pickaxe, Hand)
    [XmlAttribute("type")]
    public WeaponType type;
    [XmlAttribute("type_hp")]
    public ResourcesTypeHP type_hp;
    [XmlAttribute("count_min")]
    public int count_min;
    [XmlAttribute("count_max")]
    public int count_max;
    [XmlAttribute("despawn")]
    public bool despawn;
    // секунды до возрождения, 0 - не возрождается
    [XmlAttribute("respawn")]
    public long respawn;
    // урон, за который выпадает один предмет с количеством 0
    [XmlAttribute("base_value")]
    public float baseValue;
    // наборы добычи со своим шансом
    [XmlElement("list")]
    public ResourcesAddItemList[] list;
    // из них выпадает один случайный (по весу)
    [XmlElement("awards")]
    public RouletteAwardsTemplate awards;

    public RouletteAwards GetReward()
    {
        return awards != null ? awards.GetAwards(1) : null;
    }
}
