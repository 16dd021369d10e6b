using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

// Shared steps through the Player: to the title, a new guest, an account that finished the tutorial in 4_main.
public static class Kit
{
	// The newest "name(Clone)" in the scene (closed windows stay in the tree).
	public static GameObject Last(string name)
	{
		return Engine.RootObjects.LastOrDefault(o => o != null && o.name == name + "(Clone)");
	}

	// A button press on an object: the message, then a frame.
	public static void Press(Player p, GameObject target, string method, string arg = null)
	{
		Assert.NotNull(target);
		if (arg == null) target.SendMessage(method);
		else target.SendMessage(method, arg);
		p.Wait(Player.FrameTime);
	}

	// An input field below a window.
	public static void Type(Player p, GameObject window, string path, string text)
	{
		window.transform.Find(path).GetComponent<UIInput>().value = text;
		p.Wait(Player.FrameTime);
	}

	// A scene button (its UIButtonMessage), or the one at path below a window.
	public static void Tap(Player p, GameObject button)
	{
		Press(p, button, "OnClick");
	}

	public static void Tap(Player p, GameObject window, string path)
	{
		Tap(p, window.transform.Find(path).gameObject);
	}

	public static string State(GameObject window)
	{
		return window == null ? null : window.GetComponent<PlayMakerFSM>().ActiveStateName;
	}

	// The newest window of that prefab, once in that state.
	public static GameObject Opened(Player p, string name, string state = "show_win")
	{
		Assert.True(p.WaitUntil(() => State(Last(name)) == state, 20f), name + " not " + state + "\n" + p.Show());
		return Last(name);
	}

	// The text of a label or text mesh below a window.
	public static string Text(GameObject window, string path)
	{
		Transform t = window.transform.Find(path);
		UILabel label = t.GetComponent<UILabel>();
		return label != null ? label.text : t.GetComponent<tk2dTextMesh>().text;
	}

	public static bool Shown(GameObject window, string path)
	{
		return window.transform.Find(path).gameObject.activeInHierarchy;
	}

	// The text of the alert on screen (Alert, MsgBox), or null.
	public static string AlertText(Player p)
	{
		p.Wait(0.2f);
		GameObject alert = Last("panel_alert");
		if (alert == null || State(alert) == "close_win") return null;
		return alert.transform.Find("Label_Content").GetComponent<UILabel>().text;
	}

	// Typed: the path reaches the newest alert.
	public static void CloseAlert(Player p)
	{
		Assert.Equal("", p.Do("send panel_alert(Clone) CloseWin"));
	}

	// The alert or message box that follows a press, then closed.
	public static string Answer(Player p)
	{
		Assert.True(p.WaitUntil(() => State(Last("panel_alert")) == "show_win", 20f), "no message\n" + p.Show());
		string text = AlertText(p);
		CloseAlert(p);
		return text;
	}

	// Yes on the newest confirm window.
	public static void Confirm(Player p)
	{
		Assert.Equal("show_win", State(Last("panel_confirm")));
		Assert.Equal("", p.Do("send panel_confirm(Clone) ConfirmYes"));
	}

	public static string T(int id)
	{
		return msystem.TextLoad(id);
	}

