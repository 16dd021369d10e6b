// Stand-in for the maker's game server: accounts, log-in and the game-start chain's user data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Account = ServerState.Account;

public partial class GameServer
{
	void RegisterAccounts()
	{
		Handle("ajax_IsExistNick.aspx", IsExistNick);
		Handle("ajax_CreateAccount.aspx", CreateAccount);
		Handle("ajax_AccountLogin.aspx", AccountLogin);
		Handle("ajax_RegistAccount.aspx", RegistAccount);
		Handle("ajax_GetQuestion.aspx", GetQuestion);
		Handle("ajax_IsItCorrectAnswer.aspx", IsItCorrectAnswer);
		Handle("ajax_ChangePassword.aspx", ChangePassword);
		Handle("ajax_CheckValidate.aspx", CheckValidate);
		Handle("ajax_DeleteAccount.aspx", DeleteAccount);
		Handle("ajax_GetUserProperties_v2.aspx", GetUserProperties);
		Handle("ajax_GetUserData_v3.aspx", GetUserData);
		Handle("ajax_UpdateAdid.aspx", UpdateAdid);
		Handle("ajax_SetOption.aspx", SetOption);
		Handle("ajax_ChangeNick.aspx", ChangeNick);
		Handle("ajax_GetServerTime.aspx", GetServerTime);
	}

	static JsonObject Result(int result)
	{
		return new JsonObject { ["result"] = result };
	}

	static JsonObject Simple(bool success, string text = "")
	{
		return new JsonObject { ["is_success"] = success, ["result_text"] = text };
	}

	static Reply None(int result, string message)
	{
		return Reply.Json(new JsonObject { ["result"] = result, ["message"] = message });
	}

	//====================================================================================
	// Nickname
	//====================================================================================
	// 0 free, 545 taken, 205 not allowed (empty or too long).
	int NickState(string nick, Account self)
	{
		if (string.IsNullOrWhiteSpace(nick) || nick.Length > 20) return 205;
		Account other = State.FindByNick(nick);
		return other != null && other != self ? 545 : 0;
	}

	Reply IsExistNick(Request req)
	{
		int state = NickState(req.Unescaped("nick"), null);
		return Reply.Json(Result(state == 205 ? 545 : state));
	}

	//====================================================================================
	// Create / log in
	//====================================================================================
	Reply CreateAccount(Request req)
	{
		int type = req.Int("type", -1);
		string nick = req.Unescaped("nick") ?? "";
		int nickState = NickState(nick, null);
		if (nickState != 0) return Reply.Json(Result(nickState));

		string loginId = null;
		switch (type)
		{
		case 0: break;
		case 1: loginId = req.Str("id"); break;
		case 2: loginId = req.Str("id"); break;
		case 3: loginId = req.Str("token"); break;
		case 4: loginId = req.Str("id"); break;
		default: return Reply.Json(Result(2));
		}
		if (loginId != null)
		{
			if (loginId.Length == 0) return Reply.Json(Result(2));
			// That sign-in already belongs to an account.
			if (State.FindByLogin(type, loginId) != null) return Reply.Json(Result(500));
		}
		if (type == 2 && (req.Str("Password").Length == 0 || req.Str("Answer").Length == 0))
			return Reply.Json(Result(2));

		Account a = NewAccount(nick);
		if (loginId != null) a.Logins[type] = loginId;
		if (type == 1) a.FacebookToken = req.Str("token");
		if (type == 2)
		{
			a.PasswordHash = req.Str("Password");
			a.Question = req.Unescaped("Question");
			a.AnswerHash = req.Str("Answer");
		}

		JsonObject o = Result(0);
		o["uuid"] = a.Uuid;
		o["key"] = a.UserKey;
		o["service_serial"] = a.ServiceSerial;
		o["user_data"] = string.Concat(UserDataNodes(a).Select(n => n.ToString(SaveOptions.DisableFormatting)));
		return Reply.Json(o);
	}

