using System.Collections.Generic;
using OwlDataAssetComponent;
using UnityEngine;

/// <summary>
/// The table-backed part of msystem: mandrakes, seeds, avatars, houses, badges, expeditions and
/// the counts the books show. Mandrake types: 0 normal (db_mand_list_normal), 1 rare
/// (db_mand_list_rare), 2 mix (db_mand_list_mix). A seed's item_id is its mandrake group; pot
/// cool-times carry it plus 1000 (random seed) or 2000 (event seed).
/// </summary>
public static partial class msystem
{
	/// <summary>
	/// The event exploration area of db_tamhum_map; its expeditions are listed only while the
	/// server has their event enabled.
	/// </summary>
	public const int AREA_ID_EXPLORATION = 9;

	//============================================================================
	// Localizing
	//============================================================================
	/// <summary>
	/// Name of the column holding a text in the build's language. The tables carry one
	/// language, under the plain column name.
	/// </summary>
	public static string toLocalizingExtension(this string column)
	{
		return column;
	}

	//============================================================================
	// Mandrakes
	//============================================================================
	static string MandrakeTableOf(string type)
	{
		switch (type)
		{
			case "0": return "db_mand_list_normal";
			case "1": return "db_mand_list_rare";
			case "2": return "db_mand_list_mix";
		}
		return null;
	}

	/// <summary>
	/// A copy of the mandrake's row, or null for an unknown type or id.
	/// </summary>
	public static Dictionary<string, string> GetMandrakeData(string type, string id)
	{
		string table = MandrakeTableOf(type);
		if (table == null)
		{
			return null;
		}
		return FirstRow(OwlDataAssetManager.Instance.FindData(table, "id", id));
	}

	// The first of the rows FindData found, or null.
	static Dictionary<string, string> FirstRow(Dictionary<int, Dictionary<string, string>> rows)
	{
		if (rows.Count == 0)
		{
			return null;
		}
		return rows[0];
	}

	/// <summary>
	/// The key of the book slot list holding the mandrake's count, sent with harvests.
	/// </summary>
	public static string GetMandrakeTableKey(int type, int id)
	{
		if (type == 0)
		{
			return Memory.Instance.LoadBookDataNormal.GetTableKey(id).ToString();
		}
		if (type == 1)
		{
			return Memory.Instance.LoadBookDataRare.GetTableKey(id).ToString();
		}
		return "0";
	}

	public static string LoadMandrakeSpriteName(int type, int id)
	{
		return GetMandrakeData(type.ToString(), id.ToString())["sprite"];
	}

