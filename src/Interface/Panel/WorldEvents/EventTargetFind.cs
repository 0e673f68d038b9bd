/// <summary>
/// Carries no data and is raised by WorldEvents.TargetFind; its type selects the listeners.
/// </summary>
public class EventTargetFind : WorldEvents
{
}
