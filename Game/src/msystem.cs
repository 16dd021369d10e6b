using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

/// <summary>
/// The game's shared helpers: texts and settings from Data/, the stored account, and the
/// user's counters. The table lookups are in msystem_Tables.cs.
///
/// Where the user data lives (filled by title_gamestart.SettingUserData from ajax_GetUserData_v3):
///   //udata     Memory.LoadUserData     comma-separated ints, index = currency (ItemType):
///                                       1 money, 2 star, 8 heart; 0 and 3..7 are unused
///   //ubookn    Memory.LoadBookDataNormal  normal mandrakes harvested, slot = mandrake id
///   //ubookr    Memory.LoadBookDataRare    rare mandrakes, slot = mandrake id
///   //ubook_c   Memory.LoadMandrake3       mix mandrakes, same comma format as DataSlotList
///   //uillust   Memory.LoadIllustData      bought seeds and skins ("illust"), comma-separated
///                                          "0"/"1", index = illust id (seed item_id, skin value)
///   //useed     Memory.LoadShopItem        inventory items, slot = item id (140 watering can)
///   //umaterial Memory.MaterialData        materials, slot = material id
///   //explore   Memory.LoadTamhumData      expeditions completed, same comma format, slot = explore id
/// Cool-time and flower records are kept per id in Memory.LoadCoolTime / LoadFlowerData as
/// '|'-joined fields (see the sections below). Only the account (uuid, user key, login id) and
/// the combine try counts are kept on the device.
/// </summary>
public static partial class msystem {

	//====================================================================================
	// Texts and settings (Data/text.tsv, Data/setting.tsv, Data/setting_dev.tsv)
	// Each line is "key<TAB>value"; empty lines and lines starting with '#' are skipped.
	//====================================================================================

	private static Dictionary<string, string> s_Texts;
	private static Dictionary<string, string> s_Settings;
	private static Dictionary<string, string> s_DevSettings;

	public static string TextLoad(int text_id) {
		if (s_Texts == null) {
			s_Texts = ReadTable("text.tsv");
		}
		string text;
		if (s_Texts.TryGetValue(text_id.ToString(CultureInfo.InvariantCulture), out text)) {
			return text;
		}
		Debug.LogWarning("msystem.TextLoad : no text " + text_id);
		return string.Empty;
	}

	public static string SettingLoad(string key) {
		if (s_Settings == null) {
			s_Settings = ReadTable("setting.tsv");
		}
		return FindSetting(s_Settings, key, "SettingLoad");
	}

	public static string SettingDevLoad(string key) {
		string given;
		if (Engine.BuildSettings.TryGetValue(key, out given)) {
			return given;
		}
		if (s_DevSettings == null) {
			s_DevSettings = ReadTable("setting_dev.tsv");
		}
		return FindSetting(s_DevSettings, key, "SettingDevLoad");
	}

	private static string FindSetting(Dictionary<string, string> table, string key, string caller) {
		string value;
		if (table.TryGetValue(key, out value)) {
			return value;
		}
		Debug.LogWarning("msystem." + caller + " : no setting " + key);
		return string.Empty;
	}

	private static Dictionary<string, string> ReadTable(string file_name) {
		Dictionary<string, string> table = new Dictionary<string, string>();
		string path = Path.Combine(Engine.DataPath, file_name);
		foreach (string line in File.ReadAllLines(path)) {
			if (line.Length == 0 || line[0] == '#') {
				continue;
			}
			int tab = line.IndexOf('\t');
			if (tab < 0) {
				table[line.Trim()] = string.Empty;
			} else {
				table[line.Substring(0, tab).Trim()] = line.Substring(tab + 1);
			}
		}
		return table;
	}

	//====================================================================================
	// Fonts, colours, sprites
	//====================================================================================

	public static void Font_Reset(GameObject obj) {
		if (obj == null || FontReSetter.myFont == null) {
			return;
		}
		foreach (UILabel label in obj.GetComponentsInChildren<UILabel>(true)) {
			label.trueTypeFont = FontReSetter.myFont;
		}
	}