	Account NewAccount(string nick)
	{
		Account a = new Account();
		a.Uuid = Guid.NewGuid().ToString("N");
		a.UserKey = State.NextUserKey++;
		a.ServiceSerial = State.NextServiceSerial++;
		a.Nick = nick;
		a.Money = State.NewAccountMoney;
		a.Star = State.NewAccountStar;
		a.Heart = State.NewAccountHeart;
		Account.Inc(a.Inventory, WateringCan, State.NewAccountWateringCans);
		// Every pod starts with a weed that is ready to pull.
		int weed = Tables.SettingInt("pot_jabcho_grow_time_min", 60);
		for (int pod = 1; pod <= FlowerCount(); pod++)
			a.Flowers[pod] = new ServerState.Flower { PodId = pod, PodKey = pod, MandrakeId = 0, Start = DateTime.Now.AddSeconds(-weed), GrowSeconds = weed, OriginSeconds = weed };
		// The garden's sprinkler (cool-time 1): level 1 (db_garden_items id 1), charged.
		a.SetCoolTime(1, 1, 0);
		State.Accounts[a.UserKey] = a;
		return a;
	}

	const int WateringCan = 140;

	int FlowerCount()
	{
		return Tables.SettingInt("use_flower_count", 24);
	}

	Reply AccountLogin(Request req)
	{
		int type = req.Int("type", -1);
		Account a = null;
		switch (type)
		{
		case 1:
			a = State.FindByLogin(1, req.Str("id"));
			if (a != null) a.FacebookToken = req.Str("token");
			break;
		case 2:
			a = State.FindByLogin(2, req.Str("id"));
			if (a == null || a.PasswordHash != req.Str("Password")) return Reply.Json(Result(500));
			break;
		case 3:
			a = State.FindByLogin(3, req.Str("token"));
			break;
		case 4:
			a = State.FindByLogin(4, req.Str("id"));
			break;
		}
		if (a == null) return Reply.Json(Result(501));
		a.LastLogin = DateTime.Now;
		JsonObject o = Result(0);
		o["uuid"] = a.Uuid;
		o["key"] = a.UserKey;
		o["service_key"] = a.ServiceSerial;
		return Reply.Json(o);
	}

	// Links a sign-in to the caller's account (Request_None_Data).
	Reply RegistAccount(Request req)
	{
		Account a = Caller(req);
		if (a == null) return None(201, "unknown user");
		int type = req.Int("type", -1);
		string loginId = type == 3 ? req.Str("token") : req.Str("id");
		if (type < 1 || type > 4 || loginId.Length == 0) return None(2, "bad request");
		Account owner = State.FindByLogin(type, loginId);
		if (owner != null || a.Logins.ContainsKey(type)) return None(500, "already registered");
		if (type == 2)
		{
			if (req.Str("Password").Length == 0 || req.Str("Answer").Length == 0) return None(2, "bad request");
			a.PasswordHash = req.Str("Password");
			a.Question = req.Unescaped("Question");
			a.AnswerHash = req.Str("Answer");
		}
		if (type == 1) a.FacebookToken = req.Str("token");
		a.Logins[type] = loginId;
		return None(0, "ok");
	}

	//====================================================================================
	// Own id: question, answer, new password
	//====================================================================================
	Reply GetQuestion(Request req)
	{
		Account a = State.FindByLogin(2, req.Str("id"));
		if (a == null || string.IsNullOrEmpty(a.Question)) return Reply.Json(Simple(false));
		return Reply.Json(Simple(true, a.Question));
	}

	Reply IsItCorrectAnswer(Request req)
	{
		Account a = State.FindByLogin(2, req.Str("id"));
		if (a == null || a.AnswerHash != req.Str("Answer")) return Reply.Json(Simple(false));
		a.ResetKey = Guid.NewGuid().ToString("N");
		return Reply.Json(Simple(true, a.ResetKey));
	}

	// uuid: the key from IsItCorrectAnswer, or the account's own uuid (change from the menu).
	Reply ChangePassword(Request req)
	{
		Account a = State.FindByLogin(2, req.Str("id"));
		string key = req.Str("uuid");
		string pw = req.Str("Password");
		if (a == null || pw.Length == 0 || key.Length == 0 || (key != a.ResetKey && key != a.Uuid)) return Reply.Json(Simple(false));
		a.PasswordHash = pw;
		a.ResetKey = null;
		return Reply.Json(Simple(true));
	}

	//====================================================================================
	// Validate / delete
	//====================================================================================
	// 201 blocked user, 0 fine (Request_None_Data).
	Reply CheckValidate(Request req)
	{
		Account a = Caller(req);
		if (a == null) return None(202, "unknown user");
		if (a.Banned) return None(201, "blocked");
		return None(0, "ok");
	}

	Reply DeleteAccount(Request req)
	{
		Account a = Caller(req);
		if (a == null) return Reply.Json(Result(2));
		a.Deleted = true;
		foreach (Account other in State.Accounts.Values)
		{
			other.Friends.Remove(a.UserKey);
			other.FriendRequests.Remove(a.UserKey);
			other.PresentsWaiting.RemoveAll(k => k == a.UserKey);
		}
		return Reply.Json(Result(0));
	}

