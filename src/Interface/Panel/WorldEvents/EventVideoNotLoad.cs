/// <summary>
/// Carries the place string passed to WorldEvents.VideoNotLoad, unchanged.
/// </summary>
public class EventVideoNotLoad : WorldEvents
{
    public string place;

    public EventVideoNotLoad(string place)
    {
        this.place = place;
    }
}
