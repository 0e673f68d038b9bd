/// <summary>
/// Stores a world event for a named object, with current and maximum values set by the constructor.
/// </summary>
public class EventAttackObject : WorldEvents
{
    public string name;

    public float curValue;

    public float maxValue;

    public EventAttackObject(string name, float curValue, float maxValue)
    {
        this.name = name;
        this.curValue = curValue;
        this.maxValue = maxValue;
    }
}
