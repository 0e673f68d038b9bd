/*
 * Parses CSV text into a two-dimensional string array indexed [column, row]. SplitCsvGrid first
 * rejoins physical lines whose quoted cell spans a newline. It then sizes the grid from the widest
 * row, using SplitCsvLine, and fills each cell with doubled quotes collapsed to one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		// строка CSV продолжается, пока в ней открыта кавычка: ячейка в кавычках может содержать перевод строки
		List<string> rows = new List<string>();
		foreach (string part in csvText.Split('\n'))
		{
			if (rows.Count > 0 && rows[rows.Count - 1].Count(c => c == '"') % 2 == 1) rows[rows.Count - 1] += "\n" + part;
			else rows.Add(part);
		}
		string[] lines = rows.ToArray();

		int width = 0;
		foreach (string line in lines)
		{
			width = Mathf.Max(width, SplitCsvLine(line).Length);
		}

		// The grid has one spare column and one spare row beyond the data. Those cells, and the
		// cells past the end of a short row, stay null.
		string[,] grid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < lines.Length; y++)
		{
			string[] row = SplitCsvLine(lines[y]);
			for (int x = 0; x < row.Length; x++)
			{
				grid[x, y] = row[x].Replace("\"\"", "\"");
			}
		}
		return grid;
	}

	public static string[] SplitCsvLine(string line)
	{
		return Regex.Matches(line, "(((?<x>(?=[,\\r\\n]+))|\"(?<x>([^\"]|\"\")+)\"|(?<x>[^,\\r\\n]+)),?)", RegexOptions.ExplicitCapture)
			.Cast<Match>()
			.Select(m => m.Groups[1].Value)
			.ToArray();
	}
}
