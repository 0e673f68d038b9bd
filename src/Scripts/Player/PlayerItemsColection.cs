/*
 * Holds the player's inventory as a flat list of item instances and changes it while raising
 * WorldEvents notifications. Count, durability and equip state change through the Update methods,
 * which write only when a value differs and then fire the matching event. AddItem, DeleteItem and
 * LoadItem also fire events, while AddItemSilently and Clear do not. Queries select items by
 * template name, weapon type, equipment slot or stat, and sum itemCount across stacks where a
 * total is needed. The static ItemFoSave overloads turn inventory items, resource entries or a
 * template name and count into SavePlayerItems records, each with isEquipped written as false.
 */
using System;
using Survival;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlTypeAttribute("player_items")]
public class PlayerItemsColection
{
    [XmlElementAttribute("items")]
    public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

    public PlayerItemsColection()
    {
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Every unequipped item goes through DeleteItem, so each removal raises its event. i steps
    /// back after a removal because the next item slides into the same index.
    /// </summary>
    public void DeleteNotEqip()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if(!Items[i].isEquipped)
            {
                DeleteItem(Items[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from loaded data. Each entry becomes a new instance whose template is
    /// looked up again from the loaded entry's itemInfo.itemId, so that field must be set, and then
    /// count, durability and equip state are copied over. Only equipped items raise an event
    /// (ItemEqip), so listeners can apply them.
    /// </summary>
    public void LoadItem(List<PlayerItemsTemplate> itemsLoad)
    {
        Items.Clear();
        foreach (var i in itemsLoad)
        {
            var temp = new PlayerItemsTemplate(i.itemObjectId, i.itemInfo.itemId, i.itemCount);
            temp.UpdateItem(i.itemCount, i.itemDurability, i.isEquipped);
            Items.Add(temp);
            if (i.isEquipped)
                WorldEvents.ItemEqip(temp);
        }
    }
    /// <summary>
    /// Overwrites in place each id that matches no owned item with 0 and returns the same array,
    /// e.g. {7, 9} with only 9 owned becomes {0, 9}.
    /// </summary>
    public int[] CheckItemId(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            var temp = GetItemById(array[i]);
            if (temp == null)
                array[i] = 0;
        }
        return array;
    }

    /// <summary>
    /// Finds the item by object id; an unknown id gives null, which the overload below ignores.
    /// </summary>
    public void UpdateItem(int itemObjectId, int itemCount, int itemDurability, bool isEquipped)
    {
        var item = Items.Find(r => r.itemObjectId == itemObjectId);
        UpdateItem(item, itemCount, itemDurability, isEquipped);
    }

    /// <summary>
    /// Applies count, durability and equip state in that order, and each step fires its own event
    /// only if its value changed.
    /// </summary>
    public void UpdateItem(PlayerItemsTemplate item, int itemCount, int itemDurability, bool isEquipped)
    {
        if (item == null) 
            return;
        UpdateItemCount(item, itemCount);
        UpdateItemDurability(item, itemDurability);
        UpdateItemEquipped(item, isEquipped);
    }
    public void UpdateItemCount(PlayerItemsTemplate item, int itemCount)
    {
        if (item == null)
            return;
        if (item.itemCount != itemCount)
        {
            // The event carries the signed change, e.g. going from 5 to 3 reports -2.
            int update = itemCount - item.itemCount;
            item.UpdateItemCount(itemCount);
            WorldEvents.ItemUpdateCount(item, update);
        }
    }
    public void UpdateItemDurability(PlayerItemsTemplate item, int itemDurability)
    {
        if (item == null)
            return;
        if (item.itemDurability != itemDurability)
        {
            item.UpdateItemDurability(itemDurability);
            WorldEvents.ItemUpdateDurability(item);
        }
    }
    public void UpdateItemEquipped(PlayerItemsTemplate item, bool isEquipped)
    {
        if (item == null)
            return;
        if (item.isEquipped != isEquipped)
        {
            item.UpdateItemEquipped(isEquipped);
            WorldEvents.ItemEqip(item);
        }
    }
    /// <summary>
    /// Same check as UpdateItemEquipped, but it raises QuickItemEqip instead of ItemEqip.
    /// </summary>
    public void UpdateQuickItemEquipped(PlayerItemsTemplate item, bool isEquipped)
    {
        if (item == null)
            return;
        if (item.isEquipped != isEquipped)
        {
            item.UpdateItemEquipped(isEquipped);
            WorldEvents.QuickItemEqip(item);
        }
    }

    /// <summary>
    /// Always appends a new entry, even when a stack of the same template exists; the count event
    /// reports the full count as the change. The two named tools also refresh the interaction
    /// panel's indicator.
    /// </summary>
    public PlayerItemsTemplate AddItem(int itemObjectId, int itemTemplateId, int itemCount)
    {
        PlayerItemsTemplate item = new PlayerItemsTemplate(itemObjectId, itemTemplateId, itemCount);
        Items.Add(item);
        WorldEvents.ItemUpdateCount(item, itemCount);
        if (item.itemInfo.itemName == "Primal_Axe" || item.itemInfo.itemName == "Primal_Pickaxe")
            SceneController.instance.panelInteraction.UpdateIndicator();
        return item;
    }

    /// <summary>
    /// Same as AddItem but without the count event.
    /// </summary>
    public PlayerItemsTemplate AddItemSilently(int itemObjectId, int itemTemplateId, int itemCount)
    {
        PlayerItemsTemplate item = new PlayerItemsTemplate(itemObjectId, itemTemplateId, itemCount);
        Items.Add(item);
        if (item.itemInfo.itemName == "Primal_Axe" || item.itemInfo.itemName == "Primal_Pickaxe")
            SceneController.instance.panelInteraction.UpdateIndicator();
        return item;
    }

    /// <summary>
    /// An equipped item plays the break sound before it is removed; the indicator is refreshed on
    /// every deletion, not only for the tools named in AddItem.
    /// </summary>
    public void DeleteItem(PlayerItemsTemplate item)
    {
        if (item.isEquipped)
            PlayerSound.Breakitem();
        Items.Remove(item);
        WorldEvents.ItemDelete(item);
        SceneController.instance.panelInteraction.UpdateIndicator();
    }

    public void PrintItem()
    {
        foreach (var item in Items)
        {
            string log = string.Empty;                         
            log += " itemObjectId " + item.itemObjectId;        
            log += " itemCount " + item.itemCount;
            log += " itemName " + item.itemInfo.itemName;
            Debug.Log(log);
        }
    }

    #region Query Count
    /// <summary>
    /// Looks up the template by id and then counts by its name, so all stacks with that name are
    /// summed.
    /// </summary>
    public int GetItemCountByTemplateId(int id)
    {
        ItemTemplate template = ParseObjects.instance.items.GetTemplate(id);
        return GetItemCountByTemplateId(template.itemName);
    }

    public int GetItemCountByTemplateId(string templateName)
    {
        // Items without a template are skipped; a match needs the names to compare equal.
        List<PlayerItemsTemplate> templates = Items.FindAll(r => (r.itemInfo != null && r.itemInfo.itemName.CompareTo(templateName) == 0));
        int count = 0;
        foreach (var i in templates)
        {
            count += i.itemCount;
        }
        return count;
    }

    public int GetSubtypeCountByTemplateSubtype(WeaponType type)
    {
        List<PlayerItemsTemplate> templates = Items.FindAll(r => r.itemInfo != null && r.itemInfo.type == type);
        int count = 0;
        foreach (var i in templates)
        {
            count += i.itemCount;
        }
        return count;
    }
    #endregion

    /// <summary>
    /// Returns the item of this type with the highest ATTACK stat. Only a strictly greater value
    /// replaces the current pick, so on a tie the earliest item in the list wins; null when none
    /// match.
    /// </summary>
    public PlayerItemsTemplate GetMaxItemByTemplateSubtype(WeaponType type)
    {
        PlayerItemsTemplate result = null;
        List<PlayerItemsTemplate> templates = Items.FindAll(r => r.itemInfo != null && r.itemInfo.type == type);
        if (templates.Count > 0)
        {
            result = templates[0];
            float maxAttack = result.itemInfo.getStatValue(StatEnum.ATTACK);
            foreach (var i in templates)
            {
                float attack = i.itemInfo.getStatValue(StatEnum.ATTACK);
                if (attack > maxAttack)
                {
                    result = i;
                    maxAttack = attack;
                }
            }
        }
        return result;
    }

    public PlayerItemsTemplate GetItemById(int Id)
    {
        return Items.Find(r => r.itemObjectId == Id);
    }

    /// <summary>
    /// Returns the first item in list order whose template has any action on this stat. Unlike most
    /// queries here, it reads itemInfo without a null check.
    /// </summary>
    public PlayerItemsTemplate GetItemWithStat(StatEnum stat)
    {
        foreach (var item in Items)
        {
            foreach (var action in item.itemInfo.actions)
                if (action.stat == stat)
                    return item;
        }
        return null;
    }

    /// <summary>
    /// The right arm wins; a two-handed item is returned only when nothing equipped sits in the
    /// right arm.
    /// </summary>
    public PlayerItemsTemplate GetItemInMainArm()
    {
        var temp = GetItemInSlot(EquipedSlot.RightArm);
        if (temp != null) return temp;
        temp = GetItemInSlot(EquipedSlot.BothArm);       
        return temp;
    }
    public PlayerItemsTemplate GetItemInLeftArm()
    {
        return GetItemInSlot(EquipedSlot.LeftArm);
    }

    #region Serialization

    #region Method
    /// <summary>
    /// Получить список сериализованных итемов
    /// </summary>
    public List<SavePlayerItems> GetListForSave()
    {
        // Each item is converted through its own ItemFoSave, so the saved entries keep object id,
        // count and durability but are marked unequipped.
        List<SavePlayerItems> resultList = new List<SavePlayerItems>();
        foreach (var i in Items)
        {
            var item = ItemFoSave(i);
            resultList.Add(item);
        }
        return resultList;
    }
    /// <summary>
    /// Конвертирует список вещей в лист для сохранения
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(List<PlayerItemsTemplate> items)
    {
        // Does the same mapping as PlayerItemsTemplate.ItemFoSave inline for every item in the
        // list.
        List<SavePlayerItems> resutItems = new List<SavePlayerItems>();
        foreach (PlayerItemsTemplate p in items)
        {
            SavePlayerItems resultItem = new SavePlayerItems();
            resultItem.itemTemplateId = p.itemInfo.itemId;
            resultItem.itemObjectId = p.itemObjectId;
            resultItem.itemCount = p.itemCount;
            resultItem.itemDurability = p.itemDurability;
            resultItem.isEquipped = false;
            resutItems.Add(resultItem);
        }
        return resutItems;
    }
    public static SavePlayerItems ItemFoSave(PlayerItemsTemplate item)
    {
        return item.ItemFoSave();
    }
    /// <summary>
    /// Each resource entry is looked up by name; the record gets object id 0 and the template's
    /// base durability.
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(List<ResourceAddItem> items)
    {
        List<SavePlayerItems> resutItems = new List<SavePlayerItems>();
        foreach (var item in items)
        {
            Debug.Log(item.name);
            var itemTemplate = ParseObjects.instance.items.GetTemplate(item.name);
            SavePlayerItems resultItem = new SavePlayerItems();
            resultItem.itemTemplateId = itemTemplate.itemId;
            resultItem.itemObjectId = 0;
            resultItem.itemCount = item.count;
            resultItem.itemDurability = itemTemplate.durability;
            resultItem.isEquipped = false;
            resutItems.Add(resultItem);
        }
        return resutItems;
    }
    /// <summary>
    /// Goes through the template's name so that it shares the string overload's path.
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(int itemId, int itemCount)
    {
        ItemTemplate item = ParseObjects.instance.items.GetTemplate(itemId);
        return ItemFoSave(item.itemName, itemCount);
    }
    /// <summary>
    /// Returns a list with one record, or an empty list after a log line when no template has this
    /// name.
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(string itemName, int itemCount)
    {
        List<SavePlayerItems> resultItems = new List<SavePlayerItems>();
        ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(itemName);
        if (itemTemplate == null)
        {
            Debug.Log("ItemTemplate is null" + itemName);
            return resultItems;
        }
        
        SavePlayerItems resultItem = new SavePlayerItems();
        resultItem.itemTemplateId = itemTemplate.itemId;
        resultItem.itemObjectId = 0;
        resultItem.itemCount = itemCount;
        resultItem.itemDurability = itemTemplate.durability;
        resultItem.isEquipped = false;
        resultItems.Add(resultItem);
        return resultItems;
    }
    #endregion
    #endregion

    #region Crafting
    public bool CheckCraft(string recipeName, int mul)
    {
        RecipeTemplate recipeTemplate = ParseObjects.instance.recipes.GetRecipe(recipeName);
        return CheckCraft(recipeTemplate, mul);
    }

    /// <summary>
    /// Returns true only when each ingredient's owned total, summed across stacks by name, reaches
    /// its count times mul; e.g. an ingredient count of 3 with mul 4 needs at least 12. A null
    /// recipe returns false; a recipe without ingredients returns true.
    /// </summary>
    public bool CheckCraft(RecipeTemplate recipe, int mul)
    {
        if (recipe == null) 
            return false;
        // проверка всех ингридиентов
        foreach (var ingredients in recipe.ingredient)
        {
            var countItem = GetItemCountByTemplateId(ingredients.item_name);
            if (countItem < ingredients.item_count * mul)
                return false;
        }
        return true;
    }
    #endregion

    #region Quests
    public List<PlayerItemsTemplate> GetItemsWithName(string name)
    {
        return Items.FindAll(r => r.itemInfo != null && r.itemInfo.itemName.CompareTo(name) == 0);
    }
    public PlayerItemsTemplate GetItemWithName(string name)
    {
        return Items.Find(r => r.itemInfo != null && r.itemInfo.itemName.CompareTo(name) == 0);
    }
    public int GetItemsCountWithName(string name)
    {
        List<PlayerItemsTemplate> items = Items.FindAll(r => r.itemInfo != null && r.itemInfo.itemName.CompareTo(name) == 0);
        int countTtems = 0;
        foreach (var i in items)
        {
            countTtems += i.itemCount;
        }
        return countTtems;
    }

    /// <summary>
    /// Collapses stacks of the same template id into one clone each with the summed count, so the
    /// inventory's own items keep their counts; e.g. stacks of 10 and 4 become one clone of 14.
    /// </summary>
    public List<PlayerItemsTemplate> GetItemsTypeWithStack(WeaponType type)
    {
        List<PlayerItemsTemplate> resultList = new List<PlayerItemsTemplate>();
        foreach (var item in Items)
        {
            if (item.itemInfo == null) 
                continue;
            if (item.itemInfo.type != type)
                continue;
            // Entries in resultList always have a template, since items without one were skipped
            // above.
            int index = resultList.FindIndex(r => r.itemInfo.itemId == item.itemInfo.itemId);
            if (index != -1)
            {
                resultList[index].itemCount += item.itemCount;
            }
            else
            {
                resultList.Add(item.Clone());
            }
        }
        return resultList;
    }
    public PlayerItemsTemplate GetItemType(WeaponType type)
    {
        foreach (var item in Items)
        {
            if (item.itemInfo != null && item.itemInfo.type == type)
                return item;
        }
        return null;
    }
    #endregion

    #region Equpment
    public List<PlayerItemsTemplate> GetItemsForSlot(EquipedSlot slot)
    {
        return Items.FindAll(r => r.itemInfo != null && r.itemInfo.slot == slot);
    }

    /// <summary>
    /// Searches only equipped items; if several equipped items share the slot, the first in list
    /// order is returned.
    /// </summary>
    public PlayerItemsTemplate GetItemInSlot(EquipedSlot slot)
    {
        var equipItems = GetItemsEqip();

        return equipItems.Find(r => r.itemInfo != null && r.itemInfo.slot == slot);
    }

    public bool GetItemInSlotEqiped(EquipedSlot slot)
    {
        var resultItem = GetItemInSlot(slot);
        return resultItem != null;
    }

    /// <summary>
    /// With an empty slots array the result is empty; a call with no arguments binds to the
    /// parameterless overload, which returns every equipped item.
    /// </summary>
    public List<PlayerItemsTemplate> GetItemsEqip(params EquipedSlot[] slots)
    {
        List<PlayerItemsTemplate> result = new List<PlayerItemsTemplate>();
        
        foreach (var i in Items)
        {
            if (!i.isEquipped)
                continue;
            for (int j = 0; j < slots.Length; j++)
            {
                if (i.itemInfo.slot == slots[j])
                {
                    result.Add(i);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Only the two-handed slot is checked for a shooting weapon.
    /// </summary>
    public bool ShootingWeaponIsEqiped()
    {
        var equippedItem = GetItemInSlot(EquipedSlot.BothArm);
        if (equippedItem != null && equippedItem.itemInfo.forShooting)
            return true;

        return false;
    }

    public List<PlayerItemsTemplate> GetItemsEqip()
    {
        return Items.FindAll(r => r.isEquipped);
    }


    /// <summary>
    /// Keeps equipped items whose slot is the right, left or both arms.
    /// </summary>
    public List<PlayerItemsTemplate> GetItemsEqipOnArms()
    {
        var equippedItems = Items.FindAll(r => r.isEquipped);

        var equippedItemOnArm = new List<PlayerItemsTemplate>();
        foreach(var i in equippedItems)
        {
            if (i.itemInfo.slot == EquipedSlot.RightArm || i.itemInfo.slot == EquipedSlot.LeftArm || i.itemInfo.slot == EquipedSlot.BothArm)
            {
                equippedItemOnArm.Add(i);
            }
        }

        return equippedItemOnArm;
    }

    public List<PlayerItemsTemplate> GetItemsUneqip()
    {
        return Items.FindAll(r => !r.isEquipped);
    }
    #endregion

    #region FastInventory
    /// <summary>
    /// Selects items that can be used or equipped; it reads itemInfo and its properties without a
    /// null check.
    /// </summary>
    public List<PlayerItemsTemplate> GetItemsForFastInventory()
    {
        return Items.FindAll(r => r.itemInfo.properties.is_for_use || r.itemInfo.is_for_equip);
    }
    #endregion


}
