/// <summary>
/// Carries the PlayerItemsTemplate reference passed to WorldEvents.ItemEqip, unchanged.
/// </summary>
public class EventItemEqip : WorldEvents
{
    public PlayerItemsTemplate item;

    public EventItemEqip(PlayerItemsTemplate item)
    {
        this.item = item;
    }
}
