/// <summary>
/// Lists the four markets a build of the game can target.
/// </summary>
public enum TargetMarket
{
    GOOGLE_PLAY,
    AMAZON,
    IOS,
    RUSTORE
}
