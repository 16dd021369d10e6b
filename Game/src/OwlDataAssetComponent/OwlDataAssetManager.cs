using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace OwlDataAssetComponent {
/// <summary>
/// The game's data tables. Each table is one tab-separated file, Data/tables/&lt;name&gt;.tsv: the
/// first line names the columns, every further line is a row. Tables are read on first use.
/// Rows handed out are copies, so callers may change or extend them freely.
/// </summary>
public class OwlDataAssetManager {

	//============================================================================
	// Instance
	//============================================================================
	static OwlDataAssetManager m_Instance;

	public static OwlDataAssetManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = new OwlDataAssetManager();
			}
			return m_Instance;
		}
	}

	Dictionary<string, List<Dictionary<string, string>>> m_Tables = new Dictionary<string, List<Dictionary<string, string>>>();

	//============================================================================
	// Queries
	//============================================================================
	/// <summary>
	/// Every row whose column equals the value, keyed 0..n-1 in table order.
	/// </summary>
	public Dictionary<int, Dictionary<string, string>> FindData(string table, string column, string value) {
		Dictionary<int, Dictionary<string, string>> result = new Dictionary<int, Dictionary<string, string>>();
		foreach (Dictionary<string, string> row in GetTable(table)) {
			string cell;
			if (row.TryGetValue(column, out cell) && cell == value) {
				result.Add(result.Count, new Dictionary<string, string>(row));
			}
		}
		return result;
	}

	/// <summary>
	/// The column of the row whose "id" is the given id, or null when there is no such row.
	/// </summary>
	public string GetDataById(string table, string column, string id) {
		foreach (Dictionary<string, string> row in GetTable(table)) {
			string cell;
			if (row.TryGetValue("id", out cell) && cell == id) {
				string value;
				row.TryGetValue(column, out value);
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// The row at the given position (0-based, as a string).
	/// </summary>
	public Dictionary<string, string> GetDataRow(string table, string index) {
		return new Dictionary<string, string>(GetTable(table)[int.Parse(index)]);
	}

	public int GetDBDataCount(string table) {
		return GetTable(table).Count;
	}

	/// <summary>
	/// The column of the row at the given position.
	/// </summary>
	public string GetStringData(string table, string column, int index) {
		return GetTable(table)[index][column];
	}

	//============================================================================
	// Loading
	//============================================================================
	List<Dictionary<string, string>> GetTable(string table) {
		List<Dictionary<string, string>> rows;
		if (m_Tables.TryGetValue(table, out rows)) {
			return rows;
		}
		rows = new List<Dictionary<string, string>>();
		string path = Path.Combine(Engine.DataPath, "tables", table + ".tsv");
		if (!File.Exists(path)) {
			Debug.Log("OwlDataAssetManager : no table " + path);
		} else {
			string[] lines = File.ReadAllLines(path);
			string[] columns = lines[0].TrimEnd('\r').Split('\t');
			for (int i = 1; i < lines.Length; i++) {
				string line = lines[i].TrimEnd('\r');
				if (line.Length == 0) {
					continue;
				}
				string[] cells = line.Split('\t');
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < columns.Length; c++) {
					row[columns[c]] = c < cells.Length ? cells[c] : string.Empty;
				}
				rows.Add(row);
			}
		}
		m_Tables[table] = rows;
		return rows;
	}
}
}
