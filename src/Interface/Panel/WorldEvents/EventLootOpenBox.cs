/// <summary>
/// Carries the DropBox reference passed to WorldEvents.LootOpenBox, as given.
/// </summary>
public class EventLootOpenBox : WorldEvents
{
    public DropBox box;

    public EventLootOpenBox(DropBox box)
    {
        this.box = box;
    }
}
