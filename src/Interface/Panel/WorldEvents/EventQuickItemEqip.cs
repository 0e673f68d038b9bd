/// <summary>
/// Carries the item passed to WorldEvents.QuickItemEqip; it is a separate type from EventItemEqip.
/// </summary>
public class EventQuickItemEqip : WorldEvents
{
    public PlayerItemsTemplate item;

    public EventQuickItemEqip(PlayerItemsTemplate item)
    {
        this.item = item;
    }
}
