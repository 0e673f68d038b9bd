/// <summary>
/// Carries no data and is raised by WorldEvents.UpdateSpeedBtn; its type selects the listeners.
/// </summary>
public class EventUpdateSpeedBtn : WorldEvents
{
}
