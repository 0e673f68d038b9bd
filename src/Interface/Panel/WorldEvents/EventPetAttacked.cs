/// <summary>
/// Event for a pet being attacked, carrying the related u_obj.
/// </summary>
public class EventPetAttacked : WorldEvents
{
    public UniqueObject u_obj;

    public EventPetAttacked(UniqueObject u_obj)
    {
        this.u_obj = u_obj;
    }
}
