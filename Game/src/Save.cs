using UnityEngine;
using System;

/// <summary>
/// Static writer over PlayerPrefs. Load reads back what is written here.
/// Bools are stored as int 0/1, longs as text, arrays as one string (see the formats below).
/// </summary>
public static class Save {

	// String arrays are joined with the unit separator, which never occurs in the saved values.
	public const char ARRAY_SEPARATOR = '\u001F';

	public static void SaveBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SaveInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static void SaveLong(string key, long value) {
		PlayerPrefs.SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	public static void SaveString(string key, string value) {
		PlayerPrefs.SetString(key, value ?? string.Empty);
		PlayerPrefs.Save();
	}

	public static void SaveStringArray(string key, string[] values) {
		PlayerPrefs.SetString(key, string.Join(ARRAY_SEPARATOR.ToString(), values));
		PlayerPrefs.Save();
	}

	// A bool array is saved as a row of '0'/'1' characters, one per entry.
	public static void SaveBoolArray(string key, bool[] values) {
		char[] row = new char[values.Length];
		for (int i = 0; i < values.Length; i++) {
			row[i] = values[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(key, new string(row));
		PlayerPrefs.Save();
	}

	public static void Delete(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}

	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
