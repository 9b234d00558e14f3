using UnityEngine;
using System.Collections.Generic;

public class CSV
{
	/// <summary>
	/// Rows of comma-separated cells; blank lines are skipped.
	/// </summary>
	public static List<List<string>> LoadCSV(TextAsset textAsset)
	{
		List<List<string>> rows = new List<List<string>>();
		foreach (string line in textAsset.text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Trim().Length == 0)
				continue;
			rows.Add(new List<string>(row.Split(',')));
		}
		return rows;
	}
}
