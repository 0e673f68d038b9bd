// Настройки сборки: рынок, ключи сервисов, отладка
public static class BuildSettings
{
    /// <summary>
    /// Selects the store case GameURL uses; markets without their own case fall back to the default
    /// links.
    /// </summary>
    public static TargetMarket Market = TargetMarket.GOOGLE_PLAY;
    public static bool isFree = true;
    /// <summary>
    /// When false, MyDebug.Log writes nothing.
    /// </summary>
    public static bool isDebug = false;
    public static string AppodealAppKey = "survival-appodeal-key";
    public static string bundle = "com.norsavio.survival";
}
