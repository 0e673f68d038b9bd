/// <summary>
/// Carries no data and is raised by WorldEvents.EventClaimQuest; its type selects the listeners.
/// </summary>
public class EventClaimQuest : WorldEvents
{
}
