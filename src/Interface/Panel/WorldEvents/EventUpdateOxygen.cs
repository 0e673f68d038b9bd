/// <summary>
/// Carries no data and is raised by WorldEvents.UpdateOxygen; its type selects the listeners.
/// </summary>
public class EventUpdateOxygen : WorldEvents
{
}
