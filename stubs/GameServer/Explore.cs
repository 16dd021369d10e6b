// Stand-in for the maker's game server: expeditions (tamhum), the treasure hunt and the review prompt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Account = ServerState.Account;

public partial class GameServer
{
	void RegisterExplore()
	{
		Handle("ajax_GetRunningExploreState.aspx", GetRunningExploreState);
		Handle("ajax_StartExplore.aspx", StartExplore);
		Handle("ajax_CancelExplore.aspx", CancelExplore);
		Handle("ajax_CompleteExplore.aspx", CompleteExplore);
		Handle("ajax_GetTreasureHuntStateList.aspx", GetTreasureHuntStateList);
		Handle("ajax_ResetTreasureHunt.aspx", ResetTreasureHunt);
		Handle("ajax_CompleteTreasureHunt_v2.aspx", CompleteTreasureHunt);
		Handle("ajax_GetReviewState_V2.aspx", GetReviewState);
		Handle("ajax_UpdateReviewState_V2.aspx", UpdateReviewState);
		Handle("ajax_GetRewardSystemAcquiredList.aspx", GetRewardSystemAcquiredList);
	}

	//====================================================================================
	// Expeditions (db_tamhum_list)
	//====================================================================================
	// 548 = none running.
	Reply GetRunningExploreState(Request req, Account a)
	{
		ServerState.Expedition e = a.Exploring;
		if (e == null) return Reply.Json(Result(548));
		JsonArray helpers = new JsonArray();
		foreach (long key in e.Helpers)
		{
			Account h = State.FindByKey(key.ToString(CultureInfo.InvariantCulture));
			if (h == null) continue;
			helpers.Add(new JsonObject {
				["user_key"] = h.UserKey, ["nick"] = h.Nick, ["avata"] = ServerTables.ToInt(h.Avata, 1), ["cnt_mandrake"] = h.CntMandrake,
				["cnt_illust"] = h.CntIllust, ["comment"] = h.Comment, ["is_my_friend"] = a.Friends.Contains(key),
			});
		}
		return Reply.Json(new JsonObject {
			["result"] = 0, ["explore_id"] = e.ExploreId,
			["left_complete_in_second"] = Math.Max(0, (int)Math.Ceiling((e.End - DateTime.Now).TotalSeconds)),
			["reward_item_type"] = e.RewardType, ["reward_item_id"] = e.RewardId, ["reward_item_count"] = e.RewardCount,
			["explred_count"] = Account.Get(a.Explored, e.ExploreId), ["is_unlimited_type"] = e.Unlimited,
			["helper_friend_list"] = helpers,
		});
	}

	// The price from the table row (start_price_type 1 coins, else stars), as the client sent it
	// (badges lower it); the reward from the row. 549 already exploring, 2 no such expedition, 532 short.
	Reply StartExplore(Request req, Account a)
	{
		int id = req.Int("explore_id");
		Dictionary<string, string> row = Tables.RowById("db_tamhum_list", id);
		int money = req.Int("use_money"), star = req.Int("use_star");
		int eventKey = req.Int("event_key");
		int result = 0;
		if (a.Exploring != null) result = 549;
		else if (row == null) result = 2;
		else if (row["limit"] != "1" && Account.Get(a.Explored, id) > 0) result = 3;
		else if (money > ServerTables.ToInt(row["start_price"]) || star > ServerTables.ToInt(row["start_price"])) result = 4;
		else if (eventKey != 0 && !State.Events.Any(x => x.EventType == 2 && x.EventKey == eventKey && x.ExecuteId == id)) result = 5;
		else if (!Pay(a, money, star)) result = 532;
		if (result != 0)
			return Reply.Json(new JsonObject { ["result"] = result, ["event_key"] = eventKey, ["use_money"] = 0, ["use_star"] = 0 });

		if (eventKey != 0) a.UsedEventKeys.Add(eventKey);
		int seconds = Math.Max(0, Math.Min(req.Int("explore_deltatime_second"), ServerTables.ToInt(row["time"]) * 60));
		ServerState.Expedition e = new ServerState.Expedition { ExploreId = id, End = DateTime.Now.AddSeconds(seconds), Unlimited = row["limit"] == "1" };
		if (row["reward_type"] != "-")
		{
			e.RewardType = ServerTables.ToInt(row["reward_type"]);
			e.RewardId = ServerTables.ToInt(row["reward_id"]);
			e.RewardCount = ServerTables.ToInt(row["reward_count"]);
		}
		for (int i = 1; i <= 4; i++)
		{
			long key;
			if (long.TryParse(req.Get("user_key_friend_" + i), out key) && key != 0 && a.Friends.Contains(key))
			{
				e.Helpers.Add(key);
				a.HelperUsed[key] = DateTime.Now;
			}
		}
		long stranger;
		if (long.TryParse(req.Get("user_key_none_friend"), out stranger) && stranger != 0 && stranger != a.UserKey && State.FindByKey(stranger.ToString(CultureInfo.InvariantCulture)) != null)
			e.Helpers.Add(stranger);
		a.Exploring = e;
		return Reply.Json(new JsonObject { ["result"] = 0, ["event_key"] = eventKey, ["use_money"] = money, ["use_star"] = star });
	}

