/// <summary>
/// Carries no data and is raised by WorldEvents.PlayerTP, a helper whose name differs from this
/// class.
/// </summary>
public class EventPlayerTeleport : WorldEvents
{
}
