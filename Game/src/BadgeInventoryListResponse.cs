using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetBadgeInventoryList.aspx (JSON): the badges and emoticons the account owns.
/// </summary>
[Serializable]
public class BadgeInventoryListResponse
{
	public int result;
	public List<int> badge_inventory;	// the owned badge ids (db_equip_item item_id), any order

	/// <summary>
	/// One flag per badge id, index = badge id (as msystem.LoadEquipInven reads it); the list
	/// ends at the highest owned id.
	/// </summary>
	public List<bool> ToListFromBadgeInventory()
	{
		List<bool> list = new List<bool>();
		if (badge_inventory == null)
			return list;

		for (int i = 0; i < badge_inventory.Count; i++)
		{
			int index = badge_inventory[i];
			if (index < 0)
				continue;
			while (list.Count <= index)
				list.Add(false);
			list[index] = true;
		}
		return list;
	}
}
