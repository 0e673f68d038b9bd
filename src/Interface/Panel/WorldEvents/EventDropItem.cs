/// <summary>
/// Carries the DropBox reference passed to WorldEvents.DropItem, as given.
/// </summary>
public class EventDropItem : WorldEvents
{
    public DropBox box;

    public EventDropItem(DropBox box)
    {
        this.box = box;
    }
}
