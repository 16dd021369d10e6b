// Stand-in for the maker's game server: friends, requests, presents, recommendations, mail and coupons.
// On the wire a friend is named by their user key (the callers' "fuuid", "friend_key", "UUID_Friend").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Account = ServerState.Account;

public partial class GameServer
{
	void RegisterFriends()
	{
		Handle("ajax_GetFriendList_v2.aspx", GetFriendList);
		Handle("ajax_GetRequestedFriendList.aspx", GetRequestedFriendList);
		Handle("ajax_GetRecommandedUsers.aspx", GetRecommandedUsers);
		Handle("ajax_GetFoundedUsers.aspx", GetFoundedUsers);
		Handle("ajax_RequestFriend.aspx", RequestFriend);
		Handle("ajax_ConfirmFriendRequest.aspx", ConfirmFriendRequest);
		Handle("ajax_RemoveFriend.aspx", RemoveFriend);
		Handle("ajax_SendAPresent.aspx", SendAPresent);
		Handle("ajax_SendPresentsToAll.aspx", SendPresentsToAll);
		Handle("ajax_RecvPresentFromFriend.aspx", RecvPresentFromFriend);
		Handle("ajax_RecvPresentFromFriendAll.aspx", RecvPresentFromFriendAll);
		Handle("ajax_RecvHelpExploreReward.aspx", RecvHelpExploreReward);
		Handle("ajax_RecommandV2_CheckRecommand.aspx", CheckRecommand);
		Handle("ajax_RecommandV2_Recommand.aspx", Recommand);
		Handle("ajax_GetMailCount_v2.aspx", GetMailCount);
		Handle("ajax_GetMailList_v2.aspx", GetMailList);
		Handle("ajax_RecvMail.aspx", RecvMail);
		Handle("ajax_AcquireCouponReward.aspx", AcquireCouponReward);
	}

	Account Other(string userKey)
	{
		Account a = State.FindByKey(userKey);
		return a == null || a.Deleted ? null : a;
	}

	// A user entry read by position: [0] key, [1] nick, [2] avata, [3] cntmandrake, [4] cntillust,
	// [5] comment, [6] badge 1, [7] badge 2.
	static XElement UserEntry(string name, Account u)
	{
		return new XElement(name,
			new XElement("user_key", u.UserKey),
			new XElement("nickname", u.Nick),
			new XElement("avata", u.Avata),
			new XElement("cntmandrake", u.CntMandrake),
			new XElement("cntillust", u.CntIllust),
			new XElement("comment", u.Comment),
			new XElement("badge_slot_1", u.BadgeSlot1),
			new XElement("badge_slot_2", u.BadgeSlot2));
	}

	static XElement Header(int count)
	{
		return new XElement("header", new XAttribute("result", 0), new XAttribute("count", count));
	}

	bool SentPresentToday(Account from, long to)
	{
		DateTime t;
		return from.PresentSent.TryGetValue(to, out t) && t.Date == DateTime.Today;
	}

	//====================================================================================
	// Lists
	//====================================================================================
	Reply GetFriendList(Request req, Account a)
	{
		int cooldown = Tables.SettingInt("change_choochun_friend_time", 6) * 3600;
		XElement root = new XElement("friendlist",
			new XElement("friend_count", a.Friends.Count),
			new XElement("maxfriend_count", State.MaxFriends));
		foreach (long key in a.Friends)
		{
			Account f = Other(key.ToString(CultureInfo.InvariantCulture));
			if (f == null) continue;
			DateTime used;
			int left = a.HelperUsed.TryGetValue(key, out used) ? Math.Max(0, cooldown - (int)(DateTime.Now - used).TotalSeconds) : 0;
			bool reward = a.ExploreHelpFrom.Contains(key);
			root.Add(new XElement("friend",
				new XAttribute("fuuid", f.UserKey),
				new XAttribute("friendname", f.Nick),
				new XAttribute("comment", f.Comment),
				new XAttribute("friendavata", f.Avata),
				new XAttribute("avataillust", f.AvataIllust),
				new XAttribute("cntmandrake", f.CntMandrake),
				new XAttribute("cntillust", f.CntIllust),
				new XAttribute("didisendapresent", SentPresentToday(a, key) ? "1" : "0"),
				new XAttribute("istheremypresent", a.PresentsWaiting.Contains(key) ? "1" : "0"),
				new XAttribute("logintime", ((int)(DateTime.Now - f.LastLogin).TotalMinutes).ToString(CultureInfo.InvariantCulture)),
				new XAttribute("badge_slot_1", f.BadgeSlot1),
				new XAttribute("badge_slot_2", f.BadgeSlot2),
				new XAttribute("badge_slot_3", f.BadgeSlot3),
				new XAttribute("is_explore_help_reward", reward ? "1" : "0"),
				new XAttribute("left_explore_help_second", left),
				new XAttribute("is_there_explore_reward", reward ? 1 : 0)));
		}
		return Reply.Xml(root);
	}

