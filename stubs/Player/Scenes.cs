// Stand-in for the Unity scenes and prefabs: creates the objects, components and inspector values each scene holds.
using System;
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;
using Syderex.OwlNGUIExtensions;

public static partial class Scenes
{
	public static void Build(string name)
	{
		switch (name)
		{
			case "0_logo": Logo(); break;
			case "1_update": Update(); break;
			case "3_tutorial": TutorialScene(); break;
			case "4_main": MainParts(); break;
			case "FacebookExample": FacebookExample(); break;
			default: Debug.LogError("Scenes: no scene named " + name); break;
		}
	}

	//============================================================================
	// Hooks each part of the game fills in its own file (Scenes_<part>.cs)
	//============================================================================
	static partial void TitlePanels(GameObject title, title_main main);
	static partial void TutorialScene();
	static partial void MainScene();
	static partial void MainShop(GameObject sceneControl);
	static partial void MainFriends(GameObject sceneControl);
	static partial void MainMenu(GameObject sceneControl);
	static partial void MainCollection(GameObject sceneControl);
	static partial void MainExplore(GameObject sceneControl);
	static partial void MainTown(GameObject sceneControl);

	// 4_main: the garden part builds the scene, then each part adds its panels.
	static void MainParts()
	{
		MainScene();
		GameObject sc = GameObject.Find("sceneControl");
		if (sc == null) return;
		MainShop(sc);
		MainFriends(sc);
		MainMenu(sc);
		MainCollection(sc);
		MainExplore(sc);
		MainTown(sc);
	}

