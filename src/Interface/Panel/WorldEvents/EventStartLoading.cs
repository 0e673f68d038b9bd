/// <summary>
/// Carries no data and is raised by the helper WorldEvents.EventStartLoading.
/// </summary>
public class EventStartLoading : WorldEvents
{
}
