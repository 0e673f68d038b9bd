/// <summary>
/// Carries the item passed to WorldEvents.ItemEqipNoAnimation; it is a separate type from
/// EventItemEqip.
/// </summary>
public class EventItemEqipNoAnimation : WorldEvents
{
    public PlayerItemsTemplate item;

    public EventItemEqipNoAnimation(PlayerItemsTemplate item)
    {
        this.item = item;
    }
}
