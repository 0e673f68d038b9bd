/// <summary>
/// Carries the isAttack flag, which can be true or false, from WorldEvents.OnAttack.
/// </summary>
public class EventOnAttack : WorldEvents
{
    public bool isAttack;

    public EventOnAttack(bool isAttack)
    {
        this.isAttack = isAttack;
    }
}
