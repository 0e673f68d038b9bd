/// <summary>
/// Carries the item reference passed to WorldEvents.ItemUpdateDurability, with no other data.
/// </summary>
public class EventItemUpdateDurability : WorldEvents
{
    public PlayerItemsTemplate item;

    public EventItemUpdateDurability(PlayerItemsTemplate item)
    {
        this.item = item;
    }
}
