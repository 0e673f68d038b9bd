/*
 * Looks up display text by key in the current language, using a CSV table loaded once on first
 * use. The language choice persists in PlayerPrefs. A missing translation falls back to the first
 * text column, and a missing key falls back to the key without its leading '#'.
 */
using System.Collections.Generic;
using UnityEngine;

// Локализация: таблица data/localization (CSV: ключ, English, Russian), если она есть в сборке;
// без таблицы ключ возвращается без '#'
public class Localization
{
    public enum Language
    {
        English,
        Russian
    }

    private static Localization _instance;
    /// <summary>
    /// Maps each key to its texts, one per column after the key column; the column index matches
    /// Language.
    /// </summary>
    private readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>();

    public static Localization instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Localization();
            }
            return _instance;
        }
    }

    public Language Lang
    {
        get { return (Language)PlayerPrefs.GetInt("Language", (int)Language.English); }
        set { PlayerPrefs.SetInt("Language", (int)value); }
    }

    /// <summary>
    /// Without the asset, the table stays empty and every lookup returns the stripped key.
    /// </summary>
    private Localization()
    {
        TextAsset asset = Resources.Load<TextAsset>("data/localization");
        if (asset == null)
        {
            return;
        }
        string[,] grid = CSVReader.SplitCsvGrid(asset.text);
        for (int y = 0; y < grid.GetLength(1); y++)
        {
            string key = grid[0, y];
            if (string.IsNullOrEmpty(key))
            {
                continue;
            }
            // Columns are indexed by the first dimension, and column 0 holds the key.
            string[] texts = new string[grid.GetLength(0) - 1];
            for (int x = 1; x < grid.GetLength(0); x++)
            {
                texts[x - 1] = grid[x, y];
            }
            table[key.Trim()] = texts;
        }
    }

    public static string GetText(string key)
    {
        return instance.getTextByKey(key);
    }

    public string getTextByKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string[] texts;
        if (table.TryGetValue(key, out texts))
        {
            // Example: with Lang set to Russian, column 1 is read, and if that cell is empty,
            // column 0 is used instead. A key not in the table, such as "#Axe", returns "Axe".
            int column = (int)Lang;
            string text = column < texts.Length ? texts[column] : null;
            if (string.IsNullOrEmpty(text) && texts.Length > 0)
            {
                text = texts[0];
            }
            if (!string.IsNullOrEmpty(text))
            {
                // Literal backslash-n sequences in the table become line breaks.
                return text.Replace("\\n", "\n");
            }
        }
        return key.TrimStart('#');
    }
}
