/// <summary>
/// Carries no data and is raised by WorldEvents.SaveToDiskError; its type selects the listeners.
/// </summary>
public class EventSaveToDiskError : WorldEvents
{
}
