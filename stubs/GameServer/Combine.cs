// Stand-in for the maker's game server: materials, mix mandrakes (combine) and collection rewards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Account = ServerState.Account;
using CoolTime = ServerState.CoolTime;

public partial class GameServer
{
	void RegisterCombine()
	{
		Handle("ajax_GainMaterialForCooltime.aspx", GainMaterialForCooltime);
		Handle("ajax_AcquireMaterialForCurrency.aspx", AcquireMaterialForCurrency);
		Handle("ajax_AcquireMaterialForItem.aspx", AcquireMaterialForItem);
		Handle("ajax_AcquireMaterialForMaterial.aspx", AcquireMaterialForMaterial);
		Handle("ajax_SellMaterial.aspx", SellMaterial);
		Handle("ajax_CompositeMandrake.aspx", CompositeMandrake);
		Handle("ajax_GetCompleteCollectQuestList.aspx", GetCompleteCollectQuestList);
		Handle("ajax_CompleteCollectQuest.aspx", CompleteCollectQuest);
	}

	const int MaterialGachaCoolTime = 4;

	Dictionary<string, string> Material(int id)
	{
		return Tables.RowById("db_combine_mate_list_v2", id);
	}

	// A drawn material: known, a positive count, under the holding limit.
	bool MaterialFits(Account a, int id, int count)
	{
		return Material(id) != null && count > 0
			&& Account.Get(a.Materials, id) + count <= Tables.SettingInt("combine_getmate_limit", int.MaxValue);
	}

