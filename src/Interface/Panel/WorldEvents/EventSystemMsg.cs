/// <summary>
/// Carries the msg text given to WorldEvents.SystemMsg, without filtering.
/// </summary>
public class EventSystemMsg : WorldEvents
{
    public string msg;

    public EventSystemMsg(string msg)
    {
        this.msg = msg;
    }
}
