/*
 * Drives the main scene's menu through a Player and the Kit helpers: it presses buttons by their
 * GameObject paths, compares labels with Kit.T text entries and reads the server account through
 * Kit.Me. OpenMenu has to run first, because Tap, Coupon and LinkOwnId all work on the menu object
 * it returns. Input expects a shown input window, and OpenConfig opens a fresh menu on each call.
 * Each test builds its own Player inside a using block, so the game and the server state are
 * disposed when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu panel, coupon, settings, password, account deletion, help, linking, game services.
public class MenuTests
{
	// The bottom bar's menu button, with the panel's mail check answered.
	internal static GameObject OpenMenu(Player p)
	{
		p.Wait(0.2f);
		Kit.Press(p, GameObject.Find("main_bottom/menu6"), "OnClick");
		GameObject menu = Kit.Last("Menu_Panel");
		Assert.NotNull(menu);
		// Waits up to ten seconds for the loading panel that the mail check raises to go away;
		// "loading stays" names the failure if it never does.
		Assert.True(p.WaitUntil(() => Kit.Last("panel_loading") == null, 10f), "loading stays");
		return menu;
	}

	// A menu entry pressed (its button message sends TouchedMenu to the panel).
	internal static void Tap(Player p, GameObject menu, string entry)
	{
		// The entry is looked up under MenuGrid first, then as a direct child; if neither exists,
		// t is null and the next line throws, which fails the test.
		Transform t = menu.transform.Find("MenuGrid/" + entry) ?? menu.transform.Find(entry);
		Kit.Press(p, t.gameObject, "OnClick");
		p.Wait(0.3f);
	}

	// The input window: the text typed, then its confirm button.
	static void Input(Player p, string text)
	{
		GameObject win = Kit.Last("panel_inputwin");
		// Checks for show_win before typing, so a press that opened no input window fails here
		// rather than at the typing step.
		Assert.Equal("show_win", Kit.State(win));
		Kit.Type(p, win, "Input_Text", text);
		Kit.Press(p, win, "ConfirmYes");
	}

	// A coupon typed into the menu's coupon window; the answer shown.
	internal static string Coupon(Player p, GameObject menu, string code)
	{
		Tap(p, menu, "Menu_Coupon");
		// The title check confirms that the coupon entry, and no other entry, opened this input
		// window.
		Assert.Equal(Kit.T(296), Kit.Text(Kit.Last("panel_inputwin"), "Label_Title"));
		Input(p, code);
		return Kit.Answer(p);
	}

	static GameObject OpenConfig(Player p)
	{
		// A new menu is opened here, so OpenConfig also works after an earlier window closed the
		// menu.
		Tap(p, OpenMenu(p), "Menu_option");
		GameObject config = Kit.Last("Menu_Config");
		Assert.Equal("show_win", Kit.State(config));
		return config;
	}

	// The menu's account entry: an own id (gardener1 / secret1, answer rex) linked to the account.
	static void LinkOwnId(Player p, GameObject menu)
	{
		Tap(p, menu, "Menu_account");
		GameObject account = Kit.Last("Account_Main");
		Assert.Equal(Kit.T(566), Kit.Text(account, "label_alert"));
		Kit.Press(p, account, "Login_Syderex");
		Assert.Equal(Kit.T(205), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
		Kit.Confirm(p);
		GameObject create = Kit.Last("Account_CreateAccount");
		Assert.Equal("show_win", Kit.State(create));
		// The password and the answer are each typed twice, because the window has a second field
		// for each to confirm it.
		foreach (var (field, text) in new[] { ("input_userid", "gardener1"), ("input_resetpw1", "secret1"), ("input_resetpw2", "secret1"), ("input_question", "First pet?"), ("input_answer", "rex"), ("input_answer2", "rex") })
			Kit.Type(p, create, field, text);
		// Registering raises a confirm dialog, which the next line accepts; the alert checked
		// after it comes back asynchronously.
		Kit.Press(p, create, "RegistAccount");
		Kit.Confirm(p);
		Assert.True(p.WaitUntil(() => Kit.AlertText(p) == Kit.T(212), 10f));
		Kit.CloseAlert(p);
	}

	[Fact]
	public void MenuPanel_RoutesEachEntry()
	{
		using (Player p = Kit.EnterMain())
		{
			GameObject menu = OpenMenu(p);
			// The account label changes with the link: this is entry 66 unlinked, 343 after an own
			// id and 216 after Facebook or game services.
			Assert.Equal(Kit.T(66), Kit.Text(menu, "MenuGrid/Menu_account/Menu_Label"));

			// The prefab references on sceneControl supply the expected names, so the check
			// follows the prefabs rather than hard-coded window names.
			sceneControl sc = GameObject.Find("sceneControl").GetComponent<sceneControl>();
			var routes = new[] {
				("Menu_Icon_1", sc.prefab_CollectionBook_Mandrake), ("Menu_Icon_2", sc.prefab_CollectionBook_Illust),
				("Menu_Icon_3", sc.prefab_CollectionBook_Story), ("Menu_notice", sc.prefab_Notice),
				("Menu_mail", sc.prefab_Mail_Main), ("Menu_shop", sc.prefab_Shop_Store),
				("Menu_option", sc.prefab_Menu_Config), ("Menu_help", sc.prefab_Menu_Help),
				("Menu_collection_reward", sc.prefab_CollectionReward_Panel) };
			// Every entry is tapped on the same menu object, so each window must leave the menu's
			// buttons still pressable.
			foreach (var (entry, prefab) in routes)
			{
				Tap(p, menu, entry);
				Assert.True(Kit.Last(prefab.name) != null, entry + " opened nothing");
			}
		}
	}

	// The coupons the server ships (README) and the mail mark: the reward arrives as unread mail.
	[Fact]
	public void Coupon_RewardArrivesByMailAndEachRefusalHasItsMessage()
	{
		using (Player p = Kit.EnterMain())
		{
			// Another player took the once-only coupon first.
			Kit.As(p, Kit.Other(p, "early"), "ajax_AcquireCouponReward.aspx", "coupon_serial=FIRSTBLOOM");
			GameObject menu = OpenMenu(p);
			Assert.False(menu.transform.Find("MenuGrid/Menu_mail/badge").gameObject.activeSelf);
			// The order matters: the second STARS10 is refused only because the first one was
			// accepted, and only that accepted coupon produces the single mail checked next.
			foreach (var (code, text) in new[] { ("STARS10", 298), ("STARS10", 303), ("", 300), ("NOPE", 299), ("FIRSTBLOOM", 301), ("SPRING2020", 302) })
				Assert.Equal(Kit.T(text), Coupon(p, menu, code));
			ServerState.MailItem mail = Kit.Me(p).Mails.Single();
			Assert.Equal((1, 2, 10, false), (mail.ItemType, mail.ItemId, mail.ItemCount, mail.Received));

			// An empty string from Send counts as success; leaving for menu1 and reopening the
			// menu is what refreshes the mail badge.
			Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu1"));
			menu = OpenMenu(p);
			Assert.Equal("1", menu.transform.Find("MenuGrid/Menu_mail/badge/count").GetComponent<tk2dTextMesh>().text);
			Assert.True(menu.transform.Find("MenuGrid/Menu_mail/badge").gameObject.activeSelf);
			Assert.Equal(Kit.T(310), Kit.Text(Kit.Last("Notification_Win"), "label_text"));
		}
	}

	[Fact]
	public void Settings_AreKeptAndPushGoesToTheServer()
	{
		// Declared outside the first using block so the restarted Player can compare against them
		// after the first Player is disposed.
		string data;
		bool se, bgm;
		using (Player p = Kit.EnterMain())
		{
			GameObject config = OpenConfig(p);
			Menu_Config c = config.GetComponent<Menu_Config>();
			Assert.Equal(string.Format(Kit.T(244), "1.0.0", "1", Memory.Instance.svkey), c.Version_Label.text);

			// The starting values are read first, so every check compares against their negation
			// whichever way the stored defaults begin.
			se = Load.LoadBool("SET_SE");
			bgm = Load.LoadBool("SET_BGM");
			bool town = Load.LoadBool("SET_TOWN");
			bool voice = (bool)Storage.Load("SET_VOICE");
			foreach (string toggle in new[] { "Toggle_SE", "Toggle_TOWN", "Toggle_VOICE_PLAY" })
				Assert.Equal("", p.Do("send Menu_Config(Clone)/" + toggle + " OnClick"));
			Kit.Press(p, config, "Config_BGM");
			Assert.Equal((!se, !bgm, !town, !voice), (Load.LoadBool("SET_SE"), Load.LoadBool("SET_BGM"), Load.LoadBool("SET_TOWN"), (bool)Storage.Load("SET_VOICE")));
			// For example, if SE was on (se true), the toggle turns it off and VolumeSE must be
			// 0f; if it was off, VolumeSE must be 1f.
			Assert.Equal((se ? 0f : 1f, !town, !voice), (Memory.Instance.VolumeSE, Memory.Instance.TownLowQuality, c.Toggle_VOICE_PLAY.value));

			// A BGM slider at 0 is stored as 0.0001f, not 0, as the next line checks.
			Assert.Equal("", p.Do("type Menu_Config(Clone)/Slider_BGM 0"));
			Assert.Equal(0.0001f, (float)Storage.Load("SET_BGM_VOLUME"));
			// A group slider value of 0.34 stores a group count of 2, and the label shows that
			// count through entry 450.
			Assert.Equal("", p.Do("type Menu_Config(Clone)/Slider_GroupCount 0.34"));
			Assert.Equal(2, Load.LoadInt("HouseGroupCount"));
			Assert.Equal(string.Format(Kit.T(450), 2), c.GroupCount_Label.text);

			// Voice playback: turning it on asks first; no keeps it off.
			p.Do("send Menu_Config(Clone)/Toggle_VOICE OnClick");
			p.Do("send panel_confirm(Clone)/Btn_Cancel OnClick");
			// Cancelling the confirm leaves both the remembered voice state and the toggle off.
			Assert.False(Memory.Instance.VoicePlayState || c.Toggle_VOICE.value);
			p.Do("send Menu_Config(Clone)/Toggle_VOICE OnClick");
			Assert.Equal(Kit.T(307), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			Assert.True(Memory.Instance.VoicePlayState && (bool)Storage.Load("VOICE_PLAY_STATE") && c.Toggle_VOICE.value);

			bool push = Load.LoadBool("SET_PUSH");
			p.Do("send Menu_Config(Clone)/Toggle_PUSH OnClick");
			// The push setting goes through the server, so the test polls up to ten seconds for
			// the local value to flip before checking the server's copy.
			Assert.True(p.WaitUntil(() => Load.LoadBool("SET_PUSH") != push, 10f));
			Assert.Equal(!push, Kit.Me(p).Push);
			p.Do("send Menu_Config(Clone)/Toggle_PUSH OnClick");
			Assert.True(p.WaitUntil(() => Load.LoadBool("SET_PUSH") == push, 10f));
			Assert.Equal(push, Kit.Me(p).Push);

			// The server refuses (the account is gone): the alert, and the toggle takes no more presses.
			lock (p.Server.State) Kit.Me(p).Deleted = true;
			p.Do("send Menu_Config(Clone)/Toggle_PUSH OnClick");
			Assert.True(p.WaitUntil(() => Kit.AlertText(p) == Kit.T(161), 10f));
			// After the refusal, the toggle is disabled and the local push setting keeps its old
			// value.
			Assert.False(c.Toggle_PUSH.enabled);
			Assert.Equal(push, Load.LoadBool("SET_PUSH"));

			// Saving the data path lets the second Player start from the same stored preferences.
			data = p.PersistentDataPath;
		}
		// Kept across a restart of the app.
		using (Player again = new Player(persistentDataPath: data))
		{
			again.Start();
			Assert.True(again.WaitUntil(() => GameObject.Find("soundControl") != null, 15f));
			// If BGM was on, the toggle turned it off and the volume must be 0. If it was off, it
			// is now on, and the slider's stored 0.0001 becomes the volume.
			Assert.Equal((bgm ? 0f : 0.0001f, se ? 0f : 1f), (Memory.Instance.VolumeBGM, Memory.Instance.VolumeSE));
		}
	}

	[Fact]
	public void ChangePassword_NeedsTheAnswerThenAValidConfirmedPassword()
	{
		using (Player p = Kit.EnterMain())
		{
			GameObject menu = OpenMenu(p);
			// The account has to be linked to an own id first; only then does the account entry
			// open the change-password window.
			LinkOwnId(p, menu);
			Assert.Equal(Kit.T(343), Kit.Text(menu, "MenuGrid/Menu_account/Menu_Label"));
			Tap(p, menu, "Menu_account");
			Assert.True(p.WaitUntil(() => Kit.Last("Menu_ChangePass") != null, 10f));
			GameObject win = Kit.Last("Menu_ChangePass");
			Assert.Equal("First pet?", Kit.Text(win, "Question_Text"));
			tk2dBaseSprite icon = win.transform.Find("Icon_Check").GetComponent<tk2dBaseSprite>();

			// Closing each alert after checking it means the next refusal is judged on a fresh
			// alert and not on the previous one.
			Action<string, int> refused = (method, text) => {
				Kit.Press(p, win, method);
				Assert.True(p.WaitUntil(() => Kit.AlertText(p) != null, 10f));
				Assert.Equal(Kit.T(text), Kit.AlertText(p));
				Kit.CloseAlert(p);
			};
			// The order matters: a reset before any answer gives 340, an empty answer gives 194,
			// and a wrong answer gives 213 and the _2 check icon.
			refused("ResetPassword", 340);
			refused("Check_Answer", 194);
			Kit.Type(p, win, "input_answer", "cat");
			refused("Check_Answer", 213);
			Assert.Equal("UI_check_nick_2", icon.CurrentSprite.name);
			Kit.Type(p, win, "input_answer", "rex");
			Kit.Press(p, win, "Check_Answer");
			Assert.True(p.WaitUntil(() => icon.CurrentSprite.name == "UI_check_nick_1", 10f));

			// Each pair is refused in turn: empty, "abc", one containing a space, then two that
			// differ. Because the loop ends with pw1 still set to "newpw1!", only pw2 is retyped
			// afterwards.
			foreach (var (pw1, pw2, text) in new[] { ("", "", 194), ("abc", "abc", 194), ("ab cd", "ab cd", 195), ("newpw1!", "newpw2!", 208) })
			{
				Kit.Type(p, win, "input_resetpw1", pw1);
				Kit.Type(p, win, "input_resetpw2", pw2);
				refused("ResetPassword", text);
			}
			Kit.Type(p, win, "input_resetpw2", "newpw1!");
			Kit.Press(p, win, "ResetPassword");
			// The confirm text shows the user id and the new password's length, 7 characters for
			// "newpw1!".
			Assert.Equal(string.Format(Kit.T(344), "gardener1", 7), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => Kit.AlertText(p) == Kit.T(341), 10f));
			Assert.Equal("close_win", Kit.State(win));
			// The server stores the password hashed with scr_PasswordEnc.GetEncPassword, so the
			// test compares it against that same hash.
			Assert.Equal(scr_PasswordEnc.GetEncPassword("newpw1!"), Kit.Me(p).PasswordHash);
		}
	}

	[Fact]
	public void DeleteAccount_OnlyWithTheCodeShownThenBackToTheStart()
	{
		using (Player p = Kit.EnterMain())
		{
			ServerState.Account me = Kit.Me(p);
			GameObject config = OpenConfig(p);
			Kit.Press(p, config, "DeleteAccount");
			Assert.Equal(Kit.T(252), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			// Typing "0000" here is refused with entry 293, and the account is left in place.
			Input(p, "0000");
			Assert.Equal(Kit.T(293), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Assert.False(me.Deleted);

			Kit.Press(p, config, "DeleteAccount");
			Kit.Confirm(p);
			string shown = Kit.Text(Kit.Last("panel_inputwin"), "Label_Content");
			// The code is taken from the last four characters of the text; the next assert checks
			// that the whole text is entry 253 formatted with that code.
			string code = shown.Substring(shown.Length - 4);
			Assert.Equal(string.Format(Kit.T(253), code), shown);
			Input(p, code);
			// Deleting returns the game to 0_logo, clears userkey and removes the stored player
			// preferences.
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "0_logo", 10f));
			Assert.True(me.Deleted);
			Assert.Null(Memory.Instance.userkey);
			Assert.Equal(0, Load.LoadInt("TITLEILLUST"));
			Assert.False(PlayerPrefs.HasKey("SET_BGM_VOLUME"));

			// The server address is no player data: the update reaches the title, which asks a new player's nickname.
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			// One frame passes after the scene change before the test looks for the title panel.
			p.Wait(Player.FrameTime);
			// If the title never appears, the failure message includes p.Show()'s dump of the
			// current scene.
			Assert.True(p.WaitUntil(() => GameObject.Find("TitlePanel") != null, 60f), "no title\n" + p.Show());
			Assert.Equal("", p.Do("send TitlePanel Click_GameStart"));
			Assert.Equal("show_win", Kit.State(Kit.Last("titl_nickname")));
		}
	}

	[Fact]
	public void Help_MarksReadTopics_ShowsStaff_AndReplaysTheTutorial()
	{
		using (Player p = Kit.EnterMain())
		{
			GameObject menu = OpenMenu(p);
			Tap(p, menu, "Menu_help");
			GameObject help = Kit.Last("Menu_Help");
			Assert.Equal("show_win", Kit.State(help));
			// Four topics start unread. Reading row_1 drops the title count and the menu badge to
			// 3, while row_0 keeps its new mark.
			Assert.Equal(string.Format(Kit.T(162), 4), Kit.Text(help, "Obj_Title_Text"));
			Assert.Equal("Harvesting", Kit.Text(help, "Obj_List_Grid/row_1/title"));
			Assert.False(help.transform.Find("Obj_List_Grid/row_4").gameObject.activeSelf);

			Kit.Press(p, help.transform.Find("Obj_List_Grid/row_1").gameObject, "ShowDetail");
			Assert.Equal("Tap a ripe flower to get its mandrake.", Kit.Text(Kit.Last("panel_textwin"), "Label_Content"));
			Assert.False(help.transform.Find("Obj_List_Grid/row_1/new").gameObject.activeSelf);
			Assert.True(help.transform.Find("Obj_List_Grid/row_0/new").gameObject.activeSelf);
			Assert.Equal(string.Format(Kit.T(162), 3), Kit.Text(help, "Obj_Title_Text"));
			Assert.Equal("3", menu.transform.Find("MenuGrid/Menu_help/badge/count").GetComponent<tk2dTextMesh>().text);
			Kit.Press(p, Kit.Last("panel_textwin"), "CloseWin");

			Kit.Press(p, help, "ShowStaff");
			GameObject staff = Kit.Last("Menu_Staff");
			p.Wait(0.1f);
			Assert.Equal("show_win", Kit.State(staff));
			UILabel credits = staff.transform.Find("Object_Text").GetComponent<UILabel>();
			Assert.StartsWith("[ffcc66]Garden game[-]" + Environment.NewLine + Environment.NewLine + "[aaaaaa]Producer[-]", credits.text);
			// The credits collider is expected to have the same height as the label text.
			Assert.Equal(credits.height, (int)staff.transform.Find("Object_Text").GetComponent<BoxCollider>().size.y);

			Kit.Press(p, help, "RevivalTutorial");
			Assert.Equal(Kit.T(312), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "3_tutorial", 10f));
		}
	}

	[Fact]
	public void LinkOwnId_ThenLogOutToTheTitle_AndExit()
	{
		using (Player p = Kit.EnterMain())
		{
			GameObject menu = OpenMenu(p);
			LinkOwnId(p, menu);
			// After an own-id link, Account is 2 and the server keeps the id under Logins key 2;
			// the answer is hashed the same way as passwords.
			Assert.Equal((2, "gardener1"), (Memory.Instance.Account, Memory.Instance.userid));
			Assert.Equal(Kit.T(343), Kit.Text(menu, "MenuGrid/Menu_account/Menu_Label"));
			Assert.Equal("gardener1", Kit.Me(p).Logins[2]);
			Assert.Equal(scr_PasswordEnc.GetEncPassword("rex"), Kit.Me(p).AnswerHash);

			// The menu's tutorial read and the options closed by their buttons, and the menu screen holds no
			// back-key layer: back offers to exit.
			OpenConfig(p);
			while (Kit.State(Kit.Last("Tutorial_Main")) == "show_win") Assert.Equal("", p.Do("send Tutorial_Main(Clone)/btn_close OnClick"));
			Assert.Equal("", p.Do("send Menu_Config(Clone) CloseWin"));
			// Waiting Scenes.WinTime lets the options window finish closing before Back is
			// pressed.
			p.Wait(Scenes.WinTime);
			p.Back();
			Assert.Equal(Kit.T(28), Kit.Text(Kit.Last("panel_game_exit"), "Label_Content"));
			Assert.Equal("", p.Do("send panel_game_exit(Clone)/Btn_Cancel OnClick"));

			GameObject config = OpenConfig(p);
			// Quitting only sets Engine.QuitRequested, so the scene keeps running and the config
			// window can still be used for GoToTitle.
			Assert.Equal("", p.Do("send Menu_Config(Clone)/Btn_Quit OnClick"));
			p.Wait(Scenes.WinTime);
			Assert.True(Engine.QuitRequested);
			Kit.Press(p, config, "GoToTitle");
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			// Going back to the title resets Account to 0 and clears userkey.
			Assert.Equal((0, null), (Memory.Instance.Account, Memory.Instance.userkey));
		}
	}

	[Theory]
	[InlineData("Login_Facebook", 206, 217, 1)]
	[InlineData("Login_GameServices", 556, 553, 3)]
	public void LinkFacebookOrGameServices_FromTheMenu(string route, int ask, int done, int type)
	{
		using (Player p = Kit.EnterMain())
		{
			GameObject menu = OpenMenu(p);
			Tap(p, menu, "Menu_account");
			Kit.Press(p, Kit.Last("Account_Main"), route);
			Assert.Equal(Kit.T(ask), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => Kit.AlertText(p) == Kit.T(done), 10f));
			Assert.Equal(type, Memory.Instance.Account);
			Assert.True(Kit.Me(p).Logins.ContainsKey(type));
			Assert.Equal(Kit.T(216), Kit.Text(menu, "MenuGrid/Menu_account/Menu_Label"));
		}
	}

	// The tenth kind of mandrake found (nine before: precondition) unlocks the first achievement and posts
	// the score; the services' views list them on the console.
	[Fact]
	public void Achievements_AndLeaderboard_OpenThroughGameServices()
	{
		using (Player p = Kit.EnterMain("gardener", a => {
			// Seven normal kinds (2 to 8) and two rare kinds (1 and 2) make the nine found before
			// the flower is harvested.
			for (int i = 2; i <= 8; i++) ServerState.Account.Inc(a.BookNormal, i, 1);
			ServerState.Account.Inc(a.BookRare, 1, 1);
			ServerState.Account.Inc(a.BookRare, 2, 1);
			GardenTests.Growing(a, 1, 1, 1);
			// The flower's start is moved five seconds into the past before the player enters;
			// touching it then shows NewFind_Mandrake.
			a.Flowers[1].Start = DateTime.Now.AddSeconds(-5);
		}, 0.5f))
		{
			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("NewFind_Mandrake")) == "show_win", 5f));
			GameObject menu = OpenMenu(p);
			// Console output is captured only around the two taps. The finally block restores the
			// console even if Tap throws.
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				Tap(p, menu, "Menu_game_achievement");
				Tap(p, menu, "Menu_game_leaderboard");
			}
			finally { Console.SetOut(console); }
			Assert.Null(Kit.AlertText(p));
			Assert.Matches(@"\[Log\] Achievements: .*achievement001", log.ToString());
			Assert.Contains("[Log] Leaderboards: leaderboard001 10", log.ToString());

			// Services that were never set up: the alert.
			typeof(GameServies_Manager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Tap(p, menu, "Menu_game_leaderboard");
			Assert.Equal(Kit.T(562), Kit.AlertText(p));
		}
	}
}
