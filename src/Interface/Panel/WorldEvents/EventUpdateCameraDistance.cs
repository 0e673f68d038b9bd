/// <summary>
/// Carries the int distance passed to WorldEvents.UpdateCameraDistance, unchanged.
/// </summary>
public class EventUpdateCameraDistance : WorldEvents
{
    public int distance;

    public EventUpdateCameraDistance(int distance)
    {
        this.distance = distance;
    }
}
