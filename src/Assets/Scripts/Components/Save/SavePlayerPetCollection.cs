/*
 * Snapshot of tamed pets keyed by string. The constructor and GetCollection both Clone the
 * dictionary, so adding or removing a pet in the snapshot does not change the live collection, and
 * the reverse holds too.
 */
using System;
using System.Xml.Serialization;

// Прирученные питомцы для сохранения (в data/pets_data)
[Serializable]
[XmlType("player_pets")]
public class SavePlayerPetCollection
{
    [XmlElement("pets")]
    public XmlSerializableDictionary<string, TamePetsInfo> pets = new XmlSerializableDictionary<string, TamePetsInfo>();

    public SavePlayerPetCollection()
    {
    }

    public SavePlayerPetCollection(XmlSerializableDictionary<string, TamePetsInfo> pets)
    {
        this.pets = pets.Clone();
    }

    public PlayerPetCollection GetCollection()
    {
        PlayerPetCollection collection = new PlayerPetCollection();
        collection.pets = pets.Clone();
        return collection;
    }
}
