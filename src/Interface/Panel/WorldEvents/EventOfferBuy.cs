/// <summary>
/// Carries no data and is raised by WorldEvents.OfferBuy; its type selects the listeners.
/// </summary>
public class EventOfferBuy : WorldEvents
{
}
