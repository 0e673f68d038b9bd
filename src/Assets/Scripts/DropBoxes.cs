/*
 * Stores dropped-item boxes in a dictionary keyed by id, plus a list of ids in use, and announces
 * them through WorldEvents so scene objects appear and vanish. A player drop merges into a box
 * within about 5.5 units or creates a box with a free id. In both cases items are split into
 * stacks no larger than the template's max_stack. A box with no items is removed, and
 * DropboxController destroys its GameObject when a destroy event with its id arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropboxController : MonoBehaviour
{
    public int id;

    /// <summary>
    /// The listener exists only while enabled, so a disabled box ignores destroy events.
    /// </summary>
    private void OnEnable()
    {
        Events.instance.AddListener<EventDropItemDestroy>(DropItemDestroyEventListener);
    }
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventDropItemDestroy>(DropItemDestroyEventListener); 
    }

    private void DropItemDestroyEventListener(EventDropItemDestroy arg)
    {
        if (arg.id == id)
            Destroy(gameObject);
    }

    public void Set(int id)
    {
        this.id = id;
    }

}

public class DropBoxManager
{
    /// <summary>
    /// Ids currently taken, used to allocate new ids and to send destroy events on Clear. Load
    /// rebuilds it from the dictionary.
    /// </summary>
    List<int> pullItemId = new List<int>();
    public XmlSerializableDictionary<int, DropBox> boxs = new XmlSerializableDictionary<int, DropBox>();

    /// <summary>
    /// Re-registers each stored box's id and raises a drop event so the scene recreates it.
    /// </summary>
    public void Load()
    {
        pullItemId.Clear();
        foreach (int key in boxs.Keys)
        {
            DropBox box = boxs[key];
            pullItemId.Add(box.id);
            WorldEvents.DropItem(box);
        }
    }
    /// <summary>
    /// Sends a destroy event for every registered id, then empties both the id list and the
    /// dictionary.
    /// </summary>
    public void Clear()
    {
        foreach (int id in pullItemId)
        {
            WorldEvents.DropItemDestroy(id);
          
        }
        pullItemId.Clear();
        boxs.Clear();
    }

    /// <summary>
    /// Each dropped item's itemCount is reduced to zero in place as it is stored. An existing box
    /// is changed without raising a new drop event.
    /// </summary>
    public void PlayerDropItem(List<SavePlayerItems> items, Vector3 position)
    {
        DropBox box = GetNear(position);
        if (box != null)
        {
            foreach (var item in items)
            {
                ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
                var findItems = box.items.FindAll(r =>r.itemTemplateId == item.itemTemplateId);
                // Fullest stacks are filled first. For example, with max_stack 10 and stacks 8 and
                // 3, dropping 5 adds 2 to the first and 3 to the second, leaving 0.
                findItems.Sort((v1, v2) => { return v2.itemCount.CompareTo(v1.itemCount); });
                foreach (var findItem in findItems)
                {
                    if (findItem.itemCount < template.max_stack)
                    {
                       
                        int addCount = Mathf.Min(item.itemCount, template.max_stack - findItem.itemCount);
                        findItem.itemCount += addCount;
                        item.itemCount -= addCount;
                        if (item.itemCount <= 0)
                            break;
                    }
                }
                // Whatever remains becomes new stacks, so 25 with max_stack 10 adds stacks of 10,
                // 10 and 5.
                while (item.itemCount > 0)
                {
                    int addCount = Mathf.Min(item.itemCount, template.max_stack);
                    item.itemCount -= addCount;
                    box.items.Add(new SavePlayerItems(item, addCount));
                }
            }
        }
        else
        {
            box = new DropBox(); 
            box.id = GetNewObjectId();
            box.position = position;
            foreach (var item in items)
            {
                ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
                while (item.itemCount > 0)
                {
                    int addCount = Mathf.Min(item.itemCount, template.max_stack);
                    item.itemCount -= addCount;
                    box.items.Add(new SavePlayerItems(item, addCount));
                }
            }
            boxs.Add(box.id, box);
            WorldEvents.DropItem(box);
        }
    }
    private DropBox GetNear(Vector3 position)
    {
        foreach (int key in boxs.Keys)
        {
            DropBox box = boxs[key];
            // A squared distance below 30 means within about 5.48 units. The first box found in
            // key order is used.
            if ((position - (Vector3)box.position).sqrMagnitude < 30f)
            {
                return box;
            }
        }
        return null;
    }
    /// <summary>
    /// Removes the box's event, id and dictionary entry once its item list is empty.
    /// </summary>
    public void CheckDestroy(DropBox box)
    {
        if (box.items.Count <= 0)
        {
            WorldEvents.DropItemDestroy(box.id);
            ClearId(box.id);
            boxs.Remove(box.id);
        }
    }

    public DropBox Get(int id)
    {

        return boxs[id];
    }
   
    /// <summary>
    /// Returns the first gap after the smallest id and records it before returning. For example,
    /// {1,2,5} gives 3, {1,2,3} gives 4, an empty list gives 1, and {3,4} gives 5 because ids below
    /// the smallest are not checked.
    /// </summary>
    private int GetNewObjectId()
    {
        if (pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }
        else
        {
            pullItemId.Sort((v1, v2) => { return v1.CompareTo(v2); });
            for (int i = 0; i < pullItemId.Count - 1; i++)
            {
                if (pullItemId[i + 1] - pullItemId[i] > 1)
                {
                    pullItemId.Add(pullItemId[i] + 1);
                    return pullItemId[pullItemId.Count - 1];
                }
            }
            pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
            return pullItemId[pullItemId.Count - 1];
        }
    }
    private void ClearId(int id)
    {
        pullItemId.Remove(id);
    }
}
/// <summary>
/// A serializable record of one drop: its id, position and item stacks. ToString prints one stack
/// per line.
/// </summary>
[System.Serializable]
public class DropBox
{
    public int id;
    public SerializableVector3 position;
    public List<SavePlayerItems> items = new List<SavePlayerItems>();


    public override string ToString()
    {
        string txt = string.Empty;
        txt += " id "+ id;
        txt += "position " + position;
        foreach(var v in items)
        {
            txt += " \n" + v;
        }
        return txt;
    }
}
