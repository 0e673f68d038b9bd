using System;
using System.Xml.Serialization;

// Уровень сложности игры (сохраняется со статистикой)
[Serializable]
[XmlType("difficult")]
public class GameDifficult
{
    [XmlAttribute("value")]
    public Difficult difficult = Difficult.NORMAL;
}
