/// <summary>
/// Reuses the data of EventAttackObject; exact-type dispatch keeps its listeners separate.
/// </summary>
public class EventAttackObjectPanel : EventAttackObject
{
    public EventAttackObjectPanel(string name, float curValue, float maxValue) : base(name, curValue, maxValue)
    {
    }
}
