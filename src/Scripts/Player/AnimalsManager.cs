/*
 * Tracks animals on the map by unique object id. GetAnimal creates a record at full template hp
 * the first time an animal is hit. Attack lowers that hp. Remove moves a killed animal into the
 * despawned list with its respawn time and raises a despawn event. Despawned ids make GetAnimal
 * return null until SetDespawed replaces the list, which also drops every wounded record. Loot is
 * built either from the template's item lists or as an egg from a chance roll.
 */
using System.Collections.Generic;
using SurvivalClient;
using UnityEngine;

// Менеджер животных на карте: здоровье раненых, убитые (до возрождения) и добыча с них
public class AnimalsManager
{
    // раненые животные: КЛЮЧ - ид обьекта на карте
    private Dictionary<int, AttackAnimal> animals = new Dictionary<int, AttackAnimal>();

    // убитые животные со временем возрождения (0 - не возрождаются)
    private List<ResourceDespawed> despawnAnimals = new List<ResourceDespawed>();

    /// <summary>
    /// Returns the existing wounded record if there is one. It returns null for a despawned id or
    /// an unknown type. Otherwise it stores a new record at max hp, so the first hit starts from
    /// full health.
    /// </summary>
    public AttackAnimal GetAnimal(int uniqueId, int typeId)
    {
        AttackAnimal animal;
        if (animals.TryGetValue(uniqueId, out animal))
        {
            return animal;
        }
        if (despawnAnimals.Exists(r => r.id == uniqueId))
        {
            return null;
        }
        NPCTemplate template = ParseObjects.instance.npcs.GetTemplateById(typeId);
        if (template == null)
        {
            return null;
        }
        animal = new AttackAnimal { template = template, hp = template.stats.max_hp };
        animals.Add(uniqueId, animal);
        return animal;
    }

    // удар по животному, true - животное убито
    public bool Attack(AttackAnimal animal, float damage, string itemName)
    {
        // Clamped at zero, so hp 5 hit for 8 gives 0 and the method reports a kill.
        animal.hp = Mathf.Max(0, animal.hp - damage);
        return animal.hp <= 0;
    }

    // убитое животное пропадает с карты до возрождения
    public void Remove(int uniqueId)
    {
        AttackAnimal animal;
        if (!animals.TryGetValue(uniqueId, out animal))
        {
            return;
        }
        animals.Remove(uniqueId);
        long respawn = animal.template.properties.respawn;
        // Example: at statistic time 1000 with respawn 300, the stored respawn time is 1300.
        despawnAnimals.Add(new ResourceDespawed(uniqueId, respawn != 0 ? MyPlayer.instance.statistic.time + respawn : 0));
        Events.instance.Raise(new EventAnimalDespawn(uniqueId));
    }

    // добыча с шаблона животного
    public static RouletteAwards AddItem(NPCTemplate template)
    {
        RouletteAwards award = new RouletteAwards();
        // A template without lists is treated as empty, so the result is an empty award rather
        // than an exception.
        foreach (ResourcesAddItemList list in template.list ?? new ResourcesAddItemList[0])
        {
            RouletteAwards reward = list.GetReward();
            if (reward != null)
            {
                award.AddAward(reward);
            }
        }
        return award;
    }

    // яйцо убитого животного, с шансом из шаблона приручения
    public RouletteAwards AddItem(AttackAnimal animal)
    {
        RouletteAwards award = new RouletteAwards();
        string eggName = animal.template.name + "Egg";
        // egg_chance is on a 0–100 scale, so 25 drops an egg on about a quarter of kills. The egg
        // drops only if an item template named after the animal plus "Egg" exists.
        if (Random.Range(0f, 100f) < animal.template.tame.egg_chance && ParseObjects.instance.items.GetTemplate(eggName) != null)
        {
            award.AddItem(eggName, 1);
        }
        return award;
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made through it affect GetAnimal.
    /// </summary>
    public List<ResourceDespawed> GetDespawed()
    {
        return despawnAnimals;
    }

    public void SetDespawed(List<ResourceDespawed> despawed)
    {
        despawnAnimals = despawed ?? new List<ResourceDespawed>();
        // Wounded records are dropped, so every animal starts again from max hp after a load.
        animals.Clear();
    }
}
