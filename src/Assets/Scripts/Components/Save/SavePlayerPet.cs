/*
 * Copies the active pet's state into an XML snapshot and back. The PlayerPet constructor fills the
 * fields, and GetPet builds a new PlayerPet from them. Scalar values become attributes, and
 * position and rotation become child elements.
 */
using System;
using System.Xml.Serialization;

// Активный питомец для сохранения
[Serializable]
[XmlType("player_pet")]
public class SavePlayerPet
{
    [XmlAttribute("id")]
    public int id;
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("color")]
    public NPCColorEnum color;
    [XmlAttribute("hp")]
    public float HP;
    [XmlAttribute("type")]
    public PlayerPetType type = PlayerPetType.GUARD;
    [XmlAttribute("riding")]
    public bool isRiding;
    [XmlElement("position")]
    public SerializableVector3 position;
    [XmlElement("rotation")]
    public SerializableQuaternion rotation = new SerializableQuaternion(0, 0, 0, 1);

    /// <summary>
    /// XmlSerializer needs this constructor, and it keeps the field defaults.
    /// </summary>
    public SavePlayerPet()
    {
    }

    public SavePlayerPet(PlayerPet pet)
    {
        id = pet.id;
        name = pet.name;
        color = pet.color;
        HP = pet.HP;
        type = pet.type;
        isRiding = pet.isRiding;
        position = pet.position;
        rotation = pet.rotation;
    }

    public PlayerPet GetPet()
    {
        PlayerPet pet = new PlayerPet();
        pet.id = id;
        pet.name = name;
        pet.color = color;
        pet.HP = HP;
        pet.type = type;
        pet.isRiding = isRiding;
        pet.position = position;
        pet.rotation = rotation;
        return pet;
    }
}