	// Root children: header, totalrequestedusers, then one requestedusers per request on the page.
	Reply GetRequestedFriendList(Request req, Account a)
	{
		List<Account> users = a.FriendRequests.Select(k => Other(k.ToString(CultureInfo.InvariantCulture))).Where(u => u != null).ToList();
		int page = Math.Max(1, req.Int("CurrentPage", 1));
		List<Account> shown = users.Skip((page - 1) * State.FoundUsersPageSize).Take(State.FoundUsersPageSize).ToList();
		XElement root = new XElement("requestedlist", Header(shown.Count), new XElement("totalrequestedusers", users.Count));
		foreach (Account u in shown) root.Add(UserEntry("requestedusers", u));
		return Reply.Xml(root);
	}

	// Players to befriend: not the caller, not friends, no request either way; most recent players first.
	IEnumerable<Account> Strangers(Account a)
	{
		return State.Accounts.Values.Where(u => !u.Deleted && !u.Banned && u != a && !a.Friends.Contains(u.UserKey)
			&& !a.FriendRequests.Contains(u.UserKey) && !u.FriendRequests.Contains(a.UserKey)).OrderByDescending(u => u.LastLogin);
	}

	// Root children: header, then one recommandeduser each.
	Reply GetRecommandedUsers(Request req, Account a)
	{
		int count = Math.Max(0, req.Int("count", 5));
		XElement root = new XElement("recommandlist");
		List<Account> users = Strangers(a).Take(count).ToList();
		root.Add(Header(users.Count));
		foreach (Account u in users) root.Add(UserEntry("recommandeduser", u));
		return Reply.Xml(root);
	}

