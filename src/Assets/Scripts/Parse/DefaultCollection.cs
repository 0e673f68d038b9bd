using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Значения по умолчанию для игрока и игры (data/default_value)
[XmlType("default_value")]
public class DefaultCollection
{
    // минуты между автосохранениями
    public float SAVE_INTERVAL;
    public float DEFAULT_HP;
    public float DEFAULT_FOOD;
    public float DEFAULT_OXYGEN;
    public float DEFAULT_ATTACK;
    // мсек на удар
    public float DEFAULT_ATTACK_SPEED;
    public float DEFAULT_ATTACK_RANGE;
    public float DEFAULT_DEFENSE;
    // мсек на сбор ресурса
    public float RESOURCE_COLLECT_SPEED;
    // множители прочности брони и оружия
    public float ArmorK;
    public float WeaponK;
    // секунды показа предложения "без рекламы"
    public float ADS_TIMER;
    public float ADS_TIMER_SHOW;

    public static DefaultCollection LoadFromTextAsset(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(DefaultCollection), new XmlRootAttribute("default_value"));
        return serializer.Deserialize(new StringReader(text.text)) as DefaultCollection;
    }
}
