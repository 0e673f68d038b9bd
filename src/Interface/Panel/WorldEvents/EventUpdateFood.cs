/// <summary>
/// Carries no data and is raised by WorldEvents.UpdateFood; its type selects the listeners.
/// </summary>
public class EventUpdateFood : WorldEvents
{
}
