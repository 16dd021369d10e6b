using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Counters indexed by slot (an item, material or mandrake id), as the server sends them in the
/// user data (//ubookn, //ubookr, //useed, //ututorial, //umaterial).
/// Wire format: comma-separated integers, the value at position n is slot n, e.g. "0,3,0,1" means
/// slot 1 holds 3 and slot 3 holds 1. An empty string is an empty list; a slot past the end
/// holds 0.
/// </summary>
public class DataSlotList {

	// The server keeps the slots in tables of this many; GetTableKey names the table of a slot.
	public const int SLOTS_PER_TABLE = 100;

	private List<int> m_Slots = new List<int>();

	public static DataSlotList Parse(string data) {
		DataSlotList list = new DataSlotList();
		if (string.IsNullOrEmpty(data)) {
			return list;
		}
		string[] values = data.Split(',');
		for (int i = 0; i < values.Length; i++) {
			int value;
			int.TryParse(values[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			list.m_Slots.Add(value);
		}
		return list;
	}

	public int Count {
		get { return m_Slots.Count; }
	}

	public int Get(int slot) {
		if (slot < 0 || slot >= m_Slots.Count) {
			return 0;
		}
		return m_Slots[slot];
	}

	public void Set(int slot, int value) {
		while (m_Slots.Count <= slot) {
			m_Slots.Add(0);
		}
		m_Slots[slot] = value;
	}

	// A negative count takes away.
	public void Inc(int slot, int count) {
		Set(slot, Get(slot) + count);
	}

	public int GetTableKey(int slot) {
		return slot / SLOTS_PER_TABLE;
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_Slots.Count; i++) {
			if (i > 0) {
				sb.Append(',');
			}
			sb.Append(m_Slots[i].ToString(CultureInfo.InvariantCulture));
		}
		return sb.ToString();
	}
}
