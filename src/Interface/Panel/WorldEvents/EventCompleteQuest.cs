/// <summary>
/// Carries no data and is raised by WorldEvents.EventCompleteQuest; its type selects the listeners.
/// </summary>
public class EventCompleteQuest : WorldEvents
{
}
