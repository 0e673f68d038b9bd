using UnityEngine;

// Отладочный вывод: пишет в лог только в отладочной сборке, ошибки всегда
public static class MyDebug
{
    public static void Log(object message)
    {
        if (BuildSettings.isDebug)
        {
            Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
