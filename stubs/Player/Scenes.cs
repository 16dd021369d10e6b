// Stand-in for the Unity scenes and prefabs: creates the objects, components and inspector values each scene holds.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Build(string name)
	{
		switch (name)
		{
			case "0_logo": Logo(); break;
			case "1_update": Update(); break;
			default: Debug.LogError("Scenes: no scene named " + name); break;
		}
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

	// An inspector value: a field of the component, public or [SerializeField] private.
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static PlayMakerFSM Fsm(GameObject go)
	{
		return go.AddComponent<PlayMakerFSM>();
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
		GameObject download = Obj("DownloadData", title, false);
		main.obj_DownloadData = download;
		main.label_DownloadData = download.AddComponent<UILabel>();
		main.gauge_DownloadData = download.AddComponent<UISlider>();
		title_gamestart start = title.AddComponent<title_gamestart>();
		start.nicknamePanel = NicknamePanel();

		GameObject app = Obj("app_start");
		app.AddComponent<VersionChecker>();
		app.AddComponent<PurchaseResult>();
		app_start appStart = app.AddComponent<app_start>();
		appStart.TitlePanel = title;
		appStart.panel_notice = NoticePanel();
	}

	static GameObject NicknamePanel()
	{
		GameObject panel = Prefab("titl_nickname");
		Fsm(panel);
		return panel;
	}

	static GameObject NoticePanel()
	{
		GameObject panel = Prefab("panel_notice");
		PlayMakerFSM fsm = Fsm(panel);
		panel.AddComponent<WebImageDownLoader>();
		title_notice notice = panel.AddComponent<title_notice>();
		notice.notice_view_btn = Obj("notice_view_btn", panel);
		notice.notoday_check = Obj("notoday_check", panel);
		notice.notoday_check.AddComponent<UIToggle>();
		GameObject image = Obj("testMat", panel);
		image.AddComponent<SpriteRenderer>();
		fsm.Fsm.Variables.GetFsmGameObject("testMat").Value = image;
		return panel;
	}

	//============================================================================
	// What every scene after the logo holds: the pop-up factory, sound and the back key
	//============================================================================
	static void CommonObjects(bool title)
	{
		GameObject main = Obj("mainControl");
		Main_Control control = main.AddComponent<Main_Control>();
		control.panel_alert = AlertPanel("panel_alert");
		control.panel_textwin = AlertPanel("panel_textwin");
		control.panel_loading = Prefab("panel_loading");
		control.panel_serverstate = ServerStatePanel();
		control.panel_notification = MiniAlertPanel("Notification_Win");
		control.panel_notification2 = MiniAlertPanel("Notification_Win2");

		Obj("soundControl").AddComponent<System_Sound>();
		Obj("android_backkey").AddComponent<android_backkey>().now_title = title;
	}

	static GameObject AlertPanel(string name)
	{
		GameObject panel = Prefab(name);
		Fsm(panel);
		alertWin alert = panel.AddComponent<alertWin>();
		alert.Label_Content = Child<UILabel>(panel, "Label_Content").gameObject;
		alert.Label_Btn = Child<UILabel>(panel, "Label_Btn").gameObject;
		return panel;
	}

	static GameObject MiniAlertPanel(string name)
	{
		GameObject panel = Prefab(name);
		Fsm(panel);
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
		state.btn_gamequit = Obj("btn_gamequit", panel);
		fsm.Fsm.Variables.GetFsmGameObject("Texture").Value = image;
		return panel;
	}
}
