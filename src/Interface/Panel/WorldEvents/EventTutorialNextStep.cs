/// <summary>
/// Carries no data and is raised by WorldEvents.TutorialNextStep; its type selects the listeners.
/// </summary>
public class EventTutorialNextStep : WorldEvents
{
}
