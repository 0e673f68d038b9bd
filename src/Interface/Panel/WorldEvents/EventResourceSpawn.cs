/// <summary>
/// Carries objectUniqueId; SpawnResourceController calls SpawnObject on the matching child.
/// </summary>
public class EventResourceSpawn : WorldEvents
{
    public int objectUniqueId;

    public EventResourceSpawn(int objectUniqueId)
    {
        this.objectUniqueId = objectUniqueId;
    }
}
