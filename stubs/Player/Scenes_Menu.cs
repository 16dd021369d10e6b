// Stand-in for the menu's prefabs in 4_main: the menu panel, options, password change, help, staff credits, the in-game notice and account linking.
using UnityEngine;

public static partial class Scenes
{
	// Rows of the help list in the prefab; the list fills them in order and hides the rest.
	const int MenuHelpRows = 10;

	static partial void MainMenu(GameObject sceneControl)
	{
		sceneControl sc = sceneControl.GetComponent<sceneControl>();
		sc.prefab_Menu_Panel = MenuPanel();
		sc.prefab_Menu_Config = MenuConfigPanel();
		sc.prefab_Menu_ChangePass = MenuChangePassPanel();
		sc.prefab_Menu_Help = MenuHelpPanel();
		sc.prefab_Menu_Staff = MenuStaffPanel();
		sc.prefab_Notice = NoticePanel();
		sc.prefab_Account_Main = AccountMainPanel();

		// The bottom bar's menu button (Menu_Bottom.TouchedBtn with the button, "menu6").
		GameObject bottom = GameObject.Find("main_bottom");
		Button("menu6", bottom, bottom, "TouchedBtn");
	}

	// A count badge on an entry; the panel hides and shows the badge (the label's parent).
	static tk2dTextMesh MenuBadge(GameObject button)
	{
		GameObject badge = Obj("badge", button);
		Child<tk2dSprite>(badge, "badge_bg");
		return Child<tk2dTextMesh>(badge, "count");
	}

	// Menu_Panel: the entries in MenuGrid, the coupon and offer-wall entries beside it.
	static GameObject MenuPanel()
	{
		GameObject panel = Window("Menu_Panel");
		Menu_Panel menu = panel.AddComponent<Menu_Panel>();
		menu.MenuGrid = Obj("MenuGrid", panel).AddComponent<UIGrid>();
		GameObject grid = menu.MenuGrid.gameObject;
		foreach (string name in new[] { "Menu_Icon_1", "Menu_Icon_2", "Menu_Icon_3", "Menu_notice", "Menu_shop", "Menu_option", "Menu_collection_reward", "Menu_game_achievement", "Menu_game_leaderboard", "Menu_more_games" })
			Button(name, grid, panel, "TouchedMenu");
		menu.label_mail_count = MenuBadge(Button("Menu_mail", grid, panel, "TouchedMenu"));
		menu.label_help_count = MenuBadge(Button("Menu_help", grid, panel, "TouchedMenu"));
		menu.obj_menu_account = Button("Menu_account", grid, panel, "TouchedMenu");
		Child<UILabel>(menu.obj_menu_account, "Menu_Label");
		Button("Menu_Coupon", panel, panel, "TouchedMenu");
		Button("Menu_Adpopcorn", panel, panel, "TouchedMenu");
		return panel;
	}

	// Menu_Config: the toggles and sliders; their presses and the sliders' changes go to the panel (Config_*).
	// The exit button's exit_game quits as the exit dialog's yes does.
	static GameObject MenuConfigPanel()
	{
		GameObject panel = Window("Menu_Config");
		Step(panel.GetComponent<PlayMakerFSM>(), "exit_game", WinTime, go => GameObject.Find("android_backkey").GetComponent<android_backkey>().ConfirmExit());
		panel.AddComponent<HttpRequester>();
		Menu_Config config = panel.AddComponent<Menu_Config>();
		config.Version_Label = Child<UILabel>(panel, "Version_Label");
		config.Btn_Quit = Button("Btn_Quit", panel, panel, "GoToExit");
		config.Toggle_SE = Child<UIToggle>(panel, "Toggle_SE");
		config.Toggle_PUSH = Child<UIToggle>(panel, "Toggle_PUSH");
		config.Toggle_VOICE = Child<UIToggle>(panel, "Toggle_VOICE");
		config.Toggle_VOICE_PLAY = Child<UIToggle>(panel, "Toggle_VOICE_PLAY");
		config.Toggle_TOWN = Child<UIToggle>(panel, "Toggle_TOWN");
		// A tap flips the toggle, then tells the panel, which stores it and resets the toggles from what it stored.
		Clickable(config.Toggle_SE.gameObject, panel, "Config_SE");
		Clickable(config.Toggle_PUSH.gameObject, panel, "Config_PUSH");
		Clickable(config.Toggle_VOICE.gameObject, panel, "Config_VOICE_Confirm");
		Clickable(config.Toggle_VOICE_PLAY.gameObject, panel, "Config_VOICE");
		Clickable(config.Toggle_TOWN.gameObject, panel, "Config_TOWN");
		config.Slider_BGM = Child<UISlider>(panel, "Slider_BGM");
		config.Slider_BGM.onChange.Add(new EventDelegate(config, "Config_BGM_Volume"));
		config.Slider_GroupCount = Child<UISlider>(panel, "Slider_GroupCount");
		config.Slider_GroupCount.onChange.Add(new EventDelegate(config, "Config_GroupCount"));
		config.GroupCount_Label = Child<UILabel>(panel, "GroupCount_Label");
		return panel;
	}

	// Menu_ChangePass: the question, the answer with its check icon, the new password twice.
	static GameObject MenuChangePassPanel()
	{
		GameObject panel = Window("Menu_ChangePass");
		Menu_ChangePass change = panel.AddComponent<Menu_ChangePass>();
		change.Question_Text = Child<UILabel>(panel, "Question_Text");
		change.input_answer = Input(panel, "input_answer");
		change.Icon_Check = Child<tk2dSprite>(panel, "Icon_Check");
		change.input_resetpw1 = Input(panel, "input_resetpw1");
		change.input_resetpw2 = Input(panel, "input_resetpw2");
		return panel;
	}

	// Menu_Help: the title and the topic rows (row_N: "new" mark, title, Menu_Help_Slot).
	static GameObject MenuHelpPanel()
	{
		GameObject panel = Window("Menu_Help");
		Menu_Help help = panel.AddComponent<Menu_Help>();
		help.Obj_Title_Text = Child<UILabel>(panel, "Obj_Title_Text");
		help.Obj_List_Grid = Obj("Obj_List_Grid", panel).AddComponent<UIGrid>();
		for (int i = 0; i < MenuHelpRows; i++)
		{
			GameObject row = Obj("row_" + i, help.Obj_List_Grid.gameObject);
			row.AddComponent<Menu_Help_Slot>();
			Child<tk2dSprite>(row, "new");
			Child<UILabel>(row, "title");
		}
		return panel;
	}

	// Menu_Staff: the credits label, its collider sized to the text for scrolling.
	static GameObject MenuStaffPanel()
	{
		GameObject panel = Window("Menu_Staff");
		Menu_Staff staff = panel.AddComponent<Menu_Staff>();
		UILabel text = Child<UILabel>(panel, "Object_Text");
		text.overflowMethod = UILabel.Overflow.ResizeHeight;
		text.width = 600;
		text.gameObject.AddComponent<BoxCollider>();
		staff.Object_Text = text.gameObject;
		return panel;
	}
}
