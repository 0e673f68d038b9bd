/*
 * Holds the global menu and pause flags, plus a one-time startup routine for ads, analytics, frame
 * rate and the main-thread dispatcher.
 */
using UnityEngine;

// Приложение: однократная инициализация и общие флаги меню/паузы
public class MApplication
{
    private static MApplication _instance;

    // открыто полноэкранное меню
    public static bool fullMenu;
    // игра на паузе (реклама, покупка)
    public static bool pause;

    private bool isInit;

    public static MApplication instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MApplication();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Example: a 1080 by 1920 screen gives (540, 960, 0).
    /// </summary>
    public Vector3 ScreenCenter
    {
        get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
    }

    public void Init()
    {
        // Repeated calls return here, so the services start and the dispatcher object is created
        // only once.
        if (isInit)
        {
            return;
        }
        isInit = true;
        MyAppodeal.instance.Init();
        MyAnalytics.StartSession();
        Application.targetFrameRate = 60;
        GameObject mainThread = new GameObject("DoOnMainThread");
        mainThread.AddComponent<DoOnMainThread>();
        // The object survives scene loads, so queued actions keep running after a region reloads.
        Object.DontDestroyOnLoad(mainThread);
    }
}
