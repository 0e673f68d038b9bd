namespace Survival.Incendent
{
    // Вид условия в окне квеста: без отметки, выполнено, можно пропустить за деньги
    public enum CheckConditionVisualState
    {
        None,
        Check,
        Cost
    }
}
