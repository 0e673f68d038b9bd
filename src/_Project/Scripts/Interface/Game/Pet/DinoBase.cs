using System.Collections.Generic;
using UnityEngine;

// Справочник о динозаврах (период, длина, рост, вес, описание): таблица data/dino_base
// (CSV: ключ, English, Russian); ключа нет в таблице - общая локализация
public static class DinoBase
{
    private static Dictionary<string, string[]> _table;

    public static string GetText(string key)
    {
        if (_table == null)
        {
            _table = new Dictionary<string, string[]>();
            TextAsset asset = Resources.Load<TextAsset>("data/dino_base");
            string[,] grid = asset != null ? CSVReader.SplitCsvGrid(asset.text) : new string[0, 0];
            for (int y = 0; y < grid.GetLength(1); y++)
            {
                if (!string.IsNullOrEmpty(grid[0, y]))
                {
                    _table[grid[0, y].Trim()] = new[] { grid[1, y], grid.GetLength(0) > 2 ? grid[2, y] : null };
                }
            }
        }

        string[] texts;
        if (key == null || !_table.TryGetValue(key, out texts))
        {
            return Localization.GetText(key);
        }
        string text = texts[Localization.instance.Lang == Localization.Language.Russian ? 1 : 0];
        return (string.IsNullOrEmpty(text) ? texts[0] ?? string.Empty : text).Replace("\\n", "\n");
    }
}
