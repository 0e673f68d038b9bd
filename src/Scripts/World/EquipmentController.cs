/*
 * Keeps one pooled model per hand slot for the player's equipped hand items and records which item
 * each model shows. UpdateWeapons syncs the slots with the equipment list: models of items no
 * longer equipped go back to the pool, and the rest are shown or pulled new. ClearWeapons hides
 * the models and sets a flag that keeps models hidden, even newly shown ones, until a ReEquip
 * method clears it. ReEquipWeapons routes through EquipmentManager.Switch when the character holds
 * an equipped item, so the take animation plays.
 */
using System.Collections.Generic;
using UnityEngine;

// Оружие в руках игрока: модели экипированных предметов рук; убрать все (в воде) и вернуть
public class EquipmentController : MonoBehaviour
{
    public Transform rightHand;
    public Transform leftHand;
    /// <summary>
    /// models and items always hold the same keys: Show adds to both and RemoveSlot removes from
    /// both.
    /// </summary>
    private readonly Dictionary<EquipedSlot, GameObject> models = new Dictionary<EquipedSlot, GameObject>();
    private readonly Dictionary<EquipedSlot, PlayerItemsTemplate> items = new Dictionary<EquipedSlot, PlayerItemsTemplate>();
    private bool cleared;

    public static bool IsHandSlot(EquipedSlot slot)
    {
        return slot == EquipedSlot.RightArm || slot == EquipedSlot.LeftArm || slot == EquipedSlot.BothArm;
    }

    // Предмет, чья модель сейчас в этой руке
    public PlayerItemsTemplate GetItem(EquipedSlot slot)
    {
        PlayerItemsTemplate item;
        return items.TryGetValue(slot, out item) ? item : null;
    }

    // Модели в руках - по экипированным предметам
    public void UpdateWeapons()
    {
        var equipped = MyPlayer.instance.items.GetItemsEqip().FindAll(itm => IsHandSlot(itm.itemInfo.slot));
        // The keys are copied because RemoveSlot changes the dictionary during this loop.
        foreach (EquipedSlot slot in new List<EquipedSlot>(items.Keys))
        {
            if (!equipped.Contains(items[slot]))
            {
                RemoveSlot(slot);
            }
        }
        foreach (PlayerItemsTemplate item in equipped)
        {
            Show(item);
        }
    }

    public void ClearWeapons()
    {
        cleared = true;
        foreach (GameObject model in models.Values)
        {
            model.SetActive(false);
        }
    }

    // Вернуть оружие в руки, с анимацией взятия
    public void ReEquipWeapons()
    {
        cleared = false;
        EquipmentManager manager = GetComponentInParent<EquipmentManager>();
        PlayerItemsTemplate main = UserControlPerson.instance.m_Character.GetItemTemplate();
        if (manager != null && main != null && main.isEquipped)
        {
            manager.Switch(main);
        }
        else
        {
            UpdateWeapons();
        }
    }

    public void ReEquipWeaponsNoAnimation()
    {
        cleared = false;
        UpdateWeapons();
    }

    private void Show(PlayerItemsTemplate item)
    {
        EquipedSlot slot = item.itemInfo.slot;
        PlayerItemsTemplate current;
        // If the same item already has a live model, it is only shown or kept hidden according to
        // cleared, not pulled again from the pool.
        if (items.TryGetValue(slot, out current) && current == item && models[slot] != null)
        {
            models[slot].SetActive(!cleared);
            return;
        }
        RemoveSlot(slot);
        GameObject model = PullObjects.Get(item.itemInfo.itemName);
        // With no pooled model the slot stays empty, so GetItem returns null for it.
        if (model == null)
        {
            return;
        }
        // Only LeftArm goes to the left hand; RightArm and BothArm both attach to the right hand.
        model.transform.SetParent(slot == EquipedSlot.LeftArm ? leftHand : rightHand, false);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.SetActive(!cleared);
        models[slot] = model;
        items[slot] = item;
    }

    private void RemoveSlot(EquipedSlot slot)
    {
        GameObject model;
        if (!models.TryGetValue(slot, out model))
        {
            return;
        }
        models.Remove(slot);
        items.Remove(slot);
        if (model != null)
        {
            PullObjects.Return(model);
        }
    }
}
