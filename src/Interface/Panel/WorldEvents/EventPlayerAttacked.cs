/// <summary>
/// Event for the player being attacked, carrying the related u_obj.
/// </summary>
public class EventPlayerAttacked : WorldEvents
{
    public UniqueObject u_obj;

    public EventPlayerAttacked(UniqueObject u_obj)
    {
        this.u_obj = u_obj;
    }
}
