/*
 * Runs the take/hide sequence for hand items. While enabled it listens to equip events, tells the
 * character to take or hide, and starts a timed coroutine that swaps the hand model halfway
 * through and ends the switch at the end. The character and EquipmentController are found lazily
 * in the parents, falling back to the player's character. With no character, or on an inactive
 * object, the model update and end step run at once instead. Every path of Switch finishes in
 * SwitchWeaponEnd, which clears the switching flag and the take/hide animator bool and refreshes
 * weapon and movement types.
 */
using System.Collections;
using UnityEngine;

// Смена оружия в руках по экипировке: анимация "взять/убрать" и её события (их же шлёт аниматор через ShootControllerCharacter)
public class EquipmentManager : MonoBehaviour
{
    // секунд на смену оружия; в середине - модель в руке меняется
    public float switchTime = 0.6f;
    private ThirdPersonCharacter character;
    private EquipmentController controller;
    /// <summary>
    /// Non-null while a switch coroutine runs; OnDisable uses it to finish an interrupted switch.
    /// </summary>
    private Coroutine switching;

    private ThirdPersonCharacter Character
    {
        get
        {
            // Cached after the first successful lookup. Parents are searched first, then the
            // player's character is used.
            if (character == null)
            {
                character = GetComponentInParent<ThirdPersonCharacter>();
                if (character == null && UserControlPerson.instance != null)
                {
                    character = UserControlPerson.instance.m_Character;
                }
            }
            return character;
        }
    }

    private EquipmentController Controller
    {
        get
        {
            if (controller == null)
            {
                controller = GetComponentInParent<EquipmentController>();
                if (controller == null && Character != null)
                {
                    controller = Character.EquipmentController;
                }
            }
            return controller;
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EventItemEqip>(ItemEqipListener);
        Events.instance.AddListener<EventItemEqipNoAnimation>(ItemEqipNoAnimationListener);
        Events.instance.AddListener<EventQuickItemEqip>(QuickItemEqipListener);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventItemEqip>(ItemEqipListener);
        Events.instance.RemoveListener<EventItemEqipNoAnimation>(ItemEqipNoAnimationListener);
        Events.instance.RemoveListener<EventQuickItemEqip>(QuickItemEqipListener);
        // A switch interrupted by disabling is finished here, so isSwitchingWeapon does not stay
        // set.
        if (switching != null)
        {
            switching = null;
            SwitchWeaponEnd();
        }
    }

    private void ItemEqipListener(EventItemEqip arg)
    {
        if (arg.item != null && EquipmentController.IsHandSlot(arg.item.itemInfo.slot))
        {
            Switch(arg.item);
        }
    }

    private void ItemEqipNoAnimationListener(EventItemEqipNoAnimation arg)
    {
        if (arg.item != null && EquipmentController.IsHandSlot(arg.item.itemInfo.slot))
        {
            // Skips the animation: the hand model is updated and the switch ended in the same
            // call.
            TakeWeaponEvent();
            SwitchWeaponEnd();
        }
    }

    private void QuickItemEqipListener(EventQuickItemEqip arg)
    {
        if (arg.item == null || !EquipmentController.IsHandSlot(arg.item.itemInfo.slot) || Character == null)
        {
            return;
        }
        // Quick take or hide follows the item's current equipped state and does not use the timed
        // coroutine or SwitchWeaponEnd.
        if (arg.item.isEquipped)
        {
            Character.QuickTake(arg.item);
        }
        else
        {
            Character.QuickHide(arg.item);
        }
    }

    // Взять (предмет экипирован) или убрать оружие с анимацией
    public void Switch(PlayerItemsTemplate item)
    {
        // Unity cannot start a coroutine on an inactive object, so the model update and end step
        // run immediately.
        if (Character == null || !gameObject.activeInHierarchy)
        {
            TakeWeaponEvent();
            SwitchWeaponEnd();
            return;
        }
        Character.isSwitchingWeapon = true;
        if (item.isEquipped)
        {
            Character.SetToTake(item);
        }
        else
        {
            Character.Hide(item);
        }
        // A new switch cancels the running one without ending it; the new routine runs the end
        // step.
        if (switching != null)
        {
            StopCoroutine(switching);
        }
        switching = StartCoroutine(SwitchRoutine(item.isEquipped));
    }

    private IEnumerator SwitchRoutine(bool take)
    {
        // Example: with switchTime 0.6 it waits 0.3 s, swaps the model, waits 0.3 s more, then
        // ends the switch.
        yield return new WaitForSeconds(switchTime * 0.5f);
        if (take)
        {
            Character.SwitchAnimTake();
            TakeWeaponEvent();
        }
        else
        {
            HideWeaponEvent();
        }
        yield return new WaitForSeconds(switchTime * 0.5f);
        // Cleared before ending, so a later OnDisable does not end this switch a second time.
        switching = null;
        SwitchWeaponEnd();
    }

    // модель оружия появляется в руке
    public void TakeWeaponEvent()
    {
        if (Controller != null)
        {
            Controller.UpdateWeapons();
        }
    }

    // модель убранного оружия уходит из руки
    public void HideWeaponEvent()
    {
        // Same call as TakeWeaponEvent: UpdateWeapons returns the models of unequipped items to
        // the pool.
        if (Controller != null)
        {
            Controller.UpdateWeapons();
        }
    }

    public void SwitchWeaponEnd()
    {
        if (Character == null)
        {
            return;
        }
        Character.isSwitchingWeapon = false;
        if (Character.m_Animator != null)
        {
            Character.m_Animator.SetBool(Character.TakeHideActionHash, false);
        }
        Character.SwitchWeaponType();
        Character.SwitchMovementType();
    }
}
