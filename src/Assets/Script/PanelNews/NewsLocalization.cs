// Локализация новостей: их ключи лежат в общей таблице локализации (data/localization)
public static class NewsLocalization
{
	public static string GetText(string key)
	{
		return Localization.GetText(key);
	}
}
