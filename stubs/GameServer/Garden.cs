// Stand-in for the maker's game server: garden calls (flowers, cool-times, pots, ladybugs, rewards, currencies).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Account = ServerState.Account;
using CoolTime = ServerState.CoolTime;
using Flower = ServerState.Flower;

public partial class GameServer
{
	void RegisterGarden()
	{
		Handle("ajax_GetFlowerList.aspx", GetFlowerList);
		Handle("ajax_GetFlowerValue.aspx", GetFlowerValue);
		Handle("ajax_Harvest_v3.aspx", Harvest);
		Handle("ajax_ReduceTime_v2.aspx", ReduceTime);
		Handle("ajax_GetCooltimeData_v2.aspx", GetCooltimeData);
		Handle("ajax_AddNewCoolTime.aspx", AddNewCoolTime);
		Handle("ajax_ChangeCoolTimeInfo_v2.aspx", ChangeCoolTimeInfo);
		Handle("ajax_ReduceCoolTime.aspx", ReduceCoolTime);
		Handle("ajax_ChangeCoolTimeForEvent.aspx", ChangeCoolTimeForEvent);
		Handle("ajax_GetEventEnableList.aspx", GetEventEnableList);
		Handle("ajax_GainMoneyForCoolTime.aspx", (req, a) => GainForLadybug(req, a, false));
		Handle("ajax_GainStarForCoolTime.aspx", (req, a) => GainForLadybug(req, a, true));
		Handle("ajax_IncMandrakeForCurrency.aspx", IncMandrakeForCurrency);
		Handle("ajax_GetCurrency.aspx", GetCurrency);
		Handle("ajax_GetIllust.aspx", GetIllust);
		Handle("ajax_GetInventoryValue.aspx", GetInventoryValue);
		Handle("ajax_GetUnityAdsRewardSystemState.aspx", GetUnityAdsState);
		Handle("ajax_AcquireUnityAdsReward.aspx", AcquireUnityAdsReward);
		Handle("ajax_GetLoginRewardState.aspx", GetLoginRewardState);
		Handle("ajax_AcquireLoginReward.aspx", AcquireLoginReward);
		Handle("ajax_GetShareLinkRewardState.aspx", GetShareLinkRewardState);
		Handle("ajax_AcquireShareLinkReward.aspx", AcquireShareLinkReward);
	}

	const int RandomSeedPrefix = 1000;
	const int EventSeedPrefix = 2000;

	//====================================================================================
	// Flowers
	//====================================================================================
	static JsonObject FlowerJson(Flower f)
	{
		return new JsonObject {
			["pod_key"] = f.PodKey, ["podid"] = f.PodId, ["mandrakeid"] = f.MandrakeId, ["rare"] = f.Rare,
			["seedtype"] = f.SeedType, ["endtime_scalar"] = f.GrowSeconds, ["endtime_scalar_origin"] = f.OriginSeconds,
			["resttime"] = (int)(DateTime.Now - f.Start).TotalSeconds,
		};
	}

	JsonArray FlowerList(Account a)
	{
		JsonArray list = new JsonArray();
		foreach (Flower f in a.Flowers.Values.OrderBy(f => f.PodId)) list.Add(FlowerJson(f));
		return list;
	}

