namespace Survival.Incendent
{
    // Значок квеста в списке: новый, идёт время, выполнен, время вышло (купить время?), можно повторить
    public enum QuestIndicatorState
    {
        None,
        Alert,
        Time,
        Complete,
        Question,
        Repeat
    }
}
