// Параметр события DevToDev: имя и значение (число или строка)
public class DevToDevParam
{
    public string key;
    public int intValue;
    public string stringValue;

    public DevToDevParam(string key, int value)
    {
        this.key = key;
        intValue = value;
    }

    public DevToDevParam(string key, string value)
    {
        this.key = key;
        stringValue = value;
    }
}
