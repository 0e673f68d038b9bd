/// <summary>
/// Event carrying the unique object in an attack, as u_obj.
/// </summary>
public class EventAttackUniqueObject : WorldEvents
{
    public UniqueObject u_obj;

    public EventAttackUniqueObject(UniqueObject u_obj)
    {
        this.u_obj = u_obj;
    }
}
