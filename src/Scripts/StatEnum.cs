/// <summary>
/// Player stats: current values, their maxima, and combat stats.
/// </summary>
public enum StatEnum
{
    HP,
    FOOD,
    OXYGEN,
    MAX_HP,
    MAX_FOOD,
    MAX_OXYGEN,
    ATTACK,
    SPEED,
    RANGE,
    DEFENSE
}
