// Какие значки показаны над животным: по расстоянию до игрока
public enum AnimalIndicatorState
{
    Default,
    Hp,
    State,
    Mode,
    None
}