	Reply CancelExplore(Request req, Account a)
	{
		if (a.Exploring == null || a.Exploring.ExploreId != req.Int("explore_id")) return Reply.Json(Result(548));
		a.Exploring = null;
		return Reply.Json(Result(0));
	}

	// Before the end it costs stars: per started 30 minutes left, tamhum_complete_price.
	Reply CompleteExplore(Request req, Account a)
	{
		ServerState.Expedition e = a.Exploring;
		int id = req.Int("explore_id");
		JsonObject o = new JsonObject { ["explore_id"] = id, ["reward_item_type"] = 0, ["reward_item_id"] = 0, ["reward_item_count"] = 0, ["use_star"] = 0 };
		if (e == null || e.ExploreId != id)
		{
			o["result"] = 548;
			return Reply.Json(o);
		}
		double left = (e.End - DateTime.Now).TotalSeconds;
		int price = left > 0 ? (int)Math.Ceiling(left / 1800) * Tables.SettingInt("tamhum_complete_price", 1) : 0;
		if (price > 0 && (req.Int("use_star") < price || !Pay(a, 0, price)))
		{
			o["result"] = left > 0 && req.Int("use_star") == 0 ? 550 : 532;
			return Reply.Json(o);
		}
		if (e.RewardType != 0) Grant(a, e.RewardType, e.RewardId, e.RewardCount);
		Account.Inc(a.Explored, id, 1);
		foreach (long key in e.Helpers)
		{
			Account h = State.FindByKey(key.ToString(CultureInfo.InvariantCulture));
			if (h != null && h.Friends.Contains(a.UserKey)) h.ExploreHelpFrom.Add(a.UserKey);
		}
		a.Exploring = null;
		o["result"] = 0;
		o["reward_item_type"] = e.RewardType;
		o["reward_item_id"] = e.RewardId;
		o["reward_item_count"] = e.RewardCount;
		o["use_star"] = price;
		return Reply.Json(o);
	}

	//====================================================================================
	// Treasure hunt: six slots the client picks, a day to finish them
	//====================================================================================
	Reply GetTreasureHuntStateList(Request req, Account a)
	{
		// A hunt never set up yet answers as one that has run out, so the client picks its six walkers.
		if (a.TreasureHunt.Count == 0)
		{
			List<Dictionary<string, string>> normal = Tables.Rows(ServerTables.MandTable(0)).Take(5).ToList();
			for (int i = 0; i < normal.Count; i++)
				a.TreasureHunt.Add(new ServerState.TreasureSlot { SlotIdx = i + 1, MandrakeType = 3, MandrakeId = ServerTables.ToInt(normal[i]["id"]) });
			a.TreasureHunt.Add(new ServerState.TreasureSlot { SlotIdx = 6, MandrakeType = 5, MandrakeId = ServerTables.ToInt(Tables.Rows(ServerTables.MandTable(2)).First()["id"]) });
		}
		int left = (int)(a.TreasureHuntExpires - DateTime.Now).TotalSeconds;
		JsonArray list = new JsonArray();
		foreach (ServerState.TreasureSlot s in a.TreasureHunt.OrderBy(s => s.SlotIdx))
			list.Add(new JsonObject {
				["slot_idx"] = s.SlotIdx, ["mandrake_type"] = s.MandrakeType, ["mandrake_id"] = s.MandrakeId,
				["is_complete"] = s.Complete, ["left_expire_second"] = Math.Max(0, left),
			});
		return Reply.Json(new JsonObject { ["result"] = 0, ["stete_list"] = list });
	}

	Reply ResetTreasureHunt(Request req, Account a)
	{
		List<ServerState.TreasureSlot> slots = new List<ServerState.TreasureSlot>();
		for (int i = 1; i <= 6; i++)
		{
			int type = req.Int("slot_" + i + "_mandrake_type", -1), id = req.Int("slot_" + i + "_mandrake_id", -1);
			if (type < 3 || type > 5 || Tables.RowById(ServerTables.MandTable(type - 3), id) == null) return Reply.Json(Result(2));
			slots.Add(new ServerState.TreasureSlot { SlotIdx = i, MandrakeType = type, MandrakeId = id });
		}
		a.TreasureHunt = slots;
		a.TreasureHuntExpires = DateTime.Now.AddDays(1);
		return Reply.Json(Result(0));
	}