	Reply GetFlowerList(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["result"] = 0, ["flowerDatas"] = FlowerList(a) });
	}

	Flower FlowerByKey(Account a, int podKey)
	{
		return a.Flowers.Values.FirstOrDefault(f => f.PodKey == podKey);
	}

	Reply GetFlowerValue(Request req, Account a)
	{
		Flower f = FlowerByKey(a, req.Int("pod_key", -1));
		if (f == null) return Reply.Status(404, "no such pod");
		return Reply.Json(new JsonObject { ["flower"] = FlowerJson(f) });
	}

	// The client picks the next plant; the server checks the flower is grown and pays the harvest.
	Reply Harvest(Request req, Account a)
	{
		Flower f;
		if (!a.Flowers.TryGetValue(req.Int("pod_id"), out f)) return Reply.Status(404, "no such pod");

		JsonObject o = new JsonObject { ["pod_key"] = f.PodKey, ["pod_id"] = f.PodId };
		bool ok = f.Ready && req.Int("harvest_id") == f.MandrakeId && req.Int("harvest_rare") == f.Rare;
		int nextId = req.Int("next_id");
		int nextRare = req.Int("next_rare");
		int grow = req.Int("next_endTime_scalar");
		if (ok && (grow <= 0 || (nextId != 0 && Tables.RowById(ServerTables.MandTable(nextRare), nextId) == null))) ok = false;

		if (ok)
		{
			int money = 0;
			if (f.MandrakeId > 0)
			{
				Dictionary<string, string> row = Tables.RowById(ServerTables.MandTable(f.Rare), f.MandrakeId);
				// The badge may raise the coins; never more than double the table's.
				int coin = row == null ? 0 : ServerTables.ToInt(row["coin"]);
				money = Math.Max(0, Math.Min(req.Int("inc_money"), coin * 2));
				a.Money += money;
				Account.Inc(a.Book(f.Rare), f.MandrakeId, 1);
			}
			o["harvest_id"] = f.MandrakeId;
			o["harvest_rare"] = f.Rare;
			o["inc_money"] = money;
			f.MandrakeId = nextId;
			f.Rare = nextRare;
			f.SeedType = req.Int("next_seed_type");
			f.Start = DateTime.Now;
			f.GrowSeconds = grow;
			f.OriginSeconds = grow;
		}
		else
		{
			o["harvest_id"] = 0;
			o["harvest_rare"] = 0;
			o["inc_money"] = 0;
		}
		// The flower now in the pod, whatever happened.
		int left = Math.Max(0, (int)(f.Start.AddSeconds(f.GrowSeconds) - DateTime.Now).TotalSeconds);
		o["is_success"] = ok;
		o["next_id"] = f.MandrakeId;
		o["next_rare"] = f.Rare;
		o["next_seed_type"] = f.SeedType;
		o["next_endTime_scalar"] = ok ? f.GrowSeconds : left;
		return Reply.Json(o);
	}

	// type 3 watering cans on one flower, 1 sprinkler (all), 4 rain after a new find (all).
	Reply ReduceTime(Request req, Account a)
	{
		int type = req.Int("type");
		bool ok = false;
		if (type == 3)
		{
			Flower f = FlowerByKey(a, req.Int("pod_key", -1));
			int cans = req.Int("item_count");
			if (f != null && cans > 0 && Account.Get(a.Inventory, WateringCan) >= cans && !f.Ready)
			{
				Account.Inc(a.Inventory, WateringCan, -cans);
				Shorten(f, Tables.SettingInt("WateringTime", 30) * 60 * cans);
				ok = true;
			}
		}
		else if (type == 1)
		{
			CoolTime c;
			int reduce = req.Int("reduce_time");
			if (a.CoolTimes.TryGetValue(1, out c) && c.RestSeconds <= 0 && reduce > 0)
			{
				foreach (Flower f in a.Flowers.Values) Shorten(f, reduce);
				c.Start = DateTime.Now;
				c.Length = Math.Max(0, req.Int("next_sprinkler_time"));
				ok = true;
			}
		}
		else if (type == 4)
		{
			int reduce = Tables.SettingInt("new_mandrake_rain_time", req.Int("reduce_time"));
			foreach (Flower f in a.Flowers.Values) Shorten(f, reduce);
			ok = true;
		}
		return Reply.Json(new JsonObject { ["is_success"] = ok, ["flowerDatas"] = FlowerList(a) });
	}

	static void Shorten(Flower f, int seconds)
	{
		int elapsed = (int)(DateTime.Now - f.Start).TotalSeconds;
		f.GrowSeconds = Math.Max(Math.Min(elapsed, f.GrowSeconds), f.GrowSeconds - seconds);
	}

	//====================================================================================
	// Cool-times
	//====================================================================================
	Reply GetCooltimeData(Request req, Account a)
	{
		return Reply.Xml(new XElement("cooltime", a.CoolTimes.Values.OrderBy(c => c.Id).Select(c => new XElement("row",
			new XAttribute("id", c.Id),
			new XAttribute("item_id", c.ItemId),
			new XAttribute("endtime", c.End.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)),
			new XAttribute("endtime_scalar", c.Length),
			new XAttribute("endtime_scalar_origin", c.Length),
			new XAttribute("resttime_scalar", c.RestSeconds)))));
	}

	// Pays money/star (one of them may be 0); false when the balance is short or a price negative.
	static bool Pay(Account a, int money, int star)
	{
		if (money < 0 || star < 0 || a.Money < money || a.Star < star) return false;
		a.Money -= money;
		a.Star -= star;
		return true;
	}

	// A price of type 1 (coins) or 2 (stars) as money and star.
	static void Price(int type, int price, out int money, out int star)
	{
		money = type == 1 ? price : 0;
		star = type == 2 ? price : 0;
	}

	// The client's coins/stars are not the server's (511, the client resyncs).
	static bool BalancesDiffer(Account a, Request req)
	{
		return a.Money != req.Int("current_money") || a.Star != req.Int("current_star");
	}

	// A new slot: a pot (bought, opened in the tutorial), the material gacha, the ladybugs.
	Reply AddNewCoolTime(Request req, Account a)
	{
		int id = req.Int("id");
		int money = req.Int("money"), star = req.Int("star");
		JsonObject o = new JsonObject { ["id"] = id, ["item_id"] = req.Int("item_id"), ["endtime"] = req.Int("endtime"), ["money"] = 0, ["star"] = 0 };
		CoolTime old;
		bool open = a.CoolTimes.TryGetValue(id, out old);
		// Opening a slot again is free and changes nothing (a repeated tutorial step).
		if (open && (money > 0 || star > 0) || id <= 0 || !Pay(a, money, star))
		{
			o["is_success"] = false;
			return Reply.Json(o);
		}
		if (!open) a.SetCoolTime(id, req.Int("item_id"), req.Int("endtime"));
		CoolTime c = a.CoolTimes[id];
		o["is_success"] = true;
		o["item_id"] = c.ItemId;
		o["endtime"] = open ? c.RestSeconds : c.Length;
		o["money"] = money;
		o["star"] = star;
		return Reply.Json(o);
	}

	// key_category 1 sprinkler upgrade, 2 random seed in a pot (item_id + 1000), 3 owned seed in a pot.
	Reply ChangeCoolTimeInfo(Request req, Account a)
	{
		int id = req.Int("id"), item = req.Int("item_id"), cat = req.Int("key_category");
		int money = req.Int("money"), star = req.Int("star"), length = req.Int("endtime");
		JsonObject o = new JsonObject { ["is_success"] = false, ["id"] = id, ["item_id"] = item, ["endtime"] = length, ["money"] = 0, ["star"] = 0 };
		CoolTime c;
		a.CoolTimes.TryGetValue(id, out c);

		bool ok;
		if (cat == 1)
		{
			// the next level of a garden item; its price from db_garden_items
			Dictionary<string, string> row = Tables.RowById("db_garden_items", item);
			ok = row != null;
			if (ok)
			{
				Dictionary<string, string> prev = Tables.Rows("db_garden_items").FirstOrDefault(r => r["upgrade"] == item.ToString(CultureInfo.InvariantCulture));
				if (prev != null) Price(ServerTables.ToInt(prev["up_price_type"]), ServerTables.ToInt(prev["up_price"]), out money, out star);
				ok = Pay(a, money, star);
			}
			if (ok)
			{
				if (c == null) c = a.SetCoolTime(id, item, 0);
				c.ItemId = item;
				// the new level starts charged
				c.Length = Math.Max(0, (int)(DateTime.Now - c.Start).TotalSeconds);
			}
		}
		else if (cat == 2)
		{
			Dictionary<string, string> seed = Tables.Row("db_seed_list", "item_id", (item - RandomSeedPrefix).ToString(CultureInfo.InvariantCulture));
			ok = item > RandomSeedPrefix && seed != null && (c == null || c.RestSeconds <= 0) && Pay(a, money, star);
			if (ok) c = a.SetCoolTime(id, item, length);
		}
		else if (cat == 3)
		{
			Dictionary<string, string> seed = Tables.Row("db_seed_list", "item_id", item.ToString(CultureInfo.InvariantCulture));
			bool owned = seed != null && (a.Illusts.Contains(item) || ServerTables.ToInt(seed["buy_price"]) == 0);
			ok = owned && c != null;
			money = star = 0;
			if (ok) c.ItemId = item;
		}
		else ok = false;

		if (ok)
		{
			o["is_success"] = true;
			o["endtime"] = c.Length;
			o["money"] = money;
			o["star"] = star;
		}
		return Reply.Json(o);
	}

	// Buys off a running cool-time (it ends now).
	Reply ReduceCoolTime(Request req, Account a)
	{
		int id = req.Int("id");
		int money = req.Int("money"), star = req.Int("star");
		CoolTime c;
		JsonObject o = new JsonObject { ["is_success"] = false, ["id"] = id, ["item_id"] = req.Int("item_id"), ["money"] = 0, ["star"] = 0 };
		if (!a.CoolTimes.TryGetValue(id, out c) || c.RestSeconds <= 0) return Reply.Json(o);
		Dictionary<string, string> row = Tables.RowById("db_garden_items", c.ItemId);
		if (row != null) Price(ServerTables.ToInt(row["reduce_price_type"]), ServerTables.ToInt(row["reduce_price"]), out money, out star);
		if (!Pay(a, money, star)) return Reply.Json(o);
		c.Length = Math.Max(0, (int)(DateTime.Now - c.Start).TotalSeconds);
		o["is_success"] = true;
		o["item_id"] = c.ItemId;
		o["money"] = money;
		o["star"] = star;
		return Reply.Json(o);
	}

	//====================================================================================
	// Events
	//====================================================================================
	Reply GetEventEnableList(Request req, Account a)
	{
		JsonArray list = new JsonArray();
		foreach (ServerState.ServerEvent e in State.Events.Where(e => !a.UsedEventKeys.Contains(e.EventKey)))
			list.Add(new JsonObject { ["event_type"] = e.EventType, ["excute_id"] = e.ExecuteId, ["event_key"] = e.EventKey });
		return Reply.Json(new JsonObject { ["result"] = 0, ["event_state_list"] = list });
	}

	// A free event seed in a pot: use_money/use_star answer the new balances.
	Reply ChangeCoolTimeForEvent(Request req, Account a)
	{
		int key = req.Int("event_key"), id = req.Int("cooltime_id"), item = req.Int("cooltime_item_id");
		ServerState.ServerEvent e = State.Events.FirstOrDefault(x => x.EventType == 1 && x.EventKey == key);
		CoolTime c;
		a.CoolTimes.TryGetValue(id, out c);
		int result = 0;
		// The event's seed, or one of the seeds it grows at random.
		bool seed = Tables.Row("db_seed_list", "item_id", (item - EventSeedPrefix).ToString(CultureInfo.InvariantCulture)) != null;
		if (e == null || a.UsedEventKeys.Contains(key) || !seed) result = 2;
		else if (c == null) result = 3;
		else if (!Pay(a, req.Int("use_money"), req.Int("use_star"))) result = 4;
		if (result == 0)
		{
			a.UsedEventKeys.Add(key);
			a.SetCoolTime(id, item, req.Int("cooltime_interval"));
		}
		return Reply.Json(new JsonObject {
			["result"] = result, ["event_key"] = key, ["cooltime_id"] = id, ["cooltime_item_id"] = item,
			["cooltime_interval"] = req.Int("cooltime_interval"), ["use_money"] = a.Money, ["use_star"] = a.Star,
		});
	}

	//====================================================================================
	// Ladybugs (cool-times 10 small, 11 big)
	//====================================================================================
	Reply GainForLadybug(Request req, Account a, bool big)
	{
		int id = req.Int("id");
		int money = Math.Max(0, req.Int("gain_money")), star = big ? Math.Max(0, req.Int("gain_star")) : 0;
		// The most any ladybug of the table gives.
		List<Dictionary<string, string>> bugs = Tables.Rows("db_ladybug_list");
		int maxCoin = bugs.Count == 0 ? money : bugs.Max(r => ServerTables.ToInt(r["coin"]));
		int maxStar = bugs.Count == 0 ? star : bugs.Max(r => ServerTables.ToInt(r["star"]));
		CoolTime c;
		int result = 0;
		if (id != (big ? 11 : 10) || !a.CoolTimes.TryGetValue(id, out c) || c.RestSeconds > 0) result = 2;
		else if (money > maxCoin || star > maxStar || (money > 0 && star > 0)) result = 3;
		if (result == 0)
		{
			a.Money += money;
			a.Star += star;
			c = a.SetCoolTime(id, req.Int("item_id"), req.Int("endtime"));
		}
		else
		{
			money = star = 0;
		}
		JsonObject o = new JsonObject { ["result"] = result, ["gain_money"] = money, ["id"] = id, ["item_id"] = req.Int("item_id"), ["endtime"] = req.Int("endtime") };
		if (big) o["gain_star"] = star;
		return Reply.Json(o);
	}

	//====================================================================================
	// Rare mandrake for stars
	//====================================================================================
	Reply IncMandrakeForCurrency(Request req, Account a)
	{
		int kind = req.Int("mandrake_type"), id = req.Int("mandrake_id");
		int price = Tables.SettingInt("get_rare_system_price", req.Int("use_star"));
		int result = 0;
		if (Tables.RowById(ServerTables.MandTable(kind), id) == null) result = 2;
		else if (BalancesDiffer(a, req)) result = 511;
		else if (!Pay(a, 0, price)) result = 532;
		if (result == 0) Account.Inc(a.Book(kind), id, 1);
		return Reply.Json(new JsonObject { ["result"] = result, ["mandrake_id"] = id, ["use_star"] = result == 0 ? price : 0 });
	}

	//====================================================================================
	// Resyncs
	//====================================================================================
	Reply GetCurrency(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["result"] = 0, ["money"] = a.Money, ["star"] = a.Star, ["heart"] = a.Heart });
	}

	Reply GetIllust(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["result"] = 0, ["illust"] = IllustText(a) });
	}

	Reply GetInventoryValue(Request req, Account a)
	{
		int item = req.Int("item_id");
		return Reply.Json(new JsonObject { ["result"] = 0, ["item_id"] = item, ["item_count"] = Account.Get(a.Inventory, item) });
	}

	//====================================================================================
	// Rewards: reward item type 1 currency (id = udata index), 2 inventory item,
	// 3/4/5 mandrake normal/rare/mix, 6 material
	//====================================================================================
	bool Grant(Account a, int type, int id, int count)
	{
		if (count <= 0) return false;
		switch (type)
		{
		case 1: a.AddCurrency(id, count); return true;
		case 2: Account.Inc(a.Inventory, id, count); return true;
		case 3: case 4: case 5:
			if (Tables.RowById(ServerTables.MandTable(type - 3), id) == null) return false;
			Account.Inc(a.Book(type - 3), id, count);
			return true;
		case 6: Account.Inc(a.Materials, id, count); return true;
		}
		return false;
	}

	string UnityAds(string key)
	{
		Dictionary<string, string> row = Tables.Row("db_unityads", "key", key);
		return row == null ? "" : row["value"];
	}

	void UnityAdsNewDay(Account a)
	{
		if (a.UnityAdsDay != DateTime.Today)
		{
			a.UnityAdsDay = DateTime.Today;
			a.UnityAdsPlays = 0;
		}
	}

	JsonObject UnityAdsState(Account a, int result)
	{
		UnityAdsNewDay(a);
		return new JsonObject {
			["result"] = result,
			["playCount"] = a.UnityAdsPlays,
			["leftPlayCount"] = Math.Max(0, State.UnityAdsDailyPlays - a.UnityAdsPlays),
			["totalPlayCount"] = State.UnityAdsDailyPlays,
			["cooldownExpireLeftTime"] = Math.Max(0, (int)(a.UnityAdsCooldownEnd - DateTime.Now).TotalSeconds),
			["playCountResetLeftTime"] = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds,
		};
	}

	Reply GetUnityAdsState(Request req, Account a)
	{
		return Reply.Json(UnityAdsState(a, 0));
	}

	// The reward must be one of db_unityads "reward" rows (id=count).
	Reply AcquireUnityAdsReward(Request req, Account a)
	{
		UnityAdsNewDay(a);
		int id = req.Int("rewardItemID"), count = req.Int("rewardItemCount");
		bool listed = Tables.Rows("db_unityads").Any(r => r["key"] == "reward" && r["value"] == id + "=" + count);
		int result = 0;
		if (!listed) result = 2;
		else if (a.UnityAdsPlays >= State.UnityAdsDailyPlays) result = 3;
		else if (a.UnityAdsCooldownEnd > DateTime.Now) result = 4;
		if (result == 0)
		{
			a.AddCurrency(id, count);
			a.UnityAdsPlays++;
			a.UnityAdsCooldownEnd = DateTime.Now.AddSeconds(ServerTables.ToInt(UnityAds("unity_ads_cooltime"), req.Int("cooldownInterval")));
		}
		JsonObject o = UnityAdsState(a, result);
		o["rewardItemID"] = id;
		o["rewardItemCount"] = result == 0 ? count : 0;
		return Reply.Json(o);
	}

	// Today's login day follows the last claimed one, round the days of db_login_reward; result 2
	// once today's reward is claimed.
	Reply GetLoginRewardState(Request req, Account a)
	{
		if (a.LoginRewardLast.Date == DateTime.Today) return Reply.Json(Result(2));
		return Reply.Json(new JsonObject { ["result"] = 0, ["rewardLoginDay"] = a.LoginRewardDay % Tables.Rows("db_login_reward").Count + 1 });
	}

	// Once a day; the day counts up from the last claim.
	Reply AcquireLoginReward(Request req, Account a)
	{
		int day = req.Int("rewardLoginDay");
		int type = req.Int("rewardItemType"), id = req.Int("rewardItemID"), count = req.Int("rewardItemCount");
		int result = 0;
		if (a.LoginRewardLast.Date == DateTime.Today) result = 2;
		else if (day <= 0) result = 3;
		else if (!Grant(a, type, id, count)) result = 4;
		if (result == 0)
		{
			a.LoginRewardDay = day;
			a.LoginRewardLast = DateTime.Now;
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["rewardLoginDay"] = day, ["rewardItemType"] = type, ["rewardItemID"] = id, ["rewardItemCount"] = result == 0 ? count : 0 });
	}

	//====================================================================================
	// Share-link reward: coins per recommendation, a daily limit
	//====================================================================================
	void ShareLinkNewDay(Account a)
	{
		if (a.ShareLinkDay != DateTime.Today)
		{
			a.ShareLinkDay = DateTime.Today;
			a.ShareLinkAcquired = 0;
		}
	}

	Reply GetShareLinkRewardState(Request req, Account a)
	{
		ShareLinkNewDay(a);
		return Reply.Json(new JsonObject {
			["result"] = 0,
			["last_share_link_reward_tr_serial"] = a.ShareLinkSerial - 1,
			["last_share_link_reward_acquire_count"] = a.ShareLinkAcquired,
			["share_link_reward_acquired_count"] = a.ShareLinkAcquired,
			["share_link_reward_daily_acquirable_limit_count"] = State.ShareLinkDailyLimit,
			["share_link_reward_limit_expire_left_second"] = (long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds,
			["share_link_reward_tr_serial"] = a.ShareLinkSerial,
			["recommended_count"] = a.Recommended,
		});
	}

	// acquire_count recommendations are turned into coins (ShareLinkRewardMoney each).
	Reply AcquireShareLinkReward(Request req, Account a)
	{
		ShareLinkNewDay(a);
		int count = req.Int("acquire_count");
		int result = 0;
		if (req.Long("current_share_link_reward_tr_serial") != a.ShareLinkSerial) result = 652;
		else if (count <= 0 || count > a.Recommended || a.ShareLinkAcquired + count > State.ShareLinkDailyLimit) result = 2;
		int coins = 0;
		if (result == 0)
		{
			coins = count * State.ShareLinkRewardMoney;
			a.Money += coins;
			a.Recommended -= count;
			a.ShareLinkAcquired += count;
			a.ShareLinkSerial++;
		}
		return Reply.Json(new JsonObject {
			["result"] = result,
			["success_share_link_reward_acquire_count"] = coins,
			["success_share_link_reward_tr_serial"] = a.ShareLinkSerial,
			["share_link_reward_acquired_count"] = a.ShareLinkAcquired,
			["share_link_reward_daily_acquirable_limit_count"] = State.ShareLinkDailyLimit,
			["recommended_count"] = a.Recommended,
		});
	}
}
