/*
 * Carries the same BuildingTemplate reference that was passed to WorldEvents.BuildingSpawn.
 */
using Survival.Building;

public class EventBuildingSpawn : WorldEvents
{
    public BuildingTemplate building;

    public EventBuildingSpawn(BuildingTemplate building)
    {
        this.building = building;
    }
}
