public class EventAttackObjectPanel : WorldEvents
{
    public string name;

    public float curValue;

    public float maxValue;

    public EventAttackObjectPanel(string name, float curValue, float maxValue)
    {
        this.name = name;
        this.curValue = curValue;
        this.maxValue = maxValue;
    }
}
