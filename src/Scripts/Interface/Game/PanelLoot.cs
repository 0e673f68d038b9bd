/*
 * Shows the stacks of a drop box opened by EventLootOpenBox and moves them into the player's
 * inventory, one stack or all at once. While open, it sets MApplication.fullMenu; Hide clears the
 * box, resets the flag and raises LootClose. After each take, the panel either closes when the box
 * is empty or redraws the remaining stacks.
 */
using System.Collections.Generic;
using Survival.Interface;
using UnityEngine;

// Панель ящика с выпавшими вещами: показывает его содержимое и забирает вещи в инвентарь
public class PanelLoot : FillScrollBox
{
    public DropBox box;

    /// <summary>
    /// Subscribed in Init rather than OnEnable, so a box can open the panel while it is inactive.
    /// </summary>
    public void Init()
    {
        Events.instance.AddListener<EventLootOpenBox>(ListenerLootOpenBox);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventLootOpenBox>(ListenerLootOpenBox);
    }

    private void ListenerLootOpenBox(EventLootOpenBox arg)
    {
        box = arg.box;
        Show();
    }

    public void Show()
    {
        MApplication.fullMenu = true;
        gameObject.SetActive(true);
        ShowItems();
    }

    public void Hide()
    {
        box = null;
        MApplication.fullMenu = false;
        gameObject.SetActive(false);
        WorldEvents.LootClose();
    }

    // Забрать одну стопку (номер ячейки)
    public void BtnTakeClick(int index)
    {
        // Out-of-range indexes and a missing box are ignored.
        if (box != null && index >= 0 && index < box.items.Count)
        {
            // A one-element list lets a single stack go through the same Take path as taking
            // everything.
            Take(new List<SavePlayerItems> { box.items[index] });
        }
    }

    public void BtnTakeAllClick()
    {
        if (box != null)
        {
            Take(box.items);
        }
    }

    // То, что не влезло в рюкзак, игрок снова выбрасывает рядом (в этот же ящик); пустой ящик удаляется
    private void Take(List<SavePlayerItems> items)
    {
        MyPlayer.instance.GetDropBox(box, items);
        if (box.items.Count == 0)
        {
            Hide();
        }
        else
        {
            ShowItems();
        }
    }

    private void ShowItems()
    {
        // Example: a box with 3 stacks and 5 slot objects fills slots 0 to 2 and hides the icons
        // in slots 3 and 4.
        itemCountFill = box.items.Count;
        itemCountAll = itemCountFill;
        FillItems(0);
        for (int i = 0; i < childObject.Count; i++)
        {
            SlotTemplate slot = childObject[i] != null ? childObject[i].GetComponent<SlotTemplate>() : null;
            if (slot == null)
            {
                continue;
            }
            if (i >= itemCountFill)
            {
                slot.HideIcon();
                continue;
            }
            SavePlayerItems item = box.items[i];
            ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
            slot.SetSprite(template.GetIcon());
            // Single-stack equippable items show durability against the template maximum;
            // everything else shows the stack count.
            if (template.is_for_equip && template.max_stack == 1)
            {
                slot.SetDurability(item.itemDurability, template.durability);
            }
            else
            {
                slot.SetCount(item.itemCount);
            }
        }
    }
}
