/*
 * Static helpers that apply an equipped badge's skill to game values: times, prices, harvest
 * coins, walk and box counts, and bug IDs. Every method except GetRareChance treats item id "0" as
 * no badge and returns the plain value, 0 or a default. Otherwise it takes the first row of
 * "db_equip_item" for that id and compares its "skill" column with one of the keys below. Whatever
 * the skill, the number it uses comes from the "time_reduce" column. The methods keep no state of
 * their own, so they can be called in any order.
 */
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;
using UnityEngine;

public class Equip_Skill : MonoBehaviour
{
	/// <summary>
	/// Skill keys that are compared with the "skill" column. A method only changes its value when
	/// the row's key matches one it checks.
	/// </summary>
	public static string BadgeSkill_Null = "-";
	public static string BadgeSkill_HarvestCoinPersent = "harvest_coin_per";
	public static string BadgeSkill_HarvestCoinAbsolut = "harvest_coin_abs";
	public static string BadgeSkill_TamhumTime_Persent = "tamhum_time_per";
	public static string BadgeSkill_TamhumTime_Absolute = "tamhum_time_abs";
	public static string BadgeSkill_TamhumTime_CompleteSeed = "tamhum_time_seed";
	public static string BadgeSkill_MaterialFreeGacha = "free_material_gacha";
	public static string BadgeSkill_Material1Prob = "material_id1_prob";
	public static string BadgeSkill_TamhumPrice_Persent = "tamhum_price_per";
	public static string BadgeSkill_TamhumPrice_Illust = "tamhum_price_illust";
	public static string BadgeSkill_SprinklerTime = "sprinkler_time";
	public static string BadgeSkill_SprinklerPower = "sprinkler_pow";
	public static string BadgeSkill_GogumaBox = "island_box";
	public static string BadgeSkill_GogumaWalk_Me = "island_walk_user";
	public static string BadgeSkill_GogumaWalk_Mand = "island_walk_mand";
	public static string BadgeSkill_LadyBugChange_S = "bug0_coin_add";
	public static string BadgeSkill_LadyBugChange_M = "bug1_coin_add";
	/// <summary>
	/// The badge amount is added to the time. With the percent skill, 300 and a value of 10 give a
	/// rate of 0.1 and floor(30) = 30, so the result is 330.
	/// </summary>
	public static int GetTamhumTimeReduceFromBadgeItem(int a_original_time, string a_item_id)
	{
		Debug.Log(a_item_id);
		if (a_item_id == "0")
		{
			return a_original_time;
		}
		// Only the row at index 0 of the lookup result is used.
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_TamhumTime_Persent)
		{
			float rate = equip_item["time_reduce"].ToSingle() * 0.01f;
			int badge_time = Mathf.FloorToInt((float)a_original_time * rate);
			return a_original_time + badge_time;
		}
		if (equip_item["skill"] == BadgeSkill_TamhumTime_Absolute)
		{
			return a_original_time + equip_item["time_reduce"].ToInt();
		}
		if (equip_item["skill"] == BadgeSkill_TamhumTime_CompleteSeed)
		{
			// Scales with completed seeds: 5 seeds at 2 each add 10.
			return a_original_time + msystem.GetCompleteSeedCount() * equip_item["time_reduce"].ToInt();
		}
		return a_original_time;
	}

	/// <summary>
	/// Only price type "1" is changed. Any other type, or no badge, returns the original price.
	/// </summary>
	public static int GetTamhumPrice(string a_price_type, int a_original_price, string a_item_id)
	{
		if (a_item_id == "0")
		{
			return a_original_price;
		}
		if (a_price_type != "1")
		{
			return a_original_price;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_TamhumPrice_Illust)
		{
			// Subtracts the number of illusts owned times the per-illust value.
			return a_original_price - msystem.GetIllustHaveCount() * equip_item["time_reduce"].ToInt();
		}
		if (equip_item["skill"] == BadgeSkill_TamhumPrice_Persent)
		{
			float rate = equip_item["time_reduce"].ToSingle() * 0.01f;
			// The discount is rounded up: a price of 95 at 10% gives ceil(9.5) = 10, so the result
			// is 85.
			int discount = Mathf.CeilToInt((float)a_original_price * rate);
			return a_original_price - discount;
		}
		return a_original_price;
	}

	public static int GetHarvestCoin(int a_mand_coin, string a_item_id)
	{
		if (a_item_id == "0")
		{
			return a_mand_coin;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_HarvestCoinAbsolut)
		{
			return a_mand_coin + equip_item["time_reduce"].ToInt();
		}
		if (equip_item["skill"] == BadgeSkill_HarvestCoinPersent)
		{
			float rate = equip_item["time_reduce"].ToSingle() * 0.01f;
			// The bonus is rounded down: 55 coins at 10% gives floor(5.5) = 5, so the result is
			// 60.
			int bonus_coin = Mathf.FloorToInt((float)a_mand_coin * rate);
			return a_mand_coin + bonus_coin;
		}
		return a_mand_coin;
	}

	/// <summary>
	/// Ignores both the mandrake type and the badge. It only turns a fraction into a whole percent,
	/// so 0.126 becomes 13.
	/// </summary>
	public static int GetRareChance(int a_mand_type, float a_prob, string a_item_id)
	{
		return Mathf.RoundToInt(a_prob * 100f);
	}

	/// <summary>
	/// Takes minutes and returns seconds. The badge value is also in minutes: 30 minutes with a
	/// value of 5 gives 1800 - 300 = 1500.
	/// </summary>
	public static int GetMaterialGachaTime(int a_original_time, string a_item_id)
	{
		int time_sec = a_original_time * 60;
		if (a_item_id == "0")
		{
			return time_sec;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_MaterialFreeGacha)
		{
			int badge_sec = equip_item["time_reduce"].ToInt() * 60;
			return time_sec - badge_sec;
		}
		return time_sec;
	}

	/// <summary>
	/// Only material id "1" can get a bonus. The badge value is multiplied by 1000, so 3 gives
	/// 3000. Every other case returns 0.
	/// </summary>
	public static int GetCombineMaterialID1Prob(string a_mate_id, string a_item_id)
	{
		if (a_item_id == "0" || a_mate_id != "1")
		{
			return 0;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_Material1Prob)
		{
			return equip_item["time_reduce"].ToInt() * 1000;
		}
		return 0;
	}

	public static int GetGogumaWalkCount(int a_slot_id, string a_item_id)
	{
		if (a_item_id == "0")
		{
			return 0;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		// Slot 0 takes only the user-walk skill. Any other slot takes only the mandrake-walk
		// skill.
		if (equip_item["skill"] == BadgeSkill_GogumaWalk_Me && a_slot_id == 0)
		{
			return equip_item["time_reduce"].ToInt();
		}
		if (equip_item["skill"] == BadgeSkill_GogumaWalk_Mand && a_slot_id != 0)
		{
			return equip_item["time_reduce"].ToInt();
		}
		return 0;
	}

	public static int GetGogumaBoxCount(string a_item_id)
	{
		if (a_item_id == "0")
		{
			return 0;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_GogumaBox)
		{
			return equip_item["time_reduce"].ToInt();
		}
		return 0;
	}

	/// <summary>
	/// Same minute-to-second rule as GetMaterialGachaTime: the badge's minutes are taken off the
	/// cooldown.
	/// </summary>
	public static int GetSprinklerCoolTime(int a_original_min, string a_item_id)
	{
		int time_sec = a_original_min * 60;
		if (a_item_id == "0")
		{
			return time_sec;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_SprinklerTime)
		{
			int badge_sec = equip_item["time_reduce"].ToInt() * 60;
			return time_sec - badge_sec;
		}
		return time_sec;
	}

	/// <summary>
	/// The input is already in seconds, but the badge value is still in minutes. It is multiplied
	/// by 60 and added.
	/// </summary>
	public static int GetSprinklerFlowerReduceTime(int a_original_sec, string a_item_id)
	{
		int time_sec = a_original_sec;
		if (a_item_id == "0")
		{
			return time_sec;
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_SprinklerPower)
		{
			int badge_sec = equip_item["time_reduce"].ToInt() * 60;
			return time_sec + badge_sec;
		}
		return time_sec;
	}

	/// <summary>
	/// Default IDs are "2000" when a_big is 1 and "1000" otherwise. A bug-change badge replaces
	/// only the size it names with the row's value. In the S-skill branch any a_big other than 0
	/// gives "2000", while without a badge only 1 does.
	/// </summary>
	public static string GetBugID(int a_big, string a_item_id)
	{
		if (a_item_id == "0")
		{
			if (a_big == 1)
			{
				return "2000";
			}
			return "1000";
		}
		Dictionary<string, string> equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
		if (equip_item["skill"] == BadgeSkill_LadyBugChange_S)
		{
			if (a_big == 0)
			{
				return equip_item["time_reduce"];
			}
			return "2000";
		}
		if (equip_item["skill"] == BadgeSkill_LadyBugChange_M)
		{
			if (a_big == 1)
			{
				return equip_item["time_reduce"];
			}
			return "1000";
		}
		if (a_big == 1)
		{
			return "2000";
		}
		return "1000";
	}
}
