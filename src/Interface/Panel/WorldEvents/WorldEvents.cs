/*
 * Serves as the base of the event classes and holds a set of static helpers. Each helper builds
 * one new event from its arguments and passes it to Events.instance.Raise through a private Raise.
 * Every call allocates a fresh event, even when nothing listens; with no subscribers, Raise simply
 * finds no entry. Listeners are selected by the concrete class each helper creates, and several
 * helper names differ from their class names.
 */
using System.Collections.Generic;
using Survival.Building;

// Базовый класс игровых событий и их рассылка через Events.
public class WorldEvents
{
    /// <summary>
    /// Because this method is private, only these helpers use it; other code, such as SystemEvents,
    /// calls Events.instance.Raise directly.
    /// </summary>
    private static void Raise(WorldEvents e)
    {
        Events.instance.Raise(e);
    }

    /// <summary>
    /// Raises EventUILoaded, so listeners subscribe to that class name, not to this helper's name.
    /// </summary>
    public static void UIIsLoaded()
    {
        Raise(new EventUILoaded());
    }

    public static void EventStartLoading()
    {
        Raise(new EventStartLoading());
    }

    public static void UpdateHP()
    {
        Raise(new EventUpdateHP());
    }

    public static void UpdateFood()
    {
        Raise(new EventUpdateFood());
    }

    public static void UpdateOxygen()
    {
        Raise(new EventUpdateOxygen());
    }

    public static void UpdateSpeedBtn()
    {
        Raise(new EventUpdateSpeedBtn());
    }

    /// <summary>
    /// Passes msg through as given; empty or null text is not filtered here.
    /// </summary>
    public static void SystemMsg(string msg)
    {
        Raise(new EventSystemMsg(msg));
    }

    public static void BigSystemMsg(string msg)
    {
        Raise(new EventBigSystemMsg(msg));
    }

    public static void SaveToDiskError()
    {
        Raise(new EventSaveToDiskError());
    }

    public static void VideoNotLoad(string place)
    {
        Raise(new EventVideoNotLoad(place));
    }

    public static void ShowRateUs()
    {
        Raise(new EventShowRateUs());
    }

    public static void PlayerDie()
    {
        Raise(new EventPlayerDie());
    }

    /// <summary>
    /// Raises EventPlayerTeleport, so listeners subscribe to that class name, not to PlayerTP.
    /// </summary>
    public static void PlayerTP()
    {
        Raise(new EventPlayerTeleport());
    }

    public static void PlayerRotate(bool value)
    {
        Raise(new EventPlayerRotate(value));
    }

    public static void PlayerAttacked(UniqueObject obj)
    {
        Raise(new EventPlayerAttacked(obj));
    }

    public static void PetAttacked(UniqueObject obj)
    {
        Raise(new EventPetAttacked(obj));
    }

    public static void AttackUniqueObject(UniqueObject obj)
    {
        Raise(new EventAttackUniqueObject(obj));
    }

    public static void AttackResource()
    {
        Raise(new EventAttackResource());
    }

    /// <summary>
    /// Creates the EventAttackObjectPanel subclass, so only listeners of that exact type run, not
    /// those of EventAttackObject.
    /// </summary>
    public static void AttackObjectPanel(string name, float curValue, float maxValue)
    {
        Raise(new EventAttackObjectPanel(name, curValue, maxValue));
    }

    /// <summary>
    /// The same event type carries both true and false, so listeners must read isAttack to tell the
    /// two apart.
    /// </summary>
    public static void OnAttack(bool isAttack)
    {
        Raise(new EventOnAttack(isAttack));
    }

    /// <summary>
    /// Raises EventActionBtnPressed for both a press and a release; the flag tells them apart.
    /// </summary>
    public static void EventActionBtn(bool isActionBtnPressed)
    {
        Raise(new EventActionBtnPressed(isActionBtnPressed));
    }

    public static void UpdateCameraDistance(int distance)
    {
        Raise(new EventUpdateCameraDistance(distance));
    }

