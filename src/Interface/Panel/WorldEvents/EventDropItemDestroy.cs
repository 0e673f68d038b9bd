/// <summary>
/// Carries only the id passed to WorldEvents.DropItemDestroy, not the box itself.
/// </summary>
public class EventDropItemDestroy : WorldEvents
{
    public int id;

    public EventDropItemDestroy(int id)
    {
        this.id = id;
    }
}