	//============================================================================
	// Building helpers
	//============================================================================
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		if (!active) go.SetActive(false);
		return go;
	}

	public static GameObject Prefab(string name)
	{
		return Engine.NewPrefab(name);
	}

	// A child holding one component, e.g. a label.
	public static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	// How long a window's show or close animation takes.
	public const float WinTime = 0.3f;

	// A PlayMaker FSM; at the end of its close animation it calls the window's ResetBackbutton, where it has one.
	public static PlayMakerFSM Fsm(GameObject go)
	{
		PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
		Step(fsm, "close_win", WinTime, "ResetBackbutton");
		return fsm;
	}

	// What the FSM's state does with an event: after its animation's seconds of game time, the message to the FSM's
	// object; a later event leaves the state first and the step is not taken.
	public static void Step(PlayMakerFSM fsm, string fsmEvent, float seconds, string method)
	{
		Step(fsm, fsmEvent, seconds, go => go.SendMessage(method, SendMessageOptions.DontRequireReceiver));
	}

	public static void Step(PlayMakerFSM fsm, string fsmEvent, float seconds, Action<GameObject> step)
	{
		Step(fsm, fsmEvent, f => seconds, step);
	}

	// A step after as many seconds as the FSM's float variable of that name holds when the event comes.
	public static void Step(PlayMakerFSM fsm, string fsmEvent, string secondsVariable, string method)
	{
		Step(fsm, fsmEvent, secondsVariable, go => go.SendMessage(method, SendMessageOptions.DontRequireReceiver));
	}

	public static void Step(PlayMakerFSM fsm, string fsmEvent, string secondsVariable, Action<GameObject> step)
	{
		Step(fsm, fsmEvent, f => f.Variables.GetFsmFloat(secondsVariable).Value, step);
	}

	static void Step(PlayMakerFSM fsm, string fsmEvent, Func<Fsm, float> seconds, Action<GameObject> step)
	{
		// Set on the prefab and copied with it: the step runs on the FSM it is fired on.
		fsm.Fsm.OnEvent += (f, e) =>
		{
			if (e == fsmEvent && f.Owner.gameObject.activeInHierarchy) f.Owner.StartCoroutine(After(f, e, seconds(f), step));
		};
	}

	static IEnumerator After(Fsm f, string state, float seconds, Action<GameObject> step)
	{
		yield return new WaitForSeconds(seconds);
		if (f.ActiveStateName == state) step(f.Owner.gameObject);
	}

	// A window made anew each time it opens: its close animation ends in its going away.
	public static GameObject Popup(GameObject win)
	{
		PlayMakerFSM fsm = win.GetComponent<PlayMakerFSM>() ?? Fsm(win);
		Step(fsm, "close_win", WinTime, go => UnityEngine.Object.Destroy(go));
		return win;
	}

	// A button: a click sends functionName (with the button) to the target, or to itself.
	public static GameObject Button(string name, GameObject parent, GameObject target, string functionName, bool active = true)
	{
		return Clickable(Obj(name, parent, active), target, functionName);
	}

	// What makes an object a button: its collider and the message a click sends.
	public static GameObject Clickable(GameObject go, GameObject target, string functionName)
	{
		go.AddComponent<BoxCollider>();
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = target;
		msg.functionName = functionName;
		return go;
	}

	// A window prefab with its show/close FSM; with close, its Button_Close sends it CloseWin. The code makes a new
	// copy each time the window opens: each goes away at the end of its close.
	public static GameObject Window(string name, bool close = false)
	{
		GameObject win = Popup(Prefab(name));
		if (close) Button("Button_Close", win, win, "CloseWin");
		return win;
	}

	// A text mesh child showing text.
	public static tk2dTextMesh Text(GameObject parent, string name, string text)
	{
		tk2dTextMesh mesh = Child<tk2dTextMesh>(parent, name);
		mesh.text = text;
		return mesh;
	}

	// The recycling list under parent: rows are copies of the template.
	public static OwlNGUIDynamicList DynamicList(GameObject parent, GameObject template, float item_height)
	{
		GameObject list = Obj("List", parent);
		template.transform.SetParent(list.transform);
		OwlNGUIDynamicList dl = list.AddComponent<OwlNGUIDynamicList>();
		dl.ItemTemplate = template;
		dl.ItemHeight = item_height;
		return dl;
	}

	// A book icon: a sprite that opens its detail (or answers the picker) when tapped.
	public static GameObject BookIcon(string name, GameObject parent)
	{
		GameObject icon = Button(name, parent, null, "ShowDetail");
		icon.AddComponent<tk2dSprite>();
		icon.AddComponent<CollectionBook_Icon>();
		return icon;
	}

	//============================================================================
	// 0_logo
	//============================================================================
	static void Logo()
	{
		// The persistent root the server requests go through.
		GameObject keep = Obj("UnDisposableObjectsManager");
		keep.AddComponent<UnDisposableObjectsManager>();
		GameObject http = Obj("HttpRequesterManager", keep);
		http.AddComponent<HttpRequesterManager>();
		http.AddComponent<HttpRequester_ForStructure>();
		Obj("EventManager", keep).AddComponent<EventManager>();

		GameObject logo = Obj("logo");
		logo.AddComponent<tk2dSprite>();
		UnityEngine.Video.VideoPlayer video = logo.AddComponent<UnityEngine.Video.VideoPlayer>();
		SpriteRenderer fallback = Child<SpriteRenderer>(logo, "GalsaTraLogo_Texture", false);
		System_Launching launching = logo.AddComponent<System_Launching>();
		launching.Video_GalsaTraLogo = video;
		launching.GalsaTraLogo_Texture = fallback;
		RemoteConsole();
	}

	//============================================================================
	// 1_update: the update and the title screen
	//============================================================================
	static void Update()
	{
		CommonObjects(true);

		GameObject title = Obj("TitlePanel");
		Fsm(title);
		title.AddComponent<HttpRequester>();
		title_main main = title.AddComponent<title_main>();
		// Beside the title, not in it: app_start hides the title while the update reports to it.
		GameObject download = Obj("DownloadData", null, false);
		main.obj_DownloadData = download;
		main.label_DownloadData = download.AddComponent<UILabel>();
		main.gauge_DownloadData = download.AddComponent<UISlider>();
		LoadingTip(download, "1");
		title_gamestart start = title.AddComponent<title_gamestart>();
		start.nicknamePanel = Prefab("titl_nickname");
		Button("btn_start", title, title, "Click_GameStart");
		Button("btn_login", title, title, "Click_Login");
		TitlePanels(title, main);

		GameObject app = Obj("app_start");
		app.AddComponent<VersionChecker>();
		app.AddComponent<PurchaseResult>();
		app_start appStart = app.AddComponent<app_start>();
		appStart.TitlePanel = title;
		appStart.panel_notice = NoticePanel();
	}

	static GameObject NoticePanel()
	{
		GameObject panel = Prefab("panel_notice");
		PlayMakerFSM fsm = Fsm(panel);
		// A notice closed, the next one loads (past the last, the window goes away).
		Step(fsm, "close_win", WinTime, "NextLoadNotice");
		panel.AddComponent<WebImageDownLoader>();
		title_notice notice = panel.AddComponent<title_notice>();
		notice.notice_view_btn = Obj("notice_view_btn", panel);
		notice.notoday_check = Obj("notoday_check", panel);
		notice.notoday_check.AddComponent<UIToggle>();
		Clickable(notice.notoday_check, panel, "notToday");
		GameObject image = Obj("testMat", panel);
		image.AddComponent<SpriteRenderer>();
		fsm.Fsm.Variables.GetFsmGameObject("testMat").Value = image;
		return panel;
	}

	//============================================================================
	// What every scene after the logo holds: the pop-up factory, sound and the back key
	//============================================================================
	public static void CommonObjects(bool title)
	{
		GameObject main = Obj("mainControl");
		Main_Control control = main.AddComponent<Main_Control>();
		control.panel_alert = AlertPanel("panel_alert");
		control.panel_textwin = AlertPanel("panel_textwin");
		control.panel_loading = Prefab("panel_loading");
		LoadingTip(control.panel_loading, "2");
		control.panel_serverstate = ServerStatePanel();
		control.panel_notification = MiniAlertPanel("Notification_Win");
		control.panel_notification2 = MiniAlertPanel("Notification_Win2");
		control.panel_confirm = ConfirmPanel("panel_confirm");
		control.panel_confirm_2 = ConfirmPanel("panel_confirm_2");
		control.panel_confirm_money = ConfirmPanel("panel_confirm_money");
		control.panel_game_exit = ConfirmPanel("panel_game_exit");
		control.panel_inputwin = InputPanel();

		Obj("soundControl").AddComponent<System_Sound>();
		Obj("android_backkey").AddComponent<android_backkey>().now_title = title;
	}

	static GameObject AlertPanel(string name)
	{
		GameObject panel = Window(name);
		alertWin alert = panel.AddComponent<alertWin>();
		alert.Label_Content = Child<UILabel>(panel, "Label_Content").gameObject;
		alert.Label_Btn = Child<UILabel>(panel, "Label_Btn").gameObject;
		return panel;
	}

	static GameObject ConfirmPanel(string name)
	{
		GameObject panel = Window(name);
		System_Confirm confirm = panel.AddComponent<System_Confirm>();
		confirm.Label_Content = Child<UILabel>(panel, "Label_Content").gameObject;
		confirm.Label_Btn = Child<UILabel>(panel, "Label_Btn").gameObject;
		confirm.Label_Btn2 = Child<UILabel>(panel, "Label_Btn2").gameObject;
		confirm.Btn_Cancel = Button("Btn_Cancel", panel, panel, "ConfirmNo");
		confirm.Price_Icon = Child<tk2dSprite>(panel, "Price_Icon").gameObject;
		confirm.Price_Value = Child<UILabel>(panel, "Price_Value").gameObject;
		return panel;
	}

	static GameObject InputPanel()
	{
		GameObject panel = Window("panel_inputwin");
		System_InputWindow input = panel.AddComponent<System_InputWindow>();
		input.Label_Title = Child<UILabel>(panel, "Label_Title").gameObject;
		input.Label_Content = Child<UILabel>(panel, "Label_Content").gameObject;
		input.Label_Btn = Child<UILabel>(panel, "Label_Btn").gameObject;
		input.Input_Text = Child<UIInput>(panel, "Input_Text");
		return panel;
	}

	static GameObject MiniAlertPanel(string name)
	{
		GameObject panel = Window(name);
		panel.AddComponent<System_MiniAlert>().label_text = Child<UILabel>(panel, "label_text");
		return panel;
	}

	static GameObject ServerStatePanel()
	{
		GameObject panel = Prefab("panel_serverstate");
		PlayMakerFSM fsm = Fsm(panel);
		panel.AddComponent<WebImageDownLoader>();
		System_Server_State state = panel.AddComponent<System_Server_State>();
		GameObject image = Obj("Texture", panel);
		image.AddComponent<SpriteRenderer>();
		state.load_texture_images = image;
		state.btn_gamequit = Button("btn_gamequit", panel, panel, "CloseWin");
		fsm.Fsm.Variables.GetFsmGameObject("Texture").Value = image;
		return panel;
	}
}