	// The rewards are worked out by the client from its tables; the server checks the slot and pays.
	// 2 wrong slot or reward, 3 walked already (and not paid for again), 4 the hunt ran out, 532 too few stars.
	Reply CompleteTreasureHunt(Request req, Account a)
	{
		int idx = req.Int("treasure_hunt_slot_idx");
		ServerState.TreasureSlot s = a.TreasureHunt.FirstOrDefault(x => x.SlotIdx == idx);
		int useStar = req.Int("use_star");
		string[] numbers = { "reward_money", "reward_star", "reward_inventory_item_id", "reward_inventory_item_count", "reward_inventory_item_id_2",
			"reward_inventory_item_count_2", "reward_material_item_id", "reward_material_item_count", "reward_material_item_id_2", "reward_material_item_count_2" };
		int result = 0;
		if (s == null || s.MandrakeType != req.Int("treasure_hunt_mandrake_type") || s.MandrakeId != req.Int("treasure_hunt_mandrake_id")) result = 2;
		// A walker that has walked goes again only for its grade's stars.
		else if (s.Complete && useStar < Tables.SettingInt("treasure_try_again_cost_grade" + Tables.RowById(ServerTables.MandTable(s.MandrakeType - 3), s.MandrakeId)["grade"], 1)) result = 3;
		else if (a.TreasureHuntExpires < DateTime.Now) result = 4;
		else if (numbers.Any(n => req.Int(n) < 0)) result = 2;
		else if (!Pay(a, 0, useStar)) result = 532;
		JsonObject o = new JsonObject { ["result"] = result, ["use_star"] = result == 0 ? useStar : 0 };
		foreach (string n in numbers) o[n] = result == 0 ? req.Int(n) : 0;
		if (result != 0) return Reply.Json(o);

		s.Complete = true;
		a.Money += req.Int("reward_money");
		a.Star += req.Int("reward_star");
		Account.Inc(a.Inventory, req.Int("reward_inventory_item_id"), req.Int("reward_inventory_item_count"));
		Account.Inc(a.Inventory, req.Int("reward_inventory_item_id_2"), req.Int("reward_inventory_item_count_2"));
		Account.Inc(a.Materials, req.Int("reward_material_item_id"), req.Int("reward_material_item_count"));
		Account.Inc(a.Materials, req.Int("reward_material_item_id_2"), req.Int("reward_material_item_count_2"));
		return Reply.Json(o);
	}

	//====================================================================================
	// Review prompt
	//====================================================================================
	Reply GetReviewState(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["result"] = 0, ["IsUpdated"] = a.ReviewUpdated || a.ReviewDoNotAsk });
	}

	Reply UpdateReviewState(Request req, Account a)
	{
		a.ReviewUpdated = req.Str("is_agree") == "1";
		a.ReviewDoNotAsk = req.Str("is_do_not_ask") == "1";
		return Reply.Json(Result(0));
	}

	//====================================================================================
	// Share rewards already given (per mandrake kind), packed 32 flags an int, index = id - 1
	//====================================================================================
	Reply GetRewardSystemAcquiredList(Request req, Account a)
	{
		JsonArray list = new JsonArray();
		for (int kind = 0; kind <= 2; kind++)
		{
			HashSet<int> ids;
			if (!a.RewardRecords.TryGetValue(kind, out ids)) ids = new HashSet<int>();
			int max = Tables.Rows(ServerTables.MandTable(kind)).Select(r => ServerTables.ToInt(r["id"])).DefaultIfEmpty(0).Max();
			list.Add(new JsonObject { ["record_type"] = kind, ["chunk_list"] = Pack(ids, max) });
		}
		return Reply.Json(new JsonObject { ["result"] = 0, ["acquired_list"] = list });
	}

	static JsonArray Pack(IEnumerable<int> ids, int maxId)
	{
		HashSet<int> set = new HashSet<int>(ids);
		int top = Math.Max(maxId, set.Count == 0 ? 0 : set.Max());
		int chunks = Math.Max(1, (top + 31) / 32);
		int[] bits = new int[chunks];
		foreach (int id in set)
			if (id >= 1) bits[(id - 1) / 32] |= 1 << ((id - 1) % 32);
		JsonArray arr = new JsonArray();
		foreach (int b in bits) arr.Add(b);
		return arr;
	}
}
