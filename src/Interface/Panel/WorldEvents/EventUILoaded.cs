/// <summary>
/// Carries no data and is raised by WorldEvents.UIIsLoaded, a helper whose name differs from this
/// class.
/// </summary>
public class EventUILoaded : WorldEvents
{
}
