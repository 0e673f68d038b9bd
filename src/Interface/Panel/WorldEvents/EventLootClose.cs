/// <summary>
/// Carries no data and is raised by WorldEvents.LootClose; its type selects the listeners.
/// </summary>
public class EventLootClose : WorldEvents
{
}
