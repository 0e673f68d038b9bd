/// <summary>
/// Carries the chest id passed to WorldEvents.PlayerChestOpen, exactly as given.
/// </summary>
public class EventPlayerChestOpen : WorldEvents
{
    public int id;

    public EventPlayerChestOpen(int id)
    {
        this.id = id;
    }
}
