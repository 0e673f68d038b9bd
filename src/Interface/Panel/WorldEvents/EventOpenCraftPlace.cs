/// <summary>
/// Carries the type string passed to WorldEvents.OpenCraftPlace, unchanged.
/// </summary>
public class EventOpenCraftPlace : WorldEvents
{
    public string type;

    public EventOpenCraftPlace(string type)
    {
        this.type = type;
    }
}
