/// <summary>
/// Carries no data and is raised by WorldEvents.UpdateHP; its type selects the listeners.
/// </summary>
public class EventUpdateHP : WorldEvents
{
}
