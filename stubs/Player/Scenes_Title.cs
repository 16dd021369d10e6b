// Stand-in for the title screen's account prefabs: the nickname panel, the login window and the own-ID windows.
using UnityEngine;

public static partial class Scenes
{
	static partial void TitlePanels(GameObject title, title_main main)
	{
		NicknamePanel(title.GetComponent<title_gamestart>().nicknamePanel);
		main.panel_account_main = AccountMainPanel();
	}

	// titl_nickname: the nickname input and its check icon, the route buttons and the own-ID window it opens.
	static void NicknamePanel(GameObject panel)
	{
		Fsm(panel);
		titl_nickname nickname = panel.AddComponent<titl_nickname>();
		nickname.inputnickPanel = Input(panel, "input_nick").gameObject;
		nickname.Icon_CheckNick = Child<tk2dSprite>(panel, "Icon_CheckNick");
		nickname.Obj_GameServices = GameServicesButton(panel);
		nickname.CreateSyderexAccount = CreateAccountPanel(true);
	}

	// The game-services button: its label, the Game Center sliced sprite and the Google Play sprite.
	static GameObject GameServicesButton(GameObject parent)
	{
		GameObject button = Obj("Obj_GameServices", parent);
		Child<UILabel>(button, "Label");
		Child<tk2dSlicedSprite>(button, "Sprite_GC");
		Child<SpriteRenderer>(button, "Sprite_GPGS");
		return button;
	}

	static UIInput Input(GameObject parent, string name)
	{
		UIInput input = Obj(name, parent).AddComponent<UIInput>();
		input.label = Child<UILabel>(input.gameObject, "Label");
		return input;
	}

	// Account_CreateAccount: new own ID (from the nickname panel) or linking the current account (from the menu).
	static GameObject CreateAccountPanel(bool newStart)
	{
		GameObject panel = Window("Account_CreateAccount");
		Account_CreateAccount create = panel.AddComponent<Account_CreateAccount>();
		create.New_Start = newStart;
		create.input_userid = Input(panel, "input_userid");
		create.input_resetpw1 = Input(panel, "input_resetpw1");
		create.input_resetpw2 = Input(panel, "input_resetpw2");
		create.input_question = Input(panel, "input_question");
		create.input_answer = Input(panel, "input_answer");
		create.input_answer2 = Input(panel, "input_answer2");
		return panel;
	}

	// Account_Main: the log-in route picker with its own-ID log-in / password reset and own-ID creation windows.
	static GameObject AccountMainPanel()
	{
		GameObject panel = Window("Account_Main");
		Account_Main account = panel.AddComponent<Account_Main>();
		account.label_alert = Child<UILabel>(panel, "label_alert");
		account.Obj_GameServices = GameServicesButton(panel);
		account.obj_ChangePass_Panel = ResetPassPanel();
		account.obj_CreateAccount_Panel = CreateAccountPanel(false);
		return panel;
	}

	// Account_ResetPass: step 1 id and password, step 2 the security answer, step 3 the new password.
	static GameObject ResetPassPanel()
	{
		GameObject panel = Prefab("Account_ResetPass");
		Account_ResetPass reset = panel.AddComponent<Account_ResetPass>();
		reset.Step_1_Login = Obj("Step_1_Login", panel);
		reset.input_userid = Input(reset.Step_1_Login, "input_userid");
		reset.input_userpw = Input(reset.Step_1_Login, "input_userpw");
		reset.Step_2_Answer = Obj("Step_2_Answer", panel, false);
		reset.label_question = Child<UILabel>(reset.Step_2_Answer, "label_question");
		reset.input_answer = Input(reset.Step_2_Answer, "input_answer");
		reset.Step_3_Reset = Obj("Step_3_Reset", panel, false);
		reset.input_resetpw1 = Input(reset.Step_3_Reset, "input_resetpw1");
		reset.input_resetpw2 = Input(reset.Step_3_Reset, "input_resetpw2");
		return panel;
	}
}
