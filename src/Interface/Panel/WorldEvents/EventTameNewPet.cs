/// <summary>
/// Carries no data and is raised by WorldEvents.TameNewPet; its type selects the listeners.
/// </summary>
public class EventTameNewPet : WorldEvents
{
}