	//====================================================================================
	// Material gacha: free when cool-time 4 is over, or for coins/stars, or for a ticket
	//====================================================================================
	Reply GainMaterialForCooltime(Request req, Account a)
	{
		int id = req.Int("material_id"), count = req.Int("material_count"), length = req.Int("endtime");
		CoolTime c;
		int result = 0;
		if (!a.CoolTimes.TryGetValue(MaterialGachaCoolTime, out c)) result = 2;
		else if (c.RestSeconds > 0) result = 3;
		else if (!MaterialFits(a, id, count)) result = 4;
		if (result == 0)
		{
			Account.Inc(a.Materials, id, count);
			c.Start = DateTime.Now;
			c.Length = Math.Max(0, length);
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["material_id"] = id, ["material_count"] = result == 0 ? count : 0, ["endtime"] = length });
	}

	// The price must be one of the two gachas in the settings (combine_gacha1/2_type and _price).
	Reply AcquireMaterialForCurrency(Request req, Account a)
	{
		int id = req.Int("material_id"), count = req.Int("material_count");
		int money = req.Int("money"), star = req.Int("star");
		bool priced = false;
		for (int g = 1; g <= 2; g++)
		{
			int type = Tables.SettingInt("combine_gacha" + g + "_type"), price = Tables.SettingInt("combine_gacha" + g + "_price");
			if ((type == 1 && money == price && star == 0) || (type == 2 && star == price && money == 0)) priced = true;
		}
		int result = 0;
		if (BalancesDiffer(a, req)) result = 511;
		else if (!priced || !MaterialFits(a, id, count)) result = 2;
		else if (!Pay(a, money, star)) result = 532;
		if (result == 0) Account.Inc(a.Materials, id, count);
		else money = star = count = 0;
		return Reply.Json(new JsonObject { ["result"] = result, ["material_id"] = id, ["material_count"] = count, ["money"] = money, ["star"] = star });
	}

	Reply AcquireMaterialForItem(Request req, Account a)
	{
		int id = req.Int("material_id"), count = req.Int("material_count");
		int item = req.Int("item_id"), itemCount = req.Int("item_count");
		int result = 0;
		if (Account.Get(a.Inventory, item) != req.Int("current_item_count")) result = 511;
		else if (itemCount <= 0 || Account.Get(a.Inventory, item) < itemCount) result = 532;
		else if (!MaterialFits(a, id, count)) result = 2;
		if (result == 0)
		{
			Account.Inc(a.Inventory, item, -itemCount);
			Account.Inc(a.Materials, id, count);
		}
		else count = itemCount = 0;
		return Reply.Json(new JsonObject { ["result"] = result, ["material_id"] = id, ["material_count"] = count, ["item_id"] = item, ["item_count"] = itemCount });
	}

	// Turns combine_cnt of one material into another (drawn by the client) for coins/stars.
	Reply AcquireMaterialForMaterial(Request req, Account a)
	{
		int useId = req.Int("use_material_id"), useCount = req.Int("use_material_count");
		int id = req.Int("material_id"), count = req.Int("material_count");
		int money = req.Int("money"), star = req.Int("star");
		Dictionary<string, string> used = Material(useId);
		int result = 0;
		if (Account.Get(a.Materials, useId) != req.Int("current_use_material_count") || BalancesDiffer(a, req)) result = 511;
		else if (used == null || useCount != ServerTables.ToInt(used["combine_cnt"]) || useCount <= 0) result = 2;
		else if (Account.Get(a.Materials, useId) < useCount) result = 533;
		else if (Material(id) == null || count <= 0) result = 2;
		else if (!Pay(a, money, star)) result = 532;
		if (result == 0)
		{
			Account.Inc(a.Materials, useId, -useCount);
			Account.Inc(a.Materials, id, count);
		}
		else useCount = count = money = star = 0;
		return Reply.Json(new JsonObject {
			["result"] = result, ["material_id"] = id, ["material_count"] = count, ["use_material_id"] = useId,
			["use_material_count"] = useCount, ["money"] = money, ["star"] = star,
		});
	}

	// money out: the coins gained (count x sell_price).
	Reply SellMaterial(Request req, Account a)
	{
		int id = req.Int("use_material_id"), count = req.Int("use_material_count");
		Dictionary<string, string> row = Material(id);
		int result = 0;
		if (Account.Get(a.Materials, id) != req.Int("current_use_material_count")) result = 511;
		else if (row == null || count <= 0) result = 2;
		else if (Account.Get(a.Materials, id) < count) result = 533;
		int money = 0;
		if (result == 0)
		{
			money = count * ServerTables.ToInt(row["sell_price"]);
			Account.Inc(a.Materials, id, -count);
			a.Money += money;
		}
		else count = 0;
		return Reply.Json(new JsonObject { ["result"] = result, ["material_id"] = id, ["material_count"] = count, ["money"] = money });
	}

	//====================================================================================
	// Mix mandrake from db_combine_mand_list (by result_id)
	//====================================================================================
	Reply CompositeMandrake(Request req, Account a)
	{
		int mixId = req.Int("mandrake_composite_id");
		Dictionary<string, string> row = Tables.Row("db_combine_mand_list", "result_id", mixId.ToString(CultureInfo.InvariantCulture));
		JsonObject o = new JsonObject { ["mandrake_composite_id"] = mixId, ["money"] = 0, ["star"] = 0 };
		for (int i = 1; i <= 3; i++)
		{
			o["use" + i + "_material_id"] = 0;
			o["use" + i + "_material_count"] = 0;
		}
		int result = 0;
		int money = 0, star = 0;
		List<int[]> uses = new List<int[]>();
		if (row == null) result = 2;
		else
		{
			for (int i = 1; i <= 3; i++)
			{
				int id = ServerTables.ToInt(row["mate" + i + "_id"]), cnt = ServerTables.ToInt(row["mate" + i + "_cnt"]);
				if (id > 0 && cnt > 0) uses.Add(new[] { i, id, cnt });
			}
			int type = ServerTables.ToInt(row["price_type"]), price = ServerTables.ToInt(row["price_value"]);
			Price(type, price, out money, out star);
			int kind = ServerTables.ToInt(row["mand_type"]), need = ServerTables.ToInt(row["mand_id"]);
			if (BalancesDiffer(a, req)) result = 511;
			else if (need > 0 && Account.Get(a.Book(kind), need) <= 0) result = 3;
			else if (uses.Any(u => Account.Get(a.Materials, u[1]) < u[2])) result = 533;
			else if (!Pay(a, money, star)) result = 532;
		}
		o["result"] = result;
		if (result != 0) return Reply.Json(o);

		foreach (int[] u in uses)
		{
			Account.Inc(a.Materials, u[1], -u[2]);
			o["use" + u[0] + "_material_id"] = u[1];
			o["use" + u[0] + "_material_count"] = u[2];
		}
		Account.Inc(a.BookMix, mixId, 1);
		o["money"] = money;
		o["star"] = star;
		return Reply.Json(o);
	}

	//====================================================================================
	// Collection rewards (db_collection_reward; the quest id is the row's save_slot)
	//====================================================================================
	Reply GetCompleteCollectQuestList(Request req, Account a)
	{
		int max = Tables.Rows("db_collection_reward").Select(r => ServerTables.ToInt(r["save_slot"])).DefaultIfEmpty(0).Max();
		return Reply.Json(new JsonObject { ["result"] = 0, ["complete_chunk"] = Pack(a.CollectQuestsDone, max) });
	}

	// 2 no such quest, 3 done already, 4 the mandrakes or seeds are not collected yet.
	Reply CompleteCollectQuest(Request req, Account a)
	{
		int quest = req.Int("collect_quest_id");
		Dictionary<string, string> row = Tables.Row("db_collection_reward", "save_slot", quest.ToString(CultureInfo.InvariantCulture));
		int result = 0;
		int type = 0, id = 0, count = 0;
		if (row == null) result = 2;
		else if (a.CollectQuestsDone.Contains(quest)) result = 3;
		else
		{
			for (int i = 1; i <= 3 && result == 0; i++)
			{
				if (row["check_type" + i] == "-" || row["check_id" + i] == "-") continue;
				int kind = ServerTables.ToInt(row["check_type" + i]);
				// 4 and 5: a bought seed (the owned illust ids); 0..2: mandrakes of that kind.
				if (kind == 4 || kind == 5) { if (!a.Illusts.Contains(ServerTables.ToInt(row["check_id" + i]))) result = 4; }
				else if (Account.Get(a.Book(kind), ServerTables.ToInt(row["check_id" + i])) < ServerTables.ToInt(row["check_cnt" + i])) result = 4;
			}
			type = ServerTables.ToInt(row["reward_type"]);
			id = ServerTables.ToInt(row["reward_id"]);
			count = ServerTables.ToInt(row["reward_value"]);
		}
		if (result == 0)
		{
			Grant(a, type, id, count);
			a.CollectQuestsDone.Add(quest);
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["collectQuestID"] = quest, ["rewardItemType"] = type, ["rewardItemID"] = id, ["rewardItemCount"] = count });
	}
}
