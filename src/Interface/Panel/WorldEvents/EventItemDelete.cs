/// <summary>
/// Carries the PlayerItemsTemplate reference passed to WorldEvents.ItemDelete, unchanged.
/// </summary>
public class EventItemDelete : WorldEvents
{
    public PlayerItemsTemplate item;

    public EventItemDelete(PlayerItemsTemplate item)
    {
        this.item = item;
    }
}
