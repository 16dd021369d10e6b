/*
 * Drives the game's account flows through a Player and the Kit helpers against a GameServer, then
 * checks both sides: the client's scene, alerts and Memory.Instance, and the accounts and request
 * log in the server's ServerState. OwnIdWindow opens the own-ID form, Register fills and submits
 * it, NewOwnId finishes an account, and LoginWindow and OwnIdLogin open the log-in windows. Tests
 * that need an existing account make it with a first Player, dispose it, then start a second
 * Player on the same server, reusing the data path for a stored account or taking a fresh one for
 * a new device.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stored account, the nickname, new accounts, log-in, password reset, permissions and the back key.
public class AccountTests
{
	/// <summary>
	/// The GUID in "N" form gives a path no other call returns, so players given different paths
	/// share no stored data, while players given the same path (the banned test, the contacts
	/// reruns) do.
	/// </summary>
	static string NewData()
	{
		return Path.Combine(Path.GetTempPath(), "garden-account-" + System.Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// Single throws when no account or more than one has this nick, so the lookup also asserts the
	/// nick is unique; the state is read under its lock, as in the other locked reads here.
	/// </summary>
	static ServerState.Account Account(Player p, string nick)
	{
		lock (p.Server.State) return p.Server.State.Accounts.Values.Single(x => x.Nick == nick);
	}

	// Nickname panel → own ID → Account_CreateAccount with its six inputs.
	static GameObject OwnIdWindow(Player p, string nick)
	{
		GameObject panel = Kit.Nickname(p, nick);
		Kit.Press(p, panel, "Start_Syderex");
		Kit.Confirm(p);
		GameObject window = Kit.Last("Account_CreateAccount");
		Assert.Equal("show_win", Kit.State(window));
		return window;
	}

	/// <summary>
	/// Values and input names are paired by index, so the two arrays must stay in the same order.
	/// The result is the alert text, or null when pressing RegistAccount raised no alert.
	/// </summary>
	static string Register(Player p, GameObject window, string id, string pw, string pw2, string question, string answer, string answer2)
	{
		string[] values = { id, pw, pw2, question, answer, answer2 };
		string[] inputs = { "input_userid", "input_resetpw1", "input_resetpw2", "input_question", "input_answer", "input_answer2" };
		for (int i = 0; i < inputs.Length; i++) Kit.Type(p, window, inputs[i], values[i]);
		Kit.Press(p, window, "RegistAccount");
		string alert = Kit.AlertText(p);
		// Closing the alert leaves the window usable, which lets
		// OwnId_EachCheckAlertsThenTheAccountIsCreated submit the same window seven times.
		if (alert != null) Kit.CloseAlert(p);
		return alert;
	}

	// A new own-ID account made through the title, on a player at the title.
	static void NewOwnId(Player p, string nick, string id, string pw)
	{
		// The question "first pet?" and answer "rex" are fixed here, and
		// ResetPassword_ThroughTheQuestionThenLogInWithTheNewOne relies on both.
		Assert.Null(Register(p, OwnIdWindow(p, nick), id, pw, pw, "first pet?", "rex", "rex"));
		Kit.Confirm(p);
		// Waits up to 30 seconds for the tutorial scene; p.Show() gives the failure message.
		Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), p.Show());
	}

	// The title's login button → Account_Main("title").
	static GameObject LoginWindow(Player p)
	{
		Kit.Press(p, GameObject.Find("TitlePanel"), "Click_Login");
		GameObject window = Kit.Last("Account_Main");
		Assert.Equal("show_win", Kit.State(window));
		return window;
	}

	// Account_Main → own ID → the id / password window (Account_ResetPass step 1).
	static GameObject OwnIdLogin(Player p)
	{
		Kit.Press(p, LoginWindow(p), "Login_Syderex");
		Kit.Confirm(p);
		return Kit.Last("Account_ResetPass");
	}

	//====================================================================================
	// Start with the stored account
	//====================================================================================
	[Fact]
	public void StoredAccount_AfterTheTutorialStartsIn4Main()
	{
		using (Player p = Kit.EnterMain("stored"))
		{
			Assert.Single(p.Server.State.Accounts.Values);
			Assert.Equal("stored", Memory.Instance.user_nick);
			// Cool times must load both for the pot id in slot 1 and for id 10.
			Assert.NotNull(msystem.LoadCoolTime(Memory.Instance.pot_id[1]));
			Assert.NotNull(msystem.LoadCoolTime(10));
			// The stored start runs the chain strictly in order (10 and 11 exist already).
			string[] chain = { "CheckValidate", "GetUserProperties_v2", "GetUserData_v3", "GetFlowerList", "GetRewardSystemAcquiredList",
				"GetTreasureHuntStateList", "GetCompleteCollectQuestList", "GetBadgeInventoryList", "GetCooltimeData_v2", "UpdateAdid" };
			System.Collections.Generic.List<string> log;
			lock (p.Server.State) log = p.Server.State.RequestLog.ToList();
			// LastIndexOf picks the last CheckValidate, so earlier requests in the log are
			// ignored. If it was never requested, start is -1 and Skip(-1) skips nothing, so the
			// comparison starts at the head of the log.
			int start = log.LastIndexOf("ajax_CheckValidate.aspx");
			// The sequences are compared element by element, in order and length: Take stops at
			// ten, so later requests don't matter, but fewer than ten after start fail.
			Assert.Equal(chain.Select(c => "ajax_" + c + ".aspx"), log.Skip(start).Take(chain.Length));
		}
	}

	[Fact]
	public void StoredAccount_BannedGetsTheBlockAlertAndStaysOnTheTitle()
	{
		GameServer server = GameServer.Start();
		string data = NewData();
		// The first player only creates the guest and is disposed; the second gets the same data
		// path, and the ban goes on the server's only account, the one the first made.
		using (Player first = new Player(server.BaseUrl, RuntimePlatform.Android, data))
			Kit.NewGuest(first, "rascal");
		using (Player p = new Player(server, data))
		{
			// Single also asserts that the guest start made exactly one account.
			lock (server.State) server.State.Accounts.Values.Single().Banned = true;
			Kit.ToTitle(p);
			Kit.Press(p, GameObject.Find("TitlePanel"), "Click_GameStart");
			Assert.Equal(Kit.T(18), Kit.AlertText(p));
			Kit.CloseAlert(p);
			// Closing the block alert must have opened the block_alert_link setting as a URL.
			Assert.Contains(msystem.SettingLoad("block_alert_link"), Engine.OpenedUrls);
			// Two seconds later the scene is still "1_update" and no titl_nickname panel exists,
			// so the start did not move on.
			p.Wait(2f);
			Assert.Equal("1_update", Engine.ActiveSceneName);
			Assert.Null(Kit.Last("titl_nickname"));
		}
	}

	//====================================================================================
	// Nickname check
	//====================================================================================
	[Fact]
	public void Nickname_EmptyAndTakenAreRefused()
	{
		using (Player p = new Player())
		{
			// The account is seeded as "Taken" and the check below types "taken", so the refusal
			// expected here does not depend on letter case.
			lock (p.Server.State) p.Server.State.Accounts[1] = new ServerState.Account { Uuid = "other", UserKey = 1, Nick = "Taken" };
			Kit.ToTitle(p);
			GameObject panel = Kit.Nickname(p, "taken");
			// "UI_check_nick_2" marks a refused check; "UI_check_nick_1" (waited for below) marks
			// a passed one.
			Assert.Equal("UI_check_nick_2", panel.transform.Find("Icon_CheckNick").GetComponent<tk2dBaseSprite>().CurrentSprite.name);
			Assert.Equal(Kit.T(173), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Kit.Press(p, panel, "Start_Guest");
			// Starting after a refused check gives T(337); an empty nickname gives T(336) at the
			// check itself.
			Assert.Equal(Kit.T(337), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Kit.Type(p, panel, "input_nick", "");
			Kit.Press(p, panel, "Check_NickName");
			Assert.Equal(Kit.T(336), Kit.AlertText(p));
			Kit.CloseAlert(p);
			// A nickname edited after a good check is checked again before the start.
			Kit.Type(p, panel, "input_nick", "free");
			Kit.Press(p, panel, "Check_NickName");
			// Waits up to 10 seconds for the passed-check sprite before the name is edited.
			Assert.True(p.WaitUntil(() => panel.transform.Find("Icon_CheckNick").GetComponent<tk2dBaseSprite>().CurrentSprite.name == "UI_check_nick_1", 10f));
			Kit.Type(p, panel, "input_nick", "taken");
			Kit.Press(p, panel, "Start_Guest");
			// The same T(337) as after a refused check shows that the edit undid the passed check.
			Assert.Equal(Kit.T(337), Kit.AlertText(p));
		}
	}

	//====================================================================================
	// Guest
	//====================================================================================
	[Fact]
	public void Guest_NewAccountReachesTheTutorial()
	{
		using (Player p = new Player())
		{
			Kit.NewGuest(p, "rosie");
			ServerState.Account a = Account(p, "rosie");
			Assert.Equal(a.Uuid, Memory.Instance.uuid);
			// A guest has no linked sign-in, unlike the routes in the theory below, which fill
			// Logins.
			Assert.Empty(a.Logins);
			// Cool times 10 and 11 are created with the new account, the ones the stored-account
			// test expects to exist already.
			Assert.True(a.CoolTimes.ContainsKey(10) && a.CoolTimes.ContainsKey(11));
			Assert.True(msystem.CheckUUID());
		}
	}

	//====================================================================================
	// Facebook, Google Play, Game Center
	//====================================================================================
	[Theory]
	[InlineData(RuntimePlatform.Android, "Start_Facebook", 1, "local.user@example.test")]
	[InlineData(RuntimePlatform.Android, "Start_GameServices", 3, "local-player")]
	[InlineData(RuntimePlatform.IPhonePlayer, "Start_GameServices", 4, "local-player")]
	public void SignIn_NewAccountIsLinkedToTheSignIn(RuntimePlatform platform, string route, int type, string login)
	{
		// The route gives the login type number: Facebook is 1, game services are 3 on Android and
		// 4 on iPhone, and own ID is 2 (checked in the own-ID test). The same number must be
		// stored both on the server account and in Memory.Instance.Account.
		using (Player p = new Player(null, platform))
		{
			Kit.ToTitle(p);
			Kit.Press(p, Kit.Nickname(p, "signed"), route);
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), p.Show());
			Assert.Equal(login, Account(p, "signed").Logins[type]);
			Assert.Equal(type, Memory.Instance.Account);
		}
	}

	[Fact]
	public void SignIn_AlreadyLinkedFacebookCannotMakeASecondAccount()
	{
		using (Player p = new Player())
		{
			ServerState.Account owner = new ServerState.Account { Uuid = "owner", UserKey = 1, Nick = "owner" };
			// Type 1 holds the same Facebook login the theory's Android case produces, so this
			// sign-in finds a linked account.
			owner.Logins[1] = "local.user@example.test";
			lock (p.Server.State) p.Server.State.Accounts[1] = owner;
			Kit.ToTitle(p);
			Kit.Press(p, Kit.Nickname(p, "second"), "Start_Facebook");
			Kit.Confirm(p);
			Assert.Equal(Kit.T(210), Kit.AlertText(p));
			Assert.Equal("CancelGameStart", Kit.State(GameObject.Find("TitlePanel")));
			Assert.Single(p.Server.State.Accounts.Values);
			// CheckUUID is false here, where it is true after a guest start, and the server still
			// holds only the seeded account.
			Assert.False(msystem.CheckUUID());
		}
	}

	//====================================================================================
	// New own ID
	//====================================================================================
	[Fact]
	public void OwnId_EachCheckAlertsThenTheAccountIsCreated()
	{
		using (Player p = new Player())
		{
			Kit.ToTitle(p);
			GameObject window = OwnIdWindow(p, "owner");
			// Each attempt differs from the good values in one input, so each alert belongs to one
			// check: "abc" as id gives T(193), "ab cd" T(196), a password with a space T(195),
			// unequal passwords T(208), an empty question T(209), unequal answers T(324).
			Assert.Equal(Kit.T(193), Register(p, window, "abc", "pass1", "pass1", "q", "a", "a"));
			Assert.Equal(Kit.T(196), Register(p, window, "ab cd", "pass1", "pass1", "q", "a", "a"));
			Assert.Equal(Kit.T(195), Register(p, window, "owner1", "pa ss", "pa ss", "q", "a", "a"));
			Assert.Equal(Kit.T(208), Register(p, window, "owner1", "pass1", "pass2", "q", "a", "a"));
			Assert.Equal(Kit.T(209), Register(p, window, "owner1", "pass1", "pass1", "", "a", "a"));
			Assert.Equal(Kit.T(324), Register(p, window, "owner1", "pass1", "pass1", "q", "a", "b"));
			// "pass1!" passes, so an exclamation mark is accepted in a password.
			Assert.Null(Register(p, window, "owner1", "pass1!", "pass1!", "first pet?", "rex", "rex"));
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), p.Show());
			ServerState.Account a = Account(p, "owner");
			Assert.Equal("owner1", a.Logins[2]);
			Assert.Equal("first pet?", a.Question);
			// The server holds the GetEncPassword form of the password, not the typed text.
			Assert.Equal(scr_PasswordEnc.GetEncPassword("pass1!"), a.PasswordHash);
		}
	}

	//====================================================================================
	// Log in on a new device
	//====================================================================================
	[Theory]
	[InlineData("Login_Facebook", "Start_Facebook")]
	[InlineData("Login_GameServices", "Start_GameServices")]
	[InlineData("Login_Syderex", null)]
	public void Login_AnExistingAccountOnANewDevice(string route, string created)
	{
		GameServer server = GameServer.Start();
		string uuid;
		using (Player first = new Player(server.BaseUrl, RuntimePlatform.Android, NewData()))
		{
			Kit.ToTitle(first);
			// A null created value means the first account is made as an own ID, "mover1" with
			// "secret".
			if (created == null) NewOwnId(first, "mover", "mover1", "secret");
			else
			{
				Kit.Press(first, Kit.Nickname(first, "mover"), created);
				Kit.Confirm(first);
				Assert.True(first.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), first.Show());
			}
			// The uuid is kept so the second device can be shown to have entered this same
			// account.
			uuid = Memory.Instance.uuid;
		}
		using (Player p = new Player(server, NewData()))
		{
			Kit.ToTitle(p);
			if (created == null)
			{
				GameObject window = OwnIdLogin(p);
				Kit.Type(p, window, "Step_1_Login/input_userid", "mover1");
				Kit.Type(p, window, "Step_1_Login/input_userpw", "wrong");
				Kit.Press(p, window, "LoginSyderex");
				// A wrong password gives T(24) and leaves the window open for the right one.
				Assert.Equal(Kit.T(24), Kit.AlertText(p));
				Kit.CloseAlert(p);
				Kit.Type(p, window, "Step_1_Login/input_userpw", "secret");
				Kit.Press(p, window, "LoginSyderex");
			}
			else
			{
				Kit.Press(p, LoginWindow(p), route);
				Kit.Confirm(p);
			}
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), p.Show());
			Assert.Equal(uuid, Memory.Instance.uuid);
			// Only one account on the server shows that the log-in did not create another.
			Assert.Single(server.State.Accounts.Values);
		}
	}

	//====================================================================================
	// Forgotten password
	//====================================================================================
	[Fact]
	public void ResetPassword_ThroughTheQuestionThenLogInWithTheNewOne()
	{
		GameServer server = GameServer.Start();
		using (Player first = new Player(server.BaseUrl, RuntimePlatform.Android, NewData()))
		{
			Kit.ToTitle(first);
			NewOwnId(first, "forgetful", "forget1", "oldpass");
		}
		using (Player p = new Player(server, NewData()))
		{
			Kit.ToTitle(p);
			GameObject window = OwnIdLogin(p);
			Kit.Type(p, window, "Step_1_Login/input_userid", "forget1");
			// ChangePass needs only the id; the password input stays empty.
			Kit.Press(p, window, "ChangePass");
			Assert.True(p.WaitUntil(() => window.transform.Find("Step_2_Answer").gameObject.activeSelf, 10f));
			Assert.Equal("first pet?", window.transform.Find("Step_2_Answer/label_question").GetComponent<UILabel>().text);
			// "cat" is not the stored answer "rex", so T(213) is expected; the right answer then
			// opens Step_3_Reset.
			Kit.Type(p, window, "Step_2_Answer/input_answer", "cat");
			Kit.Press(p, window, "ConfirmAnswer");
			Assert.Equal(Kit.T(213), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Kit.Type(p, window, "Step_2_Answer/input_answer", "rex");
			Kit.Press(p, window, "ConfirmAnswer");
			Assert.True(p.WaitUntil(() => window.transform.Find("Step_3_Reset").gameObject.activeSelf, 10f));
			Kit.Type(p, window, "Step_3_Reset/input_resetpw1", "newpass");
			Kit.Type(p, window, "Step_3_Reset/input_resetpw2", "newpass");
			Kit.Press(p, window, "ResetPassword");
			Assert.Equal(Kit.T(214), Kit.AlertText(p));
			Kit.CloseAlert(p);
			// The check uses the == of GameObject rather than Assert.Null, which tests only the
			// reference; it passes when that operator reports the window as null after the reset.
			Assert.True(window == null);

			window = OwnIdLogin(p);
			Kit.Type(p, window, "Step_1_Login/input_userid", "forget1");
			Kit.Type(p, window, "Step_1_Login/input_userpw", "newpass");
			Kit.Press(p, window, "LoginSyderex");
			// The old password is not tried; reaching the tutorial with "newpass" shows the reset
			// took effect.
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 30f), p.Show());
		}
	}

	//====================================================================================
	// Android: contacts permission, back key
	//====================================================================================
	// A fresh install asks on the title (T592, ToTitle says OK); the system dialog's answer is GAME_CONTACTS.
	[Fact]
	public void Android_ContactsPermissionIsAskedForOnTheTitle()
	{
		GameServer server = GameServer.Start();
		string denied = NewData(), granted = NewData();
		Environment.SetEnvironmentVariable("GAME_CONTACTS", "denied");
		// The variable is process-wide, so the finally block clears it even when an assertion
		// throws.
		try
		{
			using (Player p = new Player(server.BaseUrl, RuntimePlatform.Android, denied))
			{
				Kit.ToTitle(p);
				Assert.Equal(Kit.T(594), Kit.Answer(p));
			}
			// Refused before: the next start explains instead of asking.
			using (Player p = new Player(server.BaseUrl, RuntimePlatform.Android, denied))
			{
				Kit.ToTitle(p);
				Assert.Equal(Kit.T(596), Kit.Answer(p));
			}
			Environment.SetEnvironmentVariable("GAME_CONTACTS", "granted");
			// A separate path makes this granted start a fresh install, with no refusal stored.
			using (Player p = new Player(server.BaseUrl, RuntimePlatform.Android, granted))
			{
				Kit.ToTitle(p);
				Assert.Null(Kit.AlertText(p));
			}
			// Granted is kept with the player's data: no question on the next start.
			using (Player p = new Player(server, granted))
			{
				Kit.ToTitle(p);
				Assert.Null(Kit.Last("panel_alert"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_CONTACTS", null);
		}
	}

	[Fact]
	public void Android_BackKeyClosesTheTopWindowOrOffersToExit()
	{
		using (Player p = new Player())
		{
			// OK on the contacts alert: it goes away, so the next back closes the notice under it.
			p.Start();
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("panel_notice")) == "show_win" && Kit.Last("panel_alert") != null, 40f));
			GameObject notice = Kit.Last("panel_notice");
			Kit.CloseAlert(p);
			// Scenes.WinTime lets the alert finish closing before the back key is pressed.
			p.Wait(Scenes.WinTime);
			p.Back();
			Assert.Equal("close_win", Kit.State(notice));
			p.Wait(Scenes.WinTime);
			Kit.Press(p, GameObject.Find("TitlePanel"), "Click_GameStart");
			GameObject panel = Kit.Last("titl_nickname");
			p.Back();
			Assert.Equal("close_win", Kit.State(panel));
			// A back pressed straight after the nickname panel closes brings no exit panel; the
			// same key after WinTime does.
			p.Back();
			Assert.Null(Kit.Last("panel_game_exit"));
			p.Wait(Scenes.WinTime);
			p.Back();
			GameObject exit = Kit.Last("panel_game_exit");
			Assert.Equal("show_win", Kit.State(exit));
			// The exit panel must show T(261) as its content.
			Assert.Equal(Kit.T(261), exit.transform.Find("Label_Content").GetComponent<UILabel>().text);
			Kit.Press(p, exit, "ConfirmYes");
			// ConfirmYes on the exit panel must request the application quit.
			Assert.True(Engine.QuitRequested);
		}
	}
}
