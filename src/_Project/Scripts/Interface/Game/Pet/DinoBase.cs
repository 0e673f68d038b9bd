// Справочник о динозаврах (период, длина, рост, вес, описание): тексты по ключам общей локализации
public static class DinoBase
{
    public static string GetText(string key)
    {
        return Localization.GetText(key);
    }
}
