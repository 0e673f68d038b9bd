namespace Survival.Incendent
{
    // x.Cast(out T y): true и y = x, если x - объект вида T (null - false)
    public static class ActionCastHelper
    {
        public static bool Cast<T>(this object source, out T result) where T : class
        {
            result = source as T;
            return result != null;
        }
    }
}
