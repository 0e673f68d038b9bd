/*
 * Keeps storage boxes of saved item stacks, keyed by integer id, and fills, checks and merges
 * their contents using stack limits from the item templates. Set and Get both create a box for an
 * unknown id, so Add, CheckAdd and Delete always work on a registered box. CheckAdd rehearses what
 * Add does: it tops up existing stacks of the same template, then opens new stacks of at most
 * max_stack each, and reports whether the resulting number of entries fits in MAX_SIZE. Load
 * replays each stored box into the world through WorldEvents.DropItem.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerChestManager
{
    /// <summary>
    /// Upper bound on the number of entries (stacks) one box may hold; only CheckAdd compares
    /// against it.
    /// </summary>
    public static int MAX_SIZE = 10;

    /// <summary>
    /// Keyed by box id; Set and Get give each new DropBox the same id as its key.
    /// </summary>
    public XmlSerializableDictionary<int, DropBox> boxs = new XmlSerializableDictionary<int, DropBox>(); //Словарь для объектов сохранения и загрузки

    public PlayerChestManager()
    {

    }

    #region Save Load1

    public void Load()
    {
        // Each stored box is passed on in dictionary order; the dictionary itself is left
        // unchanged.
        foreach (var i in boxs.Keys)
        {
            var box = boxs[i];
            WorldEvents.DropItem(box);
        }
    }
    #endregion

    /// <summary>
    /// Replaces the whole contents of box id with the given list, creating and registering the box
    /// first when it is missing.
    /// </summary>
    public void Set(int id, List<SavePlayerItems> items)
    {
        DropBox dropBox;
        if (boxs.ContainsKey(id))
        {
            dropBox = boxs[id];
            dropBox.items.Clear();
            dropBox.items.AddRange(items);
        }
        else
        {
            dropBox = new DropBox();
            dropBox.id = id;
            dropBox.items.AddRange(items);
            boxs.Add(dropBox.id, dropBox);
        }
    }

    /// <summary>
    /// Returns whether the item would fit, counting entries the way Add creates them. Example with
    /// max_stack 20, an existing stack of 15 and 30 incoming: 5 fit into the old stack, the other
    /// 25 need 2 new stacks, so the result is true only when the box already holds 8 entries or
    /// fewer.
    /// </summary>
    public bool CheckAdd(int id, SavePlayerItems item)
    {
        DropBox dropBox = Get(id);
        int itemCount = item.itemCount;
        var template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
        foreach (var temp in dropBox.items)
        {
            // The template was looked up from the incoming item's template id, so this matches
            // stacks of the same template.
            if (temp.itemTemplateId == template.itemId)
            {
                int tempSumm = Mathf.Min(itemCount, template.max_stack - temp.itemCount);
                itemCount -= tempSumm;
                if (itemCount <= 0)
                    break;
            }
        }
        int slotsCount = 0;
        // Each pass opens one more stack of up to max_stack; if everything already fitted into
        // existing stacks, no slot is counted.
        while (itemCount > 0)
        {
            int tempSumm = Mathf.Min(itemCount, template.max_stack);
            itemCount -= tempSumm;
            slotsCount++;
        }
        // Topped-up stacks are already in items.Count, so only the new stacks add to it.
        if (dropBox.items.Count + slotsCount <= MAX_SIZE)
            return true;
        else  
            return false;
    }

    /// <summary>
    /// Merges the item into box id: first it fills existing stacks of the same template, then it
    /// splits the rest into new entries of at most max_stack. The passed item's itemCount is
    /// decremented as it is used up, so a positive count ends at zero.
    /// </summary>
    public void Add(int id, SavePlayerItems item)
    {
        DropBox dropBox = Get(id);
        var template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
        List<SavePlayerItems> itemsSort = dropBox.items.FindAll(r => r.itemTemplateId == item.itemTemplateId);
        // Sorted by count, largest first, so the fullest stacks fill up first; e.g. stacks of 18
        // and 5 with max_stack 20 and 4 incoming become 20 and 7.
        itemsSort.Sort((v1, v2) => v2.itemCount.CompareTo(v1.itemCount));
        foreach (var temp in itemsSort)
        {
            // Stacks that are already full are skipped.
            if ( temp.itemCount < template.max_stack)
            {
                int tempSumm = Mathf.Min(item.itemCount, template.max_stack - temp.itemCount);
                Debug.Log(tempSumm);
                temp.itemCount += tempSumm;
                item.itemCount -= tempSumm;
                if (item.itemCount <= 0)
                    break;
            }
        }
        while (item.itemCount > 0)
        {
            int tempSumm = Mathf.Min(item.itemCount, template.max_stack);
            item.itemCount -= tempSumm;
            // Each new entry is built from the incoming item with only this portion as its size.
            dropBox.items.Add(new SavePlayerItems(item, tempSumm));
        }
    }

    /// <summary>
    /// Removes the first entry that List.Remove treats as equal; an unknown id first gets an empty
    /// box.
    /// </summary>
    public void Delete(int id, SavePlayerItems item)
    {
        DropBox dropBox = Get(id);
        dropBox.items.Remove(item);
    }

    /// <summary>
    /// Never returns null: a missing id gets a new empty box registered under it.
    /// </summary>
    public DropBox Get(int id)
    {
        if (boxs.ContainsKey(id))
            return boxs[id];
        else
        {
            DropBox dropBox = new DropBox();
            dropBox.id = id;
            dropBox.items.Clear();
            boxs.Add(dropBox.id, dropBox);
            return dropBox;
        }
    }

    /// <summary>
    /// Count of entries (stacks), not of units; unlike Get, an unknown id returns 0 without
    /// creating a box.
    /// </summary>
    public int GetItemsCount(int id)
    {
        if (!boxs.TryGetValue(id, out DropBox box)) 
            return 0;
        return box.items.Count;
    }
}
