/// <summary>
/// Carries the msg text given to WorldEvents.BigSystemMsg, unchanged.
/// </summary>
public class EventBigSystemMsg : WorldEvents
{
    public string msg;

    public EventBigSystemMsg(string msg)
    {
        this.msg = msg;
    }
}
