// Системные события (вход в Google Play).
public static class SystemEvents
{
    public static void GPGSLogin(bool authenticated)
    {
        Events.instance.Raise(new EventGPGSLogin(authenticated));
    }
}
