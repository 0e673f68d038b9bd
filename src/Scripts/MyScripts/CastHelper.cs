// Приведение объекта к типу с проверкой
public static class CastHelper
{
    public static bool Cast<T>(object value, out T result)
    {
        if (value is T)
        {
            result = (T)value;
            return true;
        }
        result = default(T);
        return false;
    }
}