	// Start, wait for the title screen and close the notice window if it shows; on a fresh install (Android) the
	// title first asks for the contacts permission (T592).
	public static void ToTitle(Player p)
	{
		p.Start();
		Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 30f), "no update scene");
		// app_start hides the title on its first frame and shows it after the update.
		p.Wait(Player.FrameTime);
		Assert.True(p.WaitUntil(() => GameObject.Find("TitlePanel") != null, 30f), "no title screen\n" + p.Show());
		p.Wait(Player.FrameTime);
		AllowContacts(p);
		GameObject notice = Last("panel_notice");
		// The back key closes it, as a player would (and frees its back-key layer), unless an alert is over it.
		if (notice != null && p.WaitUntil(() => notice == null || State(notice) == "show_win", 10f) && notice != null)
		{
			if (Memory.Instance.UI_Layer_3 == null) p.Back();
			else Press(p, notice, "CloseWin");
		}
	}

	// The permission alert, if it shows, answered by the back key: the system dialog opens (answered by GAME_CONTACTS);
	// the alert's close animation ends with ResetBackbutton.
	public static void AllowContacts(Player p)
	{
		if (AlertText(p) != T(592)) return;
		p.Back();
		p.Wait(1f);
	}

	// The nickname panel with a nickname typed and checked.
	public static GameObject Nickname(Player p, string nick)
	{
		Press(p, GameObject.Find("TitlePanel"), "Click_GameStart");
		GameObject panel = Last("titl_nickname");
		Assert.NotNull(panel);
		Type(p, panel, "input_nick", nick);
		Press(p, panel, "Check_NickName");
		tk2dBaseSprite icon = panel.transform.Find("Icon_CheckNick").GetComponent<tk2dBaseSprite>();
		Assert.True(p.WaitUntil(() => icon.CurrentSprite.name != "", 10f), "no nickname check");
		return panel;
	}

	// Title → nickname → guest → the game-start chain → 3_tutorial.
	public static void NewGuest(Player p, string nick)
	{
		ToTitle(p);
		GameObject panel = Nickname(p, nick);
		Assert.Equal("UI_check_nick_1", panel.transform.Find("Icon_CheckNick").GetComponent<tk2dBaseSprite>().CurrentSprite.name);
		Press(p, panel, "Start_Guest");
		Confirm(p);
		Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), "no tutorial\n" + p.Show());
	}

	// An account left as by the finished tutorial: pots 1-3 timed with seed item 1001 (Tutorial_Scene.SetPot*CoolTime).
	public static void FinishTutorial(GameServer server, string uuid)
	{
		int growing = int.Parse(OwlDataAssetComponent.OwlDataAssetManager.Instance.GetStringData("db_seed_list", "sinsundo", 0));
		lock (server.State)
		{
			ServerState.Account a = server.State.Accounts.Values.Single(x => x.Uuid == uuid);
			a.SetCoolTime(Memory.Instance.pot_id[1], 1001, growing);
			a.SetCoolTime(Memory.Instance.pot_id[2], 1001, 1);
			a.SetCoolTime(Memory.Instance.pot_id[3], 1001, 1);
		}
	}

	// A player in 4_main with a guest that finished the tutorial, its server account changed by setup (the
	// server by world, the title by atTitle), started again with its stored uuid; then wait seconds pass.
	// The returned player owns the server.
	public static Player EnterMain(string nick = "gardener", Action<ServerState.Account> setup = null, float wait = 0f, Action<ServerState> world = null, Action atTitle = null, RuntimePlatform platform = RuntimePlatform.Android)
	{
		GameServer server = GameServer.Start();
		string data = Path.Combine(Path.GetTempPath(), "garden-main-" + Guid.NewGuid().ToString("N"));
		string uuid;
		using (Player first = new Player(server.BaseUrl, platform, data))
		{
			NewGuest(first, nick);
			uuid = Memory.Instance.uuid;
			FinishTutorial(server, uuid);
		}
		lock (server.State)
		{
			if (setup != null) setup(server.State.FindByUuid(uuid));
			if (world != null) world(server.State);
		}
		Player p = new Player(server, data, platform);
		ToTitle(p);
		if (atTitle != null) atTitle();
		Press(p, GameObject.Find("TitlePanel"), "Click_GameStart");
		Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "4_main" && GameObject.Find("main_top") != null, 30f), "no main scene\n" + p.Show());
		Assert.Equal(uuid, Memory.Instance.uuid);
		if (wait > 0f) p.Wait(wait);
		return p;
	}

	//============================================================================
	// The server's side
	//============================================================================
	// The player's account.
	public static ServerState.Account Me(Player p)
	{
		lock (p.Server.State) return p.Server.State.FindByUuid(Memory.Instance.uuid);
	}

	public static string Post(Player p, string call, string form)
	{
		using (HttpClient http = new HttpClient())
			return http.PostAsync(p.Server.BaseUrl + "game/" + call, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
	}

	// A call of the game server made by that account.
	public static string As(Player p, ServerState.Account a, string call, string form)
	{
		return Post(p, call, "user_key=" + a.UserKey + "&uuid=" + a.Uuid + "&" + form);
	}

	// A second guest account, made as the title's guest start makes one; with befriend, also the player's friend.
	public static ServerState.Account Other(Player p, string nick, bool befriend = false)
	{
		Post(p, "ajax_CreateAccount.aspx", "type=0&nick=" + nick);
		ServerState.Account other;
		lock (p.Server.State) other = p.Server.State.FindByNick(nick);
		if (befriend) Befriend(p, other);
		return other;
	}

	// other asks, the player's account accepts.
	public static void Befriend(Player p, ServerState.Account other)
	{
		As(p, other, "ajax_RequestFriend.aspx", "uuid_receiver=" + Me(p).UserKey);
		As(p, Me(p), "ajax_ConfirmFriendRequest.aspx", "UUID_Friend=" + other.UserKey + "&Confirm=YES");
	}

	// How often the game called the server's page.
	public static int Calls(Player p, string call)
	{
		lock (p.Server.State) return p.Server.State.RequestLog.Count(c => c == call);
	}
}