	//====================================================================================
	// Profile and user data (XML)
	//====================================================================================
	Reply GetUserProperties(Request req, Account a)
	{
		if (req.Get("ContentsVersion") != null) a.ContentsVersion = req.Str("ContentsVersion");
		if (req.Get("BuildNo") != null) a.BuildNo = req.Str("BuildNo");
		if (!string.IsNullOrEmpty(req.Get("PushToken"))) a.PushToken = req.Str("PushToken");
		if (req.Get("cnt_Mandrake") != null) a.CntMandrake = req.Int("cnt_Mandrake");
		if (req.Get("cnt_Illust") != null) a.CntIllust = req.Int("cnt_Illust");
		// profile edit (Friend_Edit)
		if (req.Get("Comment") != null) a.Comment = req.Unescaped("Comment");
		if (req.Get("Avata") != null) a.Avata = req.Str("Avata");
		if (req.Get("AvataIllust") != null) a.AvataIllust = req.Str("AvataIllust");
		return Reply.Xml(new XElement("userproperties",
			new XElement("nickname", a.Nick),
			new XElement("comment", a.Comment),
			new XElement("avata", a.Avata),
			new XElement("avataillust", a.AvataIllust),
			new XElement("cntmandrake", a.CntMandrake),
			new XElement("cntillust", a.CntIllust),
			new XElement("badge_slot_1", a.BadgeSlot1),
			new XElement("badge_slot_2", a.BadgeSlot2),
			new XElement("badge_slot_3", a.BadgeSlot3)));
	}

	Reply GetUserData(Request req, Account a)
	{
		return Reply.Xml(new XElement("userdata", UserDataNodes(a)));
	}

	// The nine nodes title_gamestart.SettingUserData reads (also the create reply's user_data).
	List<XElement> UserDataNodes(Account a)
	{
		return new List<XElement> {
			new XElement("udata", string.Join(",", a.UserData.Select(v => v.ToString(CultureInfo.InvariantCulture)))),
			new XElement("ubookn", Account.Join(a.BookNormal)),
			new XElement("ubookr", Account.Join(a.BookRare)),
			new XElement("uillust", IllustText(a)),
			new XElement("useed", Account.Join(a.Inventory)),
			new XElement("ututorial", Account.Join(a.Tutorial)),
			new XElement("umaterial", Account.Join(a.Materials)),
			new XElement("ubook_c", Account.Join(a.BookMix)),
			new XElement("explore", Account.Join(a.Explored)),
		};
	}

	// "0"/"1" by illust id, up to the highest owned.
	static string IllustText(Account a)
	{
		if (a.Illusts.Count == 0) return "";
		int max = a.Illusts.Max();
		string[] v = new string[max + 1];
		for (int i = 0; i <= max; i++) v[i] = a.Illusts.Contains(i) ? "1" : "0";
		return string.Join(",", v);
	}

	//====================================================================================
	// Small profile calls
	//====================================================================================
	Reply UpdateAdid(Request req)
	{
		Account a = Caller(req);
		if (a == null) return Reply.Json(Result(2));
		a.Adid = req.Str("adid");
		return Reply.Json(Result(0));
	}

	Reply SetOption(Request req, Account a)
	{
		string push = req.Str("Push");
		if (push != "Enable" && push != "Disable") return Reply.Status(400, "bad option");
		a.Push = push == "Enable";
		return Reply.Xml(new XElement("option", new XElement("push", push)));
	}

	// use_star in: the price; out: the new star balance. 532 not enough stars, 545 taken, 205 bad nick.
	Reply ChangeNick(Request req)
	{
		Account a = Caller(req);
		if (a == null) return Reply.Json(Result(2));
		string nick = req.Unescaped("nick");
		int price = Tables.SettingInt("friend_nick_change_price", req.Int("use_star"));
		int state = NickState(nick, a);
		JsonObject o;
		if (state != 0) o = Result(state);
		else if (a.Star < price) o = Result(532);
		else
		{
			a.Star -= price;
			a.Nick = nick;
			o = Result(0);
		}
		o["nick"] = a.Nick;
		o["use_star"] = a.Star;
		return Reply.Json(o);
	}

	Reply GetServerTime(Request req)
	{
		return Reply.Json(new JsonObject { ["server_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
	}
}