	/// <summary>
	/// The obtainable normal then rare mandrakes of a seed's group, as rows of "type" and "id".
	/// </summary>
	public static Dictionary<int, Dictionary<string, string>> MandrakeListCreate(string seedItemId)
	{
		string group = SeedGroupOf(seedItemId);
		Dictionary<int, Dictionary<string, string>> list = new Dictionary<int, Dictionary<string, string>>();
		string[] types = new string[] { "0", "1" };
		foreach (string type in types)
		{
			Dictionary<int, Dictionary<string, string>> rows = OwlDataAssetManager.Instance.FindData(MandrakeTableOf(type), "group", group);
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i]["get"] == "0")
				{
					continue;
				}
				Dictionary<string, string> entry = new Dictionary<string, string>();
				entry.Add("type", type);
				entry.Add("id", rows[i]["id"]);
				list.Add(list.Count, entry);
			}
		}
		return list;
	}

	/// <summary>
	/// The group's mandrake rows of one kind ("normal", "rare", anything else both), each with
	/// its type added as "m_type".
	/// </summary>
	public static Dictionary<int, Dictionary<string, string>> GetMandGroupList(string group, string kind)
	{
		List<string> types = new List<string>();
		if (kind != "rare")
		{
			types.Add("0");
		}
		if (kind != "normal")
		{
			types.Add("1");
		}
		Dictionary<int, Dictionary<string, string>> list = new Dictionary<int, Dictionary<string, string>>();
		foreach (string type in types)
		{
			Dictionary<int, Dictionary<string, string>> rows = OwlDataAssetManager.Instance.FindData(MandrakeTableOf(type), "group", group);
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i]["get"] == "0")
				{
					continue;
				}
				rows[i]["m_type"] = type;
				list.Add(list.Count, rows[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// The normal mandrake that walks for an avatar: the avatar's own for a normal one, the
	/// parent for a rare or mix one. Unknown avatars count as avatar 1.
	/// </summary>
	public static string GetNormalMandIDfromAvata(string avataId)
	{
		Dictionary<int, Dictionary<string, string>> avata = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avataId);
		if (avata.Count == 0)
		{
			avata = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", "1");
		}
		Dictionary<string, string> mand = GetMandrakeData(avata[0]["m_type"], avata[0]["m_id"]);
		// Follows parents until a normal mandrake is reached.
		while (mand["mandType"] != "0" && mand["parent_type"] != "-")
		{
			mand = GetMandrakeData(mand["parent_type"], mand["parent_id"]);
		}
		if (mand["mandType"] != "0")
		{
			return "1";
		}
		return mand["id"];
	}

	public static int GetAllMandrakeTotalCount()
	{
		return CountRows("db_mand_list_normal", "get", "1") + CountRows("db_mand_list_rare", "get", "1") + GetMixMandrakeTotalCount();
	}

	public static int GetMixMandrakeTotalCount()
	{
		return CountRows("db_mand_list_mix", "get", "1");
	}

	static int CountRows(string table, string column, string value)
	{
		return OwlDataAssetManager.Instance.FindData(table, column, value).Count;
	}

	/// <summary>
	/// Six mandrakes for a new treasure hunt: five distinct normal or rare ones, then one mix.
	/// Each row is the mandrake's row with "is_complete" and "slot_idx" (the server's slot, 1..6) added.
	/// </summary>
	public static List<Dictionary<string, string>> TreasureMandrakeList()
	{
		List<Dictionary<string, string>> pool = new List<Dictionary<string, string>>();
		pool.AddRange(OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "get", "1").Values);
		pool.AddRange(OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "get", "1").Values);
		List<Dictionary<string, string>> mix = new List<Dictionary<string, string>>(OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "get", "1").Values);

		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		for (int i = 0; i < 5 && pool.Count > 0; i++)
		{
			int pick = Random.Range(0, pool.Count);
			list.Add(pool[pick]);
			pool.RemoveAt(pick);
		}
		list.Add(mix[Random.Range(0, mix.Count)]);
		for (int i = 0; i < list.Count; i++)
		{
			list[i]["is_complete"] = "False";
			list[i]["slot_idx"] = (i + 1).ToString();
		}
		return list;
	}

	//============================================================================
	// Seeds
	//============================================================================
	/// <summary>
	/// A seed item id without the random (1000) or event (2000) prefix a pot cool-time carries.
	/// </summary>
	static string SeedGroupOf(string seedItemId)
	{
		int id;
		if (int.TryParse(seedItemId, out id) && id >= 1000)
		{
			return (id % 1000).ToString();
		}
		return seedItemId;
	}

	/// <summary>
	/// The first db_seed_list row of the seed item (random seeds: item "0").
	/// </summary>
	public static Dictionary<string, string> LoadSeedDataTypeDictionary(string seedItemId)
	{
		return FirstRow(LoadSeedDataTypeDictionaryAllLows(seedItemId));
	}

	/// <summary>
	/// Every db_seed_list row of the seed item, keyed 0..n-1.
	/// </summary>
	public static Dictionary<int, Dictionary<string, string>> LoadSeedDataTypeDictionaryAllLows(string seedItemId)
	{
		return OwlDataAssetManager.Instance.FindData("db_seed_list", "item_id", SeedGroupOf(seedItemId));
	}

	/// <summary>
	/// The db_seed_list row with the given row id (the shop list's slot id).
	/// </summary>
	public static Dictionary<string, string> LoadSeedDataTypeDictionaryFromID(string id)
	{
		return FirstRow(OwlDataAssetManager.Instance.FindData("db_seed_list", "id", id));
	}

	public static string LoadSeedDataString(string seedItemId, string column)
	{
		return LoadSeedDataTypeDictionary(seedItemId)[column];
	}

	/// <summary>
	/// One row per seed group the player has: a group counts once one of its mandrakes is owned,
	/// and, unless onlyWithMandrake, also once the seed was bought.
	/// </summary>
	public static List<Dictionary<string, string>> CreateHaveSeedList(bool onlyWithMandrake)
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		List<string> seen = new List<string>();
		int count = OwlDataAssetManager.Instance.GetDBDataCount("db_seed_list");
		for (int i = 0; i < count; i++)
		{
			Dictionary<string, string> row = OwlDataAssetManager.Instance.GetDataRow("db_seed_list", i.ToString());
			string item = row["item_id"];
			if (item == "0" || seen.Contains(item))
			{
				continue;
			}
			bool have = false;
			Dictionary<int, Dictionary<string, string>> mands = MandrakeListCreate(item);
			for (int m = 0; m < mands.Count && !have; m++)
			{
				have = GetMandCount(int.Parse(mands[m]["type"]), int.Parse(mands[m]["id"])) > 0;
			}
			if (!have && !onlyWithMandrake)
			{
				have = LoadSeedShopData()[int.Parse(item)] != "0";
			}
			if (have)
			{
				seen.Add(item);
				list.Add(row);
			}
		}
		return list;
	}

	/// <summary>
	/// House size of a seed group, 1 to 3, by the share of its mandrakes owned: all gives 3, at
	/// least half gives 2.
	/// </summary>
	public static int GetHouseLevel(string seedItemId)
	{
		Dictionary<int, Dictionary<string, string>> mands = MandrakeListCreate(seedItemId);
		int have = 0;
		for (int i = 0; i < mands.Count; i++)
		{
			if (GetMandCount(int.Parse(mands[i]["type"]), int.Parse(mands[i]["id"])) > 0)
			{
				have++;
			}
		}
		if (have >= mands.Count)
		{
			return 3;
		}
		if (have * 2 >= mands.Count)
		{
			return 2;
		}
		return 1;
	}

	//============================================================================
	// Shop and slots
	//============================================================================
	/// <summary>
	/// Sprite of a price type's icon: 1 coins, 2 stars, 8 hearts, 140 watering cans, 141/142
	/// tickets.
	/// </summary>
	public static string GetIconFromPriceType(string priceType)
	{
		switch (priceType)
		{
			case "1": return "icon_coin_01";
			case "2": return "icon_star_01";
			case "8": return "icon_heart_01";
			case "140": return "icon_water_01";
			case "141": return "icon_ticket_141";
			case "142": return "icon_ticket_142";
		}
		return "icon_coin_01";
	}

	/// <summary>
	/// Image of a list entry's state tag ("new", "hot", "event", "limited", "sale"); "-" for
	/// none.
	/// </summary>
	public static string Hot_icon_name(string state)
	{
		switch (state)
		{
			case "new": return "UI_icon_new";
			case "hot": return "UI_icon_hot";
			case "event": return "UI_icon_event";
			case "limited": return "UI_icon_limited";
			case "sale": return "UI_icon_sale";
		}
		return "-";
	}

	/// <summary>
	/// The hint shown on a locked skin, for the conditions CheckSlotUnLock tests: 1 mandrake
	/// kinds found, 2 illustrations, 3 expedition done, 4 mix mandrake found, 5 bought.
	/// </summary>
	public static string SlotUnlockConditionString(string condition, string value)
	{
		switch (condition)
		{
			case "1": return string.Format("Find {0} kinds of mandrakes", value);
			case "2": return string.Format("Collect {0} illustrations", value);
			case "3": return string.Format("Complete the expedition {0}", OwlDataAssetManager.Instance.GetDataById("db_tamhum_list", toLocalizingExtension("name"), value));
			case "4": return string.Format("Find {0}", OwlDataAssetManager.Instance.GetDataById("db_mand_list_mix", toLocalizingExtension("character_name"), value));
			case "5": return "Buy to unlock";
		}
		return string.Empty;
	}

	/// <summary>
	/// A setting of the ads table (db_unityads, column "value" of the row with that key).
	/// </summary>
	public static string GetUnityAdsDB(string key)
	{
		Dictionary<string, string> row = FirstRow(OwlDataAssetManager.Instance.FindData("db_unityads", "key", key));
		return row == null ? null : row[toLocalizingExtension("value")];
	}

	//============================================================================
	// Badges and emoticons (db_equip_item)
	//============================================================================
	public static bool CheckEquipItemState(Dictionary<string, string> item)
	{
		return LoadEquipInven(item["item_id"]);
	}

	/// <summary>
	/// Number of extra emoticons sold with a set (rows whose set_id is the item).
	/// </summary>
	public static int CheckEquipItemSetItemCount(string itemId)
	{
		return CountRows("db_equip_item", "set_id", itemId);
	}

	/// <summary>
	/// The clips a set shows in turn: the item's own clip, then each set member's.
	/// </summary>
	public static string[] GetEquipItemSetItems(string itemId, string clipName)
	{
		Dictionary<int, Dictionary<string, string>> rows = OwlDataAssetManager.Instance.FindData("db_equip_item", "set_id", itemId);
		string[] clips = new string[rows.Count + 1];
		clips[0] = clipName;
		for (int i = 0; i < rows.Count; i++)
		{
			clips[i + 1] = rows[i]["clip_name"];
		}
		return clips;
	}

	//============================================================================
	// Expeditions and books
	//============================================================================
	/// <summary>
	/// Whether an expedition row's conditions are met: the mandrake check_mand_type/_id owned and
	/// the expeditions check_tam_1..3 done ("-" = no condition).
	/// </summary>
	public static bool CheckJoGun(Dictionary<string, string> tamhum)
	{
		if (tamhum["check_mand_type"] != "-" && tamhum["check_mand_id"] != "-")
		{
			if (GetMandCount(int.Parse(tamhum["check_mand_type"]), int.Parse(tamhum["check_mand_id"])) <= 0)
			{
				return false;
			}
		}
		for (int i = 1; i <= 3; i++)
		{
			string check = tamhum["check_tam_" + i];
			if (check != "-" && LoadTamhumData(int.Parse(check)) <= 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Help topics shown and not read yet (HELPCHECKED holds read flags by id-1).
	/// </summary>
	public static int GetHelpCount()
	{
		List<bool> read = new List<bool>();
		IEnumerable<bool> saved = Load.LoadBoolArray("HELPCHECKED");
		if (saved != null)
		{
			read.AddRange(saved);
		}
		Dictionary<int, Dictionary<string, string>> rows = OwlDataAssetManager.Instance.FindData("db_help", "show", "1");
		int count = 0;
		for (int i = 0; i < rows.Count; i++)
		{
			int index = int.Parse(rows[i]["id"]) - 1;
			if (index >= read.Count || !read[index])
			{
				count++;
			}
		}
		return count;
	}

	public static int GetFullIllustCount()
	{
		return CountRows("db_illust_list_v2", "show", "1");
	}

	/// <summary>
	/// The story ids the story book lists (db_dogam_story_list_v3 rows with get 1, columns
	/// "1".."8").
	/// </summary>
	static List<string> BookStoryIds()
	{
		List<string> ids = new List<string>();
		Dictionary<int, Dictionary<string, string>> rows = OwlDataAssetManager.Instance.FindData("db_dogam_story_list_v3", "get", "1");
		for (int i = 0; i < rows.Count; i++)
		{
			for (int k = 1; k <= 8; k++)
			{
				string id = rows[i][k.ToString()];
				if (id != "-" && !ids.Contains(id))
				{
					ids.Add(id);
				}
			}
		}
		return ids;
	}

	public static int GetFullStoryCount()
	{
		return BookStoryIds().Count;
	}

	/// <summary>
	/// Stories unlocked: those whose expedition (check_tamhurm) has been done.
	/// </summary>
	public static int GetStoryCount()
	{
		int count = 0;
		foreach (string id in BookStoryIds())
		{
			string tamhum = OwlDataAssetManager.Instance.GetDataById("db_story_list", "check_tamhurm", id);
			if (LoadTamhumData(int.Parse(tamhum)) > 0)
			{
				count++;
			}
		}
		return count;
	}
}
