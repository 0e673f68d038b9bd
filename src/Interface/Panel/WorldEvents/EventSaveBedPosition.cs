/// <summary>
/// Carries the SerializableVector3 passed to WorldEvents.SaveBedPosition, stored as given.
/// </summary>
public class EventSaveBedPosition : WorldEvents
{
    public SerializableVector3 bedRegisterPosition;

    public EventSaveBedPosition(SerializableVector3 bedRegisterPosition)
    {
        this.bedRegisterPosition = bedRegisterPosition;
    }
}
