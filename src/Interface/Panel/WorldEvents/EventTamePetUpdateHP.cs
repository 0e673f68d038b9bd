/// <summary>
/// Carries no data and is raised by WorldEvents.TamePetUpdateHP; its type selects the listeners.
/// </summary>
public class EventTamePetUpdateHP : WorldEvents
{
}
