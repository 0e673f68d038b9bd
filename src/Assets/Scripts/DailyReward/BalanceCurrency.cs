// Валюта ежедневной награды (те же значения, что у Currency.GOLD и Currency.SAPPHIRE)
public enum BalanceCurrency
{
    /// <summary>
    /// Read from XML by name, so renaming breaks parsing of existing data.
    /// </summary>
    GOLD,
    SAPPHIRE
}
