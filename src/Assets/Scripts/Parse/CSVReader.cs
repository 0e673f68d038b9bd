using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		string[] lines = csvText.Split('\n');

		int width = 0;
		foreach (string line in lines)
		{
			width = Mathf.Max(width, SplitCsvLine(line).Length);
		}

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