	// Root children: header, totalfoundeduser, then the page's recommandeduser entries.
	Reply GetFoundedUsers(Request req, Account a)
	{
		string nick = req.Unescaped("NickName") ?? "";
		int page = Math.Max(1, req.Int("CurrentPage", 1));
		List<Account> found = State.Accounts.Values.Where(u => !u.Deleted && u != a && nick.Length > 0
			&& u.Nick.IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(u => u.Nick).ToList();
		List<Account> shown = found.Skip((page - 1) * State.FoundUsersPageSize).Take(State.FoundUsersPageSize).ToList();
		XElement root = new XElement("foundlist", Header(shown.Count), new XElement("totalfoundeduser", found.Count));
		foreach (Account u in shown) root.Add(UserEntry("recommandeduser", u));
		return Reply.Xml(root);
	}

	//====================================================================================
	// Requests
	//====================================================================================
	// //error/@code: 0 sent, 1 already friends, 2 already asked, 3 a friend list is full or no such player.
	Reply RequestFriend(Request req, Account a)
	{
		Account to = Other(req.Str("uuid_receiver"));
		int code;
		if (to == null || to == a) code = 3;
		else if (a.Friends.Contains(to.UserKey)) code = 1;
		else if (to.FriendRequests.Contains(a.UserKey)) code = 2;
		else if (a.Friends.Count >= State.MaxFriends || to.Friends.Count >= State.MaxFriends) code = 3;
		else
		{
			// Asked by each other: they become friends.
			if (a.FriendRequests.Remove(to.UserKey)) MakeFriends(a, to);
			else to.FriendRequests.Add(a.UserKey);
			code = 0;
		}
		return Reply.Xml(new XElement("requestfriend", new XElement("error", new XAttribute("code", code))));
	}

	static void MakeFriends(Account a, Account b)
	{
		a.Friends.Add(b.UserKey);
		b.Friends.Add(a.UserKey);
		a.FriendRequests.Remove(b.UserKey);
		b.FriendRequests.Remove(a.UserKey);
	}

	// The document's text: SUCCESS, FRIEND_FULL, FRIEND_TARGET_FULL (YES); DENIED / NO_REQUEST otherwise.
	Reply ConfirmFriendRequest(Request req, Account a)
	{
		Account from = Other(req.Str("UUID_Friend"));
		string text;
		if (from == null || !a.FriendRequests.Contains(from.UserKey)) text = "NO_REQUEST";
		else if (req.Str("Confirm") != "YES")
		{
			a.FriendRequests.Remove(from.UserKey);
			text = "DENIED";
		}
		else if (a.Friends.Count >= State.MaxFriends) text = "FRIEND_FULL";
		else if (from.Friends.Count >= State.MaxFriends) text = "FRIEND_TARGET_FULL";
		else
		{
			MakeFriends(a, from);
			text = "SUCCESS";
		}
		return Reply.Xml(new XElement("result", text));
	}

	// //return/@value: 0 removed, 1 not a friend.
	Reply RemoveFriend(Request req, Account a)
	{
		Account f = Other(req.Str("UUID_Friend"));
		int value = 1;
		if (f != null && a.Friends.Remove(f.UserKey))
		{
			f.Friends.Remove(a.UserKey);
			value = 0;
		}
		return Reply.Xml(new XElement("removefriend", new XElement("return", new XAttribute("value", value))));
	}

	//====================================================================================
	// Presents: one watering can per friend a day
	//====================================================================================
	bool GivePresent(Account a, Account f)
	{
		if (f == null || !a.Friends.Contains(f.UserKey) || SentPresentToday(a, f.UserKey)) return false;
		a.PresentSent[f.UserKey] = DateTime.Now;
		if (!f.PresentsWaiting.Contains(a.UserKey)) f.PresentsWaiting.Add(a.UserKey);
		return true;
	}

	Reply SendAPresent(Request req, Account a)
	{
		bool sent = GivePresent(a, Other(req.Str("UUID_Friend")));
		return Reply.Xml(new XElement("sendpresent", new XElement("return", new XAttribute("value", sent ? 0 : 1))));
	}

	Reply SendPresentsToAll(Request req, Account a)
	{
		int count = 0;
		foreach (long key in a.Friends.ToList())
			if (GivePresent(a, Other(key.ToString(CultureInfo.InvariantCulture)))) count++;
		return Reply.Xml(new XElement("sendpresents", new XElement("totalsent", new XAttribute("count", count))));
	}

	int PresentRoom(Account a)
	{
		return Math.Max(0, Tables.SettingInt("water_limit_from_friend", 10) - Account.Get(a.Inventory, WateringCan));
	}

	// 2 nothing from that friend, 3 can limit reached.
	Reply RecvPresentFromFriend(Request req, Account a)
	{
		long key;
		long.TryParse(req.Str("uuid_friend"), out key);
		int result = 0;
		if (!a.PresentsWaiting.Contains(key)) result = 2;
		else if (PresentRoom(a) < State.PresentWateringCans) result = 3;
		if (result == 0)
		{
			a.PresentsWaiting.Remove(key);
			Account.Inc(a.Inventory, WateringCan, State.PresentWateringCans);
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["item_id"] = WateringCan });
	}

	Reply RecvPresentFromFriendAll(Request req, Account a)
	{
		int taken = 0;
		while (a.PresentsWaiting.Count > 0 && PresentRoom(a) >= State.PresentWateringCans)
		{
			a.PresentsWaiting.RemoveAt(0);
			Account.Inc(a.Inventory, WateringCan, State.PresentWateringCans);
			taken += State.PresentWateringCans;
		}
		return Reply.Json(new JsonObject { ["result"] = 0, ["item_id"] = WateringCan, ["item_count"] = taken });
	}

	Reply RecvHelpExploreReward(Request req, Account a)
	{
		int count = a.ExploreHelpFrom.Count;
		int money = count * State.ExploreHelpRewardMoney;
		a.ExploreHelpFrom.Clear();
		a.Money += money;
		return Reply.Json(new JsonObject { ["result"] = count > 0 ? 0 : 2, ["recv_reward_count"] = count, ["reward_money"] = money });
	}

