// Отправка событий DevToDev с параметрами
public static class DevToDevAnalytics
{
    public static void CustomEvent(string eventName, params DevToDevParam[] parameters)
    {
        // Events without parameters use the parameterless overload.
        if (parameters.Length == 0)
        {
            DevToDev.Analytics.CustomEvent(eventName);
            return;
        }

        DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
        foreach (DevToDevParam param in parameters)
        {
            // A non-null string wins; otherwise intValue is sent, so a parameter built with a null
            // string is sent as 0.
            if (param.stringValue != null)
            {
                eventParams.AddParam(param.key, param.stringValue);
            }
            else
            {
                eventParams.AddParam(param.key, param.intValue);
            }
        }
        DevToDev.Analytics.CustomEvent(eventName, eventParams);
    }
}
