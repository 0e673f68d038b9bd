/// <summary>
/// Carries no data and is raised by WorldEvents.BuyItemEnd; its type selects the listeners.
/// </summary>
public class EventBuyItemEnd : WorldEvents
{
}
