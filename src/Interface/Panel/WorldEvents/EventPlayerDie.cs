/// <summary>
/// Carries no data and is raised by WorldEvents.PlayerDie; its type selects the listeners.
/// </summary>
public class EventPlayerDie : WorldEvents
{
}