	//====================================================================================
	// Recommending the player who brought you (once an account)
	//====================================================================================
	Reply CheckRecommand(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["result"] = 0, ["IsRecommendable"] = !a.RecommendDone });
	}

	// 614 no such nick, 612 yourself, 613 already friends, 2 already answered. The referrer becomes a friend.
	Reply Recommand(Request req, Account a)
	{
		bool agree = req.Str("is_agree") == "1";
		int result = 0;
		Account target = null;
		if (a.RecommendDone) result = 2;
		else if (agree)
		{
			target = State.FindByNick(req.Str("target_nick"));
			if (target == null) result = 614;
			else if (target == a) result = 612;
			else if (a.Friends.Contains(target.UserKey)) result = 613;
		}
		if (result == 0)
		{
			a.RecommendDone = true;
			if (target != null)
			{
				target.Recommended++;
				if (a.Friends.Count < State.MaxFriends && target.Friends.Count < State.MaxFriends) MakeFriends(a, target);
			}
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["is_agree"] = agree && result == 0 });
	}

	//====================================================================================
	// Mail
	//====================================================================================
	public void SendMail(ServerState.Account to, string title, string message, int itemType, int itemId, int itemCount)
	{
		to.Mails.Add(new ServerState.MailItem { Key = State.NextMailKey++, Title = title, Message = message, ItemType = itemType, ItemId = itemId, ItemCount = itemCount });
	}

	Reply GetMailCount(Request req, Account a)
	{
		return Reply.Json(new JsonObject { ["count"] = a.Mails.Count, ["item_not_recv_count"] = a.Mails.Count(m => m.ItemType != 0 && !m.Received) });
	}

	Reply GetMailList(Request req, Account a)
	{
		int page = Math.Max(1, req.Int("page", 1));
		JsonArray list = new JsonArray();
		foreach (ServerState.MailItem m in a.Mails.OrderByDescending(m => m.Sent).ThenByDescending(m => m.Key).Skip((page - 1) * State.MailPageSize).Take(State.MailPageSize))
			list.Add(new JsonObject {
				["idx"] = m.Key, ["mail_title"] = m.Title, ["message"] = m.Message, ["item_type"] = m.ItemType,
				["item_id"] = m.ItemId, ["item_count"] = m.ItemCount, ["is_item_recv"] = m.Received,
				["delta_time"] = (int)(DateTime.Now - m.Sent).TotalMinutes,
			});
		return Reply.Json(new JsonObject { ["result"] = 0, ["mails"] = list });
	}

	// 2 no such mail, 3 already taken or nothing to grant; a notice (type 0) is only marked read.
	Reply RecvMail(Request req, Account a)
	{
		ServerState.MailItem m = a.Mails.FirstOrDefault(x => x.Key == req.Int("mail_key", -1));
		int result = 0;
		if (m == null) result = 2;
		else if (m.Received || (m.ItemType != 0 && !MailGrant(a, m.ItemType, m.ItemId, m.ItemCount))) result = 3;
		if (result == 0) m.Received = true;
		return Reply.Json(new JsonObject {
			["result"] = result,
			["reward_item_type"] = m == null ? 0 : m.ItemType,
			["reward_item_id"] = m == null ? 0 : m.ItemId,
			["reward_item_count"] = m == null ? 0 : m.ItemCount,
		});
	}

	// Mail rewards beyond Grant's: 7 an expedition done once more, 8 an equip item (badge), 9 a seed (illust id).
	bool MailGrant(Account a, int type, int id, int count)
	{
		switch (type)
		{
		case 7: Account.Inc(a.Explored, id, 1); return true;
		case 8: a.Badges.Add(id); return true;
		case 9: a.Illusts.Add(id); return true;
		}
		return Grant(a, type, id, count);
	}

	// The coupons the stand-in ships (coupons.tsv beside this assembly).
	void LoadCoupons(string path)
	{
		foreach (Dictionary<string, string> r in ServerTables.ReadTsv(path))
			State.Coupons[r["serial"]] = new ServerState.CouponReward {
				ItemType = ServerTables.ToInt(r["item_type"]), ItemId = ServerTables.ToInt(r["item_id"]), Count = ServerTables.ToInt(r["count"]),
				Expires = r["expires"] == "-" ? DateTime.MaxValue : DateTime.Parse(r["expires"], CultureInfo.InvariantCulture),
				OncePerServer = r["once_per_server"] == "1",
			};
	}

	// As the game reads them: 601 no serial sent, 602 no such coupon, 603 already used by this account,
	// 604 used up, 605 expired. The reward arrives as mail.
	Reply AcquireCouponReward(Request req, Account a)
	{
		ServerState.CouponReward c = null;
		int result = 0;
		string serial = req.Str("coupon_serial").Trim();
		if (serial.Length == 0) result = 601;
		else if (!State.Coupons.TryGetValue(serial, out c)) result = 602;
		else if (c.UsedBy.Contains(a.UserKey)) result = 603;
		else if (c.OncePerServer && c.UsedBy.Count > 0) result = 604;
		else if (c.Expires < DateTime.Now) result = 605;
		if (result == 0)
		{
			c.UsedBy.Add(a.UserKey);
			SendMail(a, "Coupon", req.Str("coupon_serial"), c.ItemType, c.ItemId, c.Count);
		}
		return Reply.Json(Result(result));
	}
}