	public static Color SetColor(int r, int g, int b) {
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	public static Sprite toSprite(Texture texture) {
		Texture2D tex = (Texture2D)texture;
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	//====================================================================================
	// Account kept on the device (encrypted key names and values)
	//====================================================================================

	private const string KEY_UUID = "KEY-UUID";
	private const string KEY_USERKEY = "KEY-USERKEY";
	private const string KEY_SVKEY = "KEY-SVKEY";

	// True when an account is stored; it is then loaded into Memory.
	public static bool CheckUUID() {
		LoadUUID();
		return !string.IsNullOrEmpty(Memory.Instance.uuid);
	}

	public static void LoadUUID() {
		SimpleAES aes = new SimpleAES();
		string uuid = Load.LoadString(aes.Encrypt(KEY_UUID));
		if (string.IsNullOrEmpty(uuid)) {
			// None stored (a new install, or the account deleted): none in Memory either.
			Memory.Instance.uuid = null;
			return;
		}
		Memory.Instance.uuid = aes.Decrypt(uuid);
		Memory.Instance.userkey = aes.Decrypt(Load.LoadString(aes.Encrypt(KEY_USERKEY)));
		Memory.Instance.svkey = aes.Decrypt(Load.LoadString(aes.Encrypt(KEY_SVKEY)));
	}

	public static void SaveUUID(string uuid, string userkey, string svkey) {
		SimpleAES aes = new SimpleAES();
		Save.SaveString(aes.Encrypt(KEY_UUID), aes.Encrypt(uuid ?? string.Empty));
		Save.SaveString(aes.Encrypt(KEY_USERKEY), aes.Encrypt(userkey ?? string.Empty));
		Save.SaveString(aes.Encrypt(KEY_SVKEY), aes.Encrypt(svkey ?? string.Empty));
		Memory.Instance.uuid = uuid;
		Memory.Instance.userkey = userkey;
		Memory.Instance.svkey = svkey;
	}

	//====================================================================================
	// Currencies (//udata)
	//====================================================================================

	// Indexes 0..8 always exist (8 = heart).
	public const int USERDATA_LENGTH = 9;

	public static int[] LoadUserData() {
		string data = Memory.Instance.LoadUserData;
		string[] values = string.IsNullOrEmpty(data) ? new string[0] : data.Split(',');
		int[] result = new int[Math.Max(values.Length, USERDATA_LENGTH)];
		for (int i = 0; i < values.Length; i++) {
			result[i] = values[i].Trim().ToInt();
		}
		return result;
	}

	public static void SaveUserData(int[] data) {
		string[] values = new string[data.Length];
		for (int i = 0; i < data.Length; i++) {
			values[i] = data[i].ToString(CultureInfo.InvariantCulture);
		}
		Memory.Instance.LoadUserData = string.Join(",", values);
	}

	// Adds or takes away an amount.
	public static void ChangeUserData(int index, int value, bool isIncrease) {
		int[] data = GrowUserData(index);
		data[index] += isIncrease ? value : -value;
		SaveUserData(data);
	}

	// Sets the new balance the server answered with.
	public static void ChangeUserData(int index, int value) {
		int[] data = GrowUserData(index);
		data[index] = value;
		SaveUserData(data);
	}

	private static int[] GrowUserData(int index) {
		int[] data = LoadUserData();
		if (index >= data.Length) {
			Array.Resize(ref data, index + 1);
		}
		return data;
	}

	//====================================================================================
	// Inventory items (//useed, Memory.LoadShopItem)
	//====================================================================================

	private static DataSlotList Inventory() {
		if (Memory.Instance.LoadShopItem == null) {
			Memory.Instance.LoadShopItem = new DataSlotList();
		}
		return Memory.Instance.LoadShopItem;
	}

	public static int GetItemHaveCount(int item_id) {
		return Inventory().Get(item_id);
	}

	public static string GetItemKey(int item_id) {
		return Inventory().GetTableKey(item_id).ToString(CultureInfo.InvariantCulture);
	}

	public static void ChangeItemCount(int item_id, bool isIncrease, int item_count) {
		Inventory().Inc(item_id, isIncrease ? item_count : -item_count);
	}

	public static void SetInventory(int item_id, int item_count) {
		Inventory().Set(item_id, item_count);
	}

	//====================================================================================
	// Flowers (Memory.LoadFlowerData, index = flower/pod id 1..use_flower_count)
	// Record: [0] pod_key, [1] pod_id, [2] grow end (DateTime text), [3] mandrake id ("0" weed),
	//         [4] mandrake type (0 normal, 1 rare, 2 mix), [5] seed type, [6] grow seconds.
	//====================================================================================

	private const char RECORD_SEPARATOR = '|';

	/// <summary>
	/// From the server's flower values: start_time is now minus the seconds the flower has been
	/// growing (resttime), endtime_scalar the seconds from the start to the end (less after
	/// watering), endtime_scalar_origin the full grow time the growth stages are measured against.
	/// </summary>
	public static void ChangeFlowerTime(string pod_key, string pod_id, string start_time, int endtime_scalar,
		int mandrake_id, int rare, int seed_type, string endtime_scalar_origin) {
		DateTime end = DateTime.Parse(start_time).AddSeconds(endtime_scalar);
		string grow_seconds = endtime_scalar_origin.ToInt() > 0 ? endtime_scalar_origin : endtime_scalar.ToString(CultureInfo.InvariantCulture);
		SetFlowerRecord(pod_id, new string[] {
			pod_key, pod_id, end.ToString(), mandrake_id.ToString(), rare.ToString(), seed_type.ToString(), grow_seconds
		});
	}

	// After a harvest: the next plant with its end time already worked out.
	public static void SaveFlowerTime(string pod_key, string pod_id, string end_time, int next_id, int next_rare,
		int next_seed_type, string grow_seconds) {
		SetFlowerRecord(pod_id, new string[] {
			pod_key, pod_id, end_time, next_id.ToString(), next_rare.ToString(), next_seed_type.ToString(), grow_seconds
		});
	}

	public static string[] LoadFlowerTime(string flower_id) {
		string record = Memory.Instance.LoadFlowerData[flower_id.ToInt()];
		if (string.IsNullOrEmpty(record)) {
			return null;
		}
		return record.Split(RECORD_SEPARATOR);
	}

	private static void SetFlowerRecord(string pod_id, string[] fields) {
		Memory.Instance.LoadFlowerData[pod_id.ToInt()] = string.Join(RECORD_SEPARATOR.ToString(), fields);
	}

	//====================================================================================
	// Cool-times (Memory.LoadCoolTime, index = cool-time id: 1 sprinkler, 4 material gacha,
	// 10/11 ladybugs, Memory.pot_id[n] pots)
	// Record: [0] id, [1] start (DateTime text), [2] end (DateTime text), [3] item id,
	//         [4] "1" for a time-limited seed (planted with the 1000 random or 2000 event
	//         prefix, which [3] no longer carries), otherwise "0".
	//====================================================================================

	public static string[] LoadCoolTime(int id) {
		string record = Memory.Instance.LoadCoolTime[id];
		if (string.IsNullOrEmpty(record)) {
			return null;
		}
		return record.Split(RECORD_SEPARATOR);
	}

	/// <summary>
	/// resttime: seconds left until the end (negative once over); endtime: the whole length in
	/// seconds, so the start is the end minus it.
	/// </summary>
	public static void SaveCoolTimeFromServer(int id, string resttime, string endtime, string item_id) {
		DateTime end = DateTime.Now.AddSeconds(resttime.ToDouble());
		DateTime start = end.AddSeconds(-endtime.ToDouble());
		SetCoolTimeRecord(id, start, end, item_id);
	}

	// A new item on a running cool-time (an owned seed planted): the times stay.
	public static void SaveCoolTimeIdFromServer(int id, string item_id) {
		string[] record = LoadCoolTime(id);
		DateTime now = DateTime.Now;
		DateTime start = record == null ? now : DateTime.Parse(record[1]);
		DateTime end = record == null ? now : DateTime.Parse(record[2]);
		SetCoolTimeRecord(id, start, end, item_id);
	}

	// The cool-time was bought off: it ends now.
	public static void SetCoolTime(int id, string item_id) {
		string[] record = LoadCoolTime(id);
		DateTime now = DateTime.Now;
		DateTime start = record == null ? now : DateTime.Parse(record[1]);
		SetCoolTimeRecord(id, start, now, item_id);
	}

	// The sprinkler has rained: it recharges for its garden item's regen_time (minutes, less the
	// badge), as sent to the server in next_sprinkler_time.
	public static void ResetCoolTime(int id, int item_id) {
		Dictionary<string, string> item = OwlDataAssetManager.Instance.FindData("db_garden_items", "id", item_id.ToString())[0];
		int seconds = Equip_Skill.GetSprinklerCoolTime(item["regen_time"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		DateTime now = DateTime.Now;
		SetCoolTimeRecord(id, now, now.AddSeconds(seconds), item_id.ToString());
	}

	private static void SetCoolTimeRecord(int id, DateTime start, DateTime end, string item_id) {
		int item = item_id.ToInt();
		string limited = "0";
		if (item > Seed.EVENT_SEED_PREFIX) {
			item -= Seed.EVENT_SEED_PREFIX;
			limited = "1";
		} else if (item > Seed.RANDOM_SEED_PREFIX) {
			item -= Seed.RANDOM_SEED_PREFIX;
			limited = "1";
		}
		Memory.Instance.LoadCoolTime[id] = string.Join(RECORD_SEPARATOR.ToString(), new string[] {
			id.ToString(), start.ToString(), end.ToString(), item.ToString(), limited
		});
	}

	//====================================================================================
	// Mandrake book (type 0 normal, 1 rare, 2 mix)
	//====================================================================================

	public static int GetMandCount(int m_type, int m_id) {
		switch (m_type) {
		case 0: return Memory.Instance.LoadBookDataNormal == null ? 0 : Memory.Instance.LoadBookDataNormal.Get(m_id);
		case 1: return Memory.Instance.LoadBookDataRare == null ? 0 : Memory.Instance.LoadBookDataRare.Get(m_id);
		case 2: return DataSlotList.Parse(Memory.Instance.LoadMandrake3).Get(m_id);
		}
		return 0;
	}

	// Adds harvested or received mandrakes to the book.
	public static void SaveMandrakeCount(int m_type, int m_id, int count) {
		switch (m_type) {
		case 0:
			if (Memory.Instance.LoadBookDataNormal == null) {
				Memory.Instance.LoadBookDataNormal = new DataSlotList();
			}
			Memory.Instance.LoadBookDataNormal.Inc(m_id, count);
			break;
		case 1:
			if (Memory.Instance.LoadBookDataRare == null) {
				Memory.Instance.LoadBookDataRare = new DataSlotList();
			}
			Memory.Instance.LoadBookDataRare.Inc(m_id, count);
			break;
		case 2:
			SaveMandrake3(m_id, count);
			break;
		}
	}

	// Adds mix mandrakes (//ubook_c).
	public static void SaveMandrake3(int m_id, int count) {
		DataSlotList mix = DataSlotList.Parse(Memory.Instance.LoadMandrake3);
		mix.Inc(m_id, count);
		Memory.Instance.LoadMandrake3 = mix.ToString();
	}

	// Kinds found: normal, rare and mix mandrakes with a count above 0.
	public static int GetAllMandrakeCount() {
		return CountOwned(Memory.Instance.LoadBookDataNormal)
			+ CountOwned(Memory.Instance.LoadBookDataRare)
			+ GetMixMandrakeHaveCount();
	}

	public static int GetMixMandrakeHaveCount() {
		return CountOwned(DataSlotList.Parse(Memory.Instance.LoadMandrake3));
	}

	private static int CountOwned(DataSlotList list) {
		int count = 0;
		if (list == null) {
			return 0;
		}
		for (int i = 0; i < list.Count; i++) {
			if (list.Get(i) > 0) {
				count++;
			}
		}
		return count;
	}

	// A normal mandrake is mastered once harvested master_count times.
	public static bool GetMandMasterCheck(int m_id) {
		return GetMandCount(0, m_id) >= GetMandrakeData("0", m_id.ToString())["master_count"].ToInt();
	}

	// Shown seeds whose every mandrake has been found.
	public static int GetCompleteSeedCount() {
		int count = 0;
		Dictionary<int, Dictionary<string, string>> seeds = OwlDataAssetManager.Instance.FindData("db_seed_list", "show", "1");
		foreach (Dictionary<string, string> seed in seeds.Values) {
			Dictionary<int, Dictionary<string, string>> mandrakes = MandrakeListCreate(seed["item_id"]);
			bool complete = mandrakes.Count > 0;
			foreach (Dictionary<string, string> mand in mandrakes.Values) {
				if (GetMandCount(mand["type"].ToInt(), mand["id"].ToInt()) <= 0) {
					complete = false;
					break;
				}
			}
			if (complete) {
				count++;
			}
		}
		return count;
	}

	// Illustrations in the book that are unlocked: their expedition (check_tamhurm) was completed.
	public static int GetIllustHaveCount() {
		int count = 0;
		Dictionary<int, Dictionary<string, string>> illusts = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "show", "1");
		foreach (Dictionary<string, string> illust in illusts.Values) {
			if (LoadTamhumData(illust["check_tamhurm"].ToInt()) > 0) {
				count++;
			}
		}
		return count;
	}

	//====================================================================================
	// Bought seeds and skins (//uillust, Memory.LoadIllustData): "0" = not owned
	//====================================================================================

	// Callers index the result directly by item id.
	public const int SEED_SHOP_LENGTH = 1000;

	public static string[] LoadSeedShopData() {
		string data = Memory.Instance.LoadIllustData;
		string[] values = string.IsNullOrEmpty(data) ? new string[0] : data.Split(',');
		string[] result = new string[Math.Max(values.Length, SEED_SHOP_LENGTH)];
		for (int i = 0; i < result.Length; i++) {
			result[i] = i < values.Length && values[i].Trim().Length > 0 ? values[i].Trim() : "0";
		}
		return result;
	}

	public static void SaveSeedShopData(int illust_id) {
		string[] data = LoadSeedShopData();
		if (illust_id >= data.Length) {
			int old = data.Length;
			Array.Resize(ref data, illust_id + 1);
			for (int i = old; i < data.Length; i++) {
				data[i] = "0";
			}
		}
		data[illust_id] = "1";
		// Trailing unowned entries are not kept.
		int length = data.Length;
		while (length > 0 && data[length - 1] == "0") {
			length--;
		}
		Memory.Instance.LoadIllustData = string.Join(",", data, 0, length);
	}

	public static bool CheckSeedItem(string seed_id) {
		return LoadSeedShopData()[seed_id.ToInt()] != "0";
	}

	/// <summary>
	/// Unlock conditions of skins and backgrounds (db_item_skins condition/value):
	/// "0" always; "1" mandrake kinds found >= value; "2" illustrations >= value;
	/// "3" expedition value completed; "4" mix mandrake value found; "5" bought (value = illust id).
	/// </summary>
	public static bool CheckSlotUnLock(string condition, string value) {
		switch (condition) {
		case "0": return true;
		case "1": return GetAllMandrakeCount() >= value.ToInt();
		case "2": return GetIllustHaveCount() >= value.ToInt();
		case "3": return LoadTamhumData(value.ToInt()) > 0;
		case "4": return GetMandCount(2, value.ToInt()) > 0;
		case "5": return LoadSeedShopData()[value.ToInt()] != "0";
		}
		return false;
	}

	//====================================================================================
	// Expeditions (//explore, Memory.LoadTamhumData): completions per explore id
	//====================================================================================

	public static int LoadTamhumData(int explore_id) {
		return DataSlotList.Parse(Memory.Instance.LoadTamhumData).Get(explore_id);
	}

	public static void SaveTamhumData(int explore_id) {
		DataSlotList list = DataSlotList.Parse(Memory.Instance.LoadTamhumData);
		list.Inc(explore_id, 1);
		Memory.Instance.LoadTamhumData = list.ToString();
	}

	// Minutes the player's avatar takes off an expedition (its mandrake's tamhum_reduce, with the
	// badge applied).
	public static int GetMyAvataTime() {
		Dictionary<string, string> avata = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		int reduce = GetMandrakeData(avata["m_type"], avata["m_id"])["tamhum_reduce"].ToInt();
		if (Memory.Instance.user_Equip_slot_1_badge == "0") {
			return reduce;
		}
		return Equip_Skill.GetTamhumTimeReduceFromBadgeItem(reduce, Memory.Instance.user_Equip_slot_1_badge);
	}

	//====================================================================================
	// Badges and emoticons owned (Memory.LoadBadgeInventory, index = item id)
	//====================================================================================

	public static bool LoadEquipInven(string item_id) {
		List<bool> inven = Memory.Instance.LoadBadgeInventory;
		int id = item_id.ToInt();
		return inven != null && id < inven.Count && inven[id];
	}

	public static void SaveEquipInven(string item_id) {
		if (Memory.Instance.LoadBadgeInventory == null) {
			Memory.Instance.LoadBadgeInventory = new List<bool>();
		}
		List<bool> inven = Memory.Instance.LoadBadgeInventory;
		int id = item_id.ToInt();
		while (inven.Count <= id) {
			inven.Add(false);
		}
		inven[id] = true;
	}

	//====================================================================================
	// Material combine: failed tries per material, kept on the device
	//====================================================================================

	public static int LoadCombineMateTryCount(int material_id) {
		return Load.LoadInt("COMBINE_MATE_TRY_" + material_id);
	}

	public static void SaveCombineMateTryCount(int material_id, int count) {
		Save.SaveInt("COMBINE_MATE_TRY_" + material_id, count);
	}

	//====================================================================================
	// Checks
	//====================================================================================

	// Already rewarded for sharing this mandrake (Memory.SNSResult* by type, index = id).
	public static bool CheckSNSResult(int m_type, int m_id) {
		List<bool> list = null;
		switch (m_type) {
		case 0: list = Memory.Instance.SNSResultNormal; break;
		case 1: list = Memory.Instance.SNSResultRare; break;
		case 2: list = Memory.Instance.SNSResultMix; break;
		}
		return list != null && m_id >= 0 && m_id < list.Count && list[m_id];
	}

	// Logged in with the user data loaded, so a harvest can go to the server.
	public static bool IsGame_State_Normal() {
		return !string.IsNullOrEmpty(Memory.Instance.userkey) && !string.IsNullOrEmpty(Memory.Instance.uuid)
			&& Memory.Instance.LoadUserData != null;
	}

	// Only English letters, digits and the characters in allowed.
	public static bool IsEnableString(string text, string allowed = "") {
		if (string.IsNullOrEmpty(text)) {
			return false;
		}
		foreach (char c in text) {
			if (!IsAsciiLetter(c) && !(c >= '0' && c <= '9') && allowed.IndexOf(c) < 0) {
				return false;
			}
		}
		return true;
	}

	// Made of allowed characters and holding at least one English letter.
	public static bool IsCheckEnglish(string text, string allowed) {
		if (!IsEnableString(text, allowed)) {
			return false;
		}
		foreach (char c in text) {
			if (IsAsciiLetter(c)) {
				return true;
			}
		}
		return false;
	}

	private static bool IsAsciiLetter(char c) {
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
	}

	// Entries that hold something.
	public static int StringArrayCount(string[] values) {
		int count = 0;
		foreach (string value in values) {
			if (!string.IsNullOrEmpty(value)) {
				count++;
			}
		}
		return count;
	}
}
