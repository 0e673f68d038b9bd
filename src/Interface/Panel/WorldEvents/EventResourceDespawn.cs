/// <summary>
/// Carries objectUniqueId, which SpawnResourceController uses to find the resource to hide.
/// </summary>
public class EventResourceDespawn : WorldEvents
{
    public int objectUniqueId;

    public EventResourceDespawn(int objectUniqueId)
    {
        this.objectUniqueId = objectUniqueId;
    }
}
