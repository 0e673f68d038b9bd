/// <summary>
/// Carries the authenticated flag from SystemEvents.GPGSLogin to its listeners.
/// </summary>
public class EventGPGSLogin : WorldEvents
{
    public bool authenticated;

    public EventGPGSLogin(bool authenticated)
    {
        this.authenticated = authenticated;
    }
}
