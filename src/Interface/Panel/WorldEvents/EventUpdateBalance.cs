/// <summary>
/// Carries no data; only listeners registered for exactly this type receive it.
/// </summary>
public class EventUpdateBalance : WorldEvents
{
}
