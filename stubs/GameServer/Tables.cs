// Stand-in for the maker's servers' copy of the game tables: reads the game's own Data/ files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

// tables/<name>.tsv: a header line of column names, then one row a line (tab separated).
// setting.tsv / setting_dev.tsv: "key<TAB>value" lines; '#' lines are comments.
public class ServerTables
{
	public string DataDir { get; private set; }

	Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();
	Dictionary<string, string> settings;
	Dictionary<string, string> devSettings;

	public ServerTables(string dataDir)
	{
		DataDir = dataDir;
	}

	public List<Dictionary<string, string>> Rows(string table)
	{
		List<Dictionary<string, string>> rows;
		if (tables.TryGetValue(table, out rows)) return rows;
		rows = ReadTsv(Path.Combine(DataDir, "tables", table + ".tsv"));
		tables[table] = rows;
		return rows;
	}

	// A header line of column names, then one row a line; no file gives no rows.
	public static List<Dictionary<string, string>> ReadTsv(string path)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		if (!File.Exists(path))
		{
			Console.WriteLine("GameServer: no table " + path);
			return rows;
		}
		string[] header = null;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] cells = line.Split('\t');
			if (header == null)
			{
				header = cells.Select(c => c.Trim().TrimStart('\uFEFF')).ToArray();
				continue;
			}
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < header.Length; i++) row[header[i]] = i < cells.Length ? cells[i] : "";
			rows.Add(row);
		}
		return rows;
	}

	public Dictionary<string, string> Row(string table, string column, string value)
	{
		return Rows(table).FirstOrDefault(r => r.ContainsKey(column) && r[column] == value);
	}

	public Dictionary<string, string> RowById(string table, int id)
	{
		return Row(table, "id", id.ToString(CultureInfo.InvariantCulture));
	}

	public string Setting(string key)
	{
		if (settings == null) settings = ReadKeyValues("setting.tsv");
		string v;
		return settings.TryGetValue(key, out v) ? v : "";
	}

	public int SettingInt(string key, int fallback = 0)
	{
		return ToInt(Setting(key), fallback);
	}

	public string DevSetting(string key)
	{
		if (devSettings == null) devSettings = ReadKeyValues("setting_dev.tsv");
		string v;
		return devSettings.TryGetValue(key, out v) ? v : "";
	}

	Dictionary<string, string> ReadKeyValues(string file)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		string path = Path.Combine(DataDir, file);
		if (!File.Exists(path)) return d;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("#")) continue;
			int tab = line.IndexOf('\t');
			if (tab < 0) continue;
			d[line.Substring(0, tab).Trim()] = line.Substring(tab + 1);
		}
		return d;
	}

	public static int ToInt(string s, int fallback = 0)
	{
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
		return fallback;
	}

	// Distinct values of a column over some tables, skipping "-" and empty cells.
	public List<string> Values(string column, params string[] tableNames)
	{
		List<string> list = new List<string>();
		foreach (string t in tableNames)
			foreach (Dictionary<string, string> r in Rows(t))
			{
				string v;
				if (r.TryGetValue(column, out v) && v != "" && v != "-" && v != "null" && !list.Contains(v)) list.Add(v);
			}
		return list;
	}

	// db_mand_list_normal / _rare / _mix by kind 0 / 1 / 2.
	public static string MandTable(int kind)
	{
		return kind == 1 ? "db_mand_list_rare" : kind == 2 ? "db_mand_list_mix" : "db_mand_list_normal";
	}
}
