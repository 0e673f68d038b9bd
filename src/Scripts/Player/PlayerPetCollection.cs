/*
 * Records which pets the player owns, keyed by template name; each entry holds the stored HP and
 * the colours bought for that pet. BuyPet adds an entry at full max_hp with its first colour, then
 * stores a fresh save snapshot of the whole collection in ParseObjects.instance.Pets. CallPet
 * spawns an owned pet five units in front of the player through the active PlayerPet, using the HP
 * stored here, while SetHP and Resurrect write that HP back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class PlayerPetCollection
{
    public XmlSerializableDictionary<string, TamePetsInfo> pets = new XmlSerializableDictionary<string, TamePetsInfo>();

    public bool isTame(String name)
    {
        return pets.ContainsKey(name);
    }

    /// <summary>
    /// A pet that is not owned counts as not dead; an owned one is dead at HP 0 or below.
    /// </summary>
    public bool isDie(String name)
    {
        if (!isTame(name))
            return false;
        TamePetsInfo info = pets[name];
        return info.HP <= 0;
    }

    /// <summary>
    /// Null or empty arrays are ignored; each entry is looked up by name, and BuyPet skips pets
    /// already owned.
    /// </summary>
    public void Buy(ShopTemplateActionsPet[] newPets)
    {
        if (newPets == null || newPets.Length <= 0)
            return;
        foreach (var pet in newPets)
        {
            NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName(pet.name);
            BuyPet(template, pet.color);
        }
    }

    /// <summary>
    /// Ownership goes by name, so buying an owned pet again in another colour does nothing here;
    /// colours are added through BuyColor.
    /// </summary>
    public void BuyPet(NPCTemplate template, NPCColorEnum color = NPCColorEnum.NORMAL)
    {
        if (isTame(template.name))
            return;

        MyAnalytics.DinoTame(template.name);

        TamePetsInfo info = new TamePetsInfo();
        info.HP = template.stats.max_hp;
        info.buyColor.Add(color);

        pets.Add(template.name, info);

        Survival.Save.PetsData petsData = new Survival.Save.PetsData();
        petsData.PetCollection = new SavePlayerPetCollection(this.pets);
        ParseObjects.instance.Pets = petsData;
    }

    public bool isBuyColor(String name, NPCColorEnum color)
    {
        if (!isTame(name))
            return false;
        TamePetsInfo info = pets[name];
        return info.buyColor.Contains(color);
    }

    /// <summary>
    /// Expects an owned name, since the entry is read straight from the dictionary once isBuyColor
    /// returns false.
    /// </summary>
    public void BuyColor(String name, NPCColorEnum color)
    {
        if (isBuyColor(name, color))
            return;
        TamePetsInfo info = pets[name];
        info.buyColor.Add(color);
    }

    /// <summary>
    /// Names that are not owned are ignored; the spawn point is five units along the player's
    /// forward direction, and SetPet may still move it onto the NavMesh.
    /// </summary>
    public void CallPet(String name, NPCColorEnum color)
    {
        if (!isTame(name))
            return;
        TamePetsInfo info = pets[name];
        var rotation = UserControlPerson.instance.transform.rotation;
        var position = UserControlPerson.instance.transform.position + UserControlPerson.instance.transform.forward * 5;
        MyPlayer.instance.pet.SetPet(name, color, info.HP, position, rotation);
    }

    public float GetHP(String name)
    {
        return pets.ContainsKey(name) ? pets[name].HP : 0;
    }
    /// <summary>
    /// Unknown names are ignored, not added.
    /// </summary>
    public void SetHP(String name, float value)
    {
        if (pets.ContainsKey(name))
            pets[name].HP = value;
    }

    /// <summary>
    /// Restores full max_hp for the named entry; for a name that is not owned, only the analytics
    /// call and the event happen.
    /// </summary>
    public void Resurrect(NPCTemplate npc)
    {
        MyAnalytics.DinoResurrect(npc.name);
        SetHP(npc.name, npc.stats.max_hp);
        WorldEvents.TamePetResurrect(npc);
    }
}


/// <summary>
/// Persistent record for one pet: HP is saved as an XML attribute and each bought colour as a
/// repeated buy_color element.
/// </summary>
[Serializable]
[XmlTypeAttribute("pet_info")]
public class TamePetsInfo
{
    [XmlAttributeAttribute("hp")]
    public float HP;

    [XmlElementAttribute("buy_color")]
    public List<NPCColorEnum> buyColor = new List<NPCColorEnum>();
}
