/// <summary>
/// Carries the building id passed to WorldEvents.BuildingDespawn, exactly as given.
/// </summary>
public class EventBuildingDespawn : WorldEvents
{
    public int id;

    public EventBuildingDespawn(int id)
    {
        this.id = id;
    }
}
