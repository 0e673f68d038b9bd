/// <summary>
/// Carries no data and is raised by WorldEvents.ShowRateUs; its type selects the listeners.
/// </summary>
public class EventShowRateUs : WorldEvents
{
}
