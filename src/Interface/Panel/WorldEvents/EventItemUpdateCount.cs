/// <summary>
/// Carries both the item and the count passed to WorldEvents.ItemUpdateCount, unchanged.
/// </summary>
public class EventItemUpdateCount : WorldEvents
{
    public PlayerItemsTemplate item;

    public int count;

    public EventItemUpdateCount(PlayerItemsTemplate item, int count)
    {
        this.item = item;
        this.count = count;
    }
}