    /// <summary>
    /// The three equip helpers raise three distinct types, so a listener for EventItemEqip misses
    /// calls to QuickItemEqip and ItemEqipNoAnimation.
    /// </summary>
    public static void ItemEqip(PlayerItemsTemplate item)
    {
        Raise(new EventItemEqip(item));
    }

    public static void QuickItemEqip(PlayerItemsTemplate item)
    {
        Raise(new EventQuickItemEqip(item));
    }

    public static void ItemEqipNoAnimation(PlayerItemsTemplate item)
    {
        Raise(new EventItemEqipNoAnimation(item));
    }

    /// <summary>
    /// The count travels beside the item rather than being read from it, so listeners get exactly
    /// the number passed here.
    /// </summary>
    public static void ItemUpdateCount(PlayerItemsTemplate item, int count)
    {
        Raise(new EventItemUpdateCount(item, count));
    }

    public static void ItemUpdateDurability(PlayerItemsTemplate item)
    {
        Raise(new EventItemUpdateDurability(item));
    }

    public static void ItemDelete(PlayerItemsTemplate item)
    {
        Raise(new EventItemDelete(item));
    }

    public static void PlayerDropItem(List<SavePlayerItems> items)
    {
        Raise(new EventPlayerDropItem(items));
    }

    public static void DropItem(DropBox box)
    {
        Raise(new EventDropItem(box));
    }

    /// <summary>
    /// Destruction is reported by id alone, while DropItem and LootOpenBox hand over the DropBox
    /// itself.
    /// </summary>
    public static void DropItemDestroy(int id)
    {
        Raise(new EventDropItemDestroy(id));
    }

    public static void LootOpenBox(DropBox box)
    {
        Raise(new EventLootOpenBox(box));
    }

    public static void LootClose()
    {
        Raise(new EventLootClose());
    }

    public static void PlayerChestOpen(int id)
    {
        Raise(new EventPlayerChestOpen(id));
    }

    public static void OpenCraftPlace(string type)
    {
        Raise(new EventOpenCraftPlace(type));
    }

    public static void SaveBedPosition(SerializableVector3 position)
    {
        Raise(new EventSaveBedPosition(position));
    }

    public static void BuildingSpawn(BuildingTemplate building)
    {
        Raise(new EventBuildingSpawn(building));
    }

    public static void BuildingDespawn(int id)
    {
        Raise(new EventBuildingDespawn(id));
    }

    public static void TameNewPet()
    {
        Raise(new EventTameNewPet());
    }

    /// <summary>
    /// Death and resurrection carry the pet's NPCTemplate, while TameNewPet and TamePetUpdateHP
    /// carry nothing.
    /// </summary>
    public static void TamePetDie(NPCTemplate template)
    {
        Raise(new EventTamePetDie(template));
    }

    public static void TamePetResurrect(NPCTemplate template)
    {
        Raise(new EventTamePetResurrect(template));
    }

    public static void TamePetUpdateHP()
    {
        Raise(new EventTamePetUpdateHP());
    }

    /// <summary>
    /// NewSkill and UseSkill take the same SkillsEnum value but raise separate types, each with its
    /// own listeners.
    /// </summary>
    public static void NewSkill(SkillsEnum skill)
    {
        Raise(new EventNewSkill(skill));
    }

    public static void UseSkill(SkillsEnum skill)
    {
        Raise(new EventUseSkill(skill));
    }

    public static void TargetFind()
    {
        Raise(new EventTargetFind());
    }

    public static void TutorialNextStep()
    {
        Raise(new EventTutorialNextStep());
    }

    /// <summary>
    /// Inside this class, new EventCompleteQuest() still names the event class, because a
    /// new-expression looks up only types.
    /// </summary>
    public static void EventCompleteQuest()
    {
        Raise(new EventCompleteQuest());
    }

    public static void EventClaimQuest()
    {
        Raise(new EventClaimQuest());
    }

    public static void BuyItemEnd()
    {
        Raise(new EventBuyItemEnd());
    }

    /// <summary>
    /// Allocates a new EventOfferBuy on every call, even when no listener is registered.
    /// </summary>
    public static void OfferBuy()
    {
        Raise(new EventOfferBuy());
    }
}
