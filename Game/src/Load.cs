using UnityEngine;
using System;

/// <summary>
/// Static reader over PlayerPrefs for what Save writes. A missing key reads as false, 0, "" or
/// (for a string array) null.
/// </summary>
public static class Load {

	// Callers index bool arrays directly by id (e.g. HELPCHECKED by help id), so a loaded array is
	// never shorter than this.
	public const int BOOL_ARRAY_MIN_LENGTH = 256;

	public static bool LoadBool(string key) {
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	public static int LoadInt(string key) {
		return PlayerPrefs.GetInt(key, 0);
	}

	public static long LoadLong(string key) {
		long value;
		if (long.TryParse(PlayerPrefs.GetString(key, "0"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value)) {
			return value;
		}
		return 0;
	}

	public static string LoadString(string key) {
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static string[] LoadStringArray(string key) {
		if (!PlayerPrefs.HasKey(key)) {
			return null;
		}
		string data = PlayerPrefs.GetString(key, string.Empty);
		if (data.Length == 0) {
			return new string[0];
		}
		return data.Split(Save.ARRAY_SEPARATOR);
	}

	public static bool[] LoadBoolArray(string key) {
		string row = PlayerPrefs.GetString(key, string.Empty);
		bool[] values = new bool[Math.Max(row.Length, BOOL_ARRAY_MIN_LENGTH)];
		for (int i = 0; i < row.Length; i++) {
			values[i] = row[i] == '1';
		}
		return values;
	}
}
