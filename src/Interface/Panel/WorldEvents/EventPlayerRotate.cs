/// <summary>
/// Carries the bool value passed to WorldEvents.PlayerRotate, unchanged.
/// </summary>
public class EventPlayerRotate : WorldEvents
{
    public bool value;

    public EventPlayerRotate(bool value)
    {
        this.value = value;
    }
}
