/// <summary>
/// Currency kinds; Balance stores only GOLD, SAPPHIRE and ANCILLARY.
/// </summary>
public enum Currency
{
    GOLD,
    SAPPHIRE,
    ANCILLARY,
    ADS,
    REAL
}
