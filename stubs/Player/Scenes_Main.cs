// Stand-in for the 4_main scene: the frame (top bar, bottom menu, camera, effects, window controller) and the garden with its window prefabs.
using System;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;

public static partial class Scenes
{
	//============================================================================
	// 4_main
	//============================================================================
	static partial void MainScene()
	{
		CommonObjects(false);
		Main_Control control = GameObject.Find("mainControl").GetComponent<Main_Control>();
		control.panel_open_pot = PotOpenPanel();
		control.event_focus = Prefab("event_focus");
		MainTutorialPanel(control);

		GameObject camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Fsm(camera);

		GameObject sc = Obj("sceneControl");
		sc.AddComponent<HttpRequester>();
		sc.AddComponent<AssetBundleLoader>();
		sc.AddComponent<assetbundleControl>();
		sceneControl scene = sc.AddComponent<sceneControl>();
		GardenPrefabs(scene);

		EffectControl();
		MainTop();
		MainBottom();
		Garden();
	}

	// The tutorial part's panel, when its builder offers one.
	static partial void MainTutorialPanel(Main_Control control);

	//============================================================================
	// The frame
	//============================================================================
	static void MainTop()
	{
		GameObject top = Obj("main_top");
		Menu_Top menu = top.AddComponent<Menu_Top>();
		menu.label_mandrake = Child<tk2dTextMesh>(Obj("Label_1_MandrakeCount", top), "count");
		menu.label_illust = Child<tk2dTextMesh>(Obj("Label_2_IllustCount", top), "count");
		menu.label_coins = Child<tk2dTextMesh>(top, "label_coins");
		menu.label_stars = Child<tk2dTextMesh>(top, "label_stars");
		menu.obj_mail_btn = Obj("mail_btn", top);
		Fsm(menu.obj_mail_btn);
		menu.label_mail_count = Child<tk2dTextMesh>(menu.obj_mail_btn, "label_mail_count");
	}

	static void MainBottom()
	{
		GameObject bottom = Obj("main_bottom");
		bottom.AddComponent<VersionChecker>();
		bottom.AddComponent<Menu_Bottom>();
		for (int i = 1; i <= 5; i++)
		{
			Button("menu" + i, bottom, bottom, "TouchedBtn");
		}
	}

	static void EffectControl()
	{
		GameObject fx = Obj("effectControl");
		effectControl effects = fx.AddComponent<effectControl>();
		effects.Fx_IconCoin = Prefab("Fx_IconCoin");
		effects.Fx_IconStar = Prefab("Fx_IconStar");
		effects.Fx_HarvestDust = Prefab("Fx_HarvestDust");
		effects.Fx_mandrake_get = Prefab("Fx_mandrake_get");
		effects.Fx_mandrake_get.AddComponent<tk2dSprite>();
		Fsm(effects.Fx_mandrake_get);
		effects.Fx_SprinklerRain = Prefab("Fx_SprinklerRain");
		effects.Fx_WaterCan = Prefab("Fx_WaterCan");
		Fsm(effects.Fx_WaterCan);
		effects.Fx_OpenNewPotObj = Prefab("Fx_OpenNewPot");
		Fsm(effects.Fx_OpenNewPotObj);
		effects.Fx_GachaWait = Prefab("Fx_GachaWait");
		// The draw's wait: its sound as it shows, at its end the drawer's message, and the effect goes away.
		PlayMakerFSM gacha = Fsm(effects.Fx_GachaWait);
		Step(gacha, "show_win", 0f, "PlayEffectSound");
		Step(gacha, "show_win", GachaTime, go => { go.SendMessage("EndPlayEffect"); UnityEngine.Object.Destroy(go); });
		effects.Fx_GachaWait.AddComponent<fx_gacha_wait>().handle = Child<tk2dSprite>(effects.Fx_GachaWait, "handle");
		EffectTimers(effects);
	}

	//============================================================================
	// The garden
	//============================================================================
	static void Garden()
	{
		GameObject bg = Obj("Garden_MainBg");
		Garden_Background background = bg.AddComponent<Garden_Background>();
		background.obj_bg = Child<tk2dSprite>(bg, "Sprite1");
		background.obj_table_2 = Child<tk2dTiledSprite>(bg, "Sprite2");
		background.obj_table_1 = Child<tk2dSprite>(bg, "Table");
		background.Fx_Garden_Sunshine = Obj("Fx_Garden_Sunshine", bg);
		background.Fx_Garden_BugFly = Obj("Fx_Garden_BugFly", bg);
		Obj("GardenBG_EditBtn", bg).AddComponent<GardenBG_EditBtn>();

		GameObject garden = Obj("Garden_Pot");
		garden.AddComponent<UIScrollView>();
		Garden_Pot_panel panel = garden.AddComponent<Garden_Pot_panel>();
		panel.Pot_Drag = Child<UIWidget>(garden, "Pot_Drag");
		for (int p = 1; p <= 6; p++)
		{
			GameObject pot = Obj("Pot" + p, garden);
			pot.AddComponent<tk2dSprite>();
			HarvestAllSteps(Fsm(pot));
			pot.AddComponent<Garden_Harvest_All>();
			pot.AddComponent<Garden_Pot>().Pot_id = p;
			Child<tk2dSprite>(pot, "Harvest");
			for (int f = 1; f <= 4; f++)
			{
				GameObject flower = Obj("Flower" + f, pot);
				flower.AddComponent<tk2dSprite>();
				flower.AddComponent<Garden_Harvest>();
				Garden_Flower gf = flower.AddComponent<Garden_Flower>();
				gf.Flower_id = (p - 1) * 4 + f;
				gf.Flower_index = f - 1;
				gf._time_bg = Child<tk2dSprite>(flower, "time_bg");
				gf._time_show = Child<LocalizingImage>(gf._time_bg.gameObject, "time_show");
				gf._time_show.gameObject.AddComponent<tk2dSprite>();
				gf._time_value = Child<tk2dTextMesh>(gf._time_bg.gameObject, "time_value");
			}
			panel.Pot_System_List[p - 1] = pot;
			GameObject buy = Button("PotBuy" + p, garden, pot, "TouchedPotBuy");
			buy.AddComponent<Garden_PotBuy>();
			panel.Pot_System_List_Buy[p - 1] = buy;
		}

		GameObject items = Obj("Garden_Items");
		items.AddComponent<Garden_Items>();
		GameObject sprinkler = Obj("0_Sprinkler", items);
		sprinkler.AddComponent<tk2dSprite>();
		Fsm(sprinkler);
		sprinkler.AddComponent<Garden_item_sprinker>().fx_splinker = Child<ParticleSystem>(sprinkler, "fx_splinker");

		// The ladybugs' skeleton art (blank).
		if (Memory.Instance.Asset_SekData_Ladybug == null)
			Memory.Instance.Asset_SekData_Ladybug = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
		for (int type = 0; type <= 1; type++)
		{
			GameObject bug = Obj(type == 0 ? "Garden_Ladybug" : "Garden_FairyBug");
			BugSteps(Fsm(bug));
			Garden_Ladybug ladybug = bug.AddComponent<Garden_Ladybug>();
			ladybug.BugType = type;
			// Shown while the bug is out.
			ladybug.SkelBug = Child<SkeletonAnimation>(bug, "SkelBug", false);
			ladybug.SkelBug.gameObject.AddComponent<MeshRenderer>();
			ladybug.Fx_Show = Prefab("Fx_Show_Bug");
			ladybug.Fx_Show.AddComponent<MeshRenderer>();
			ladybug.Fx_Kill = Prefab("Fx_Kill_Bug");
		}
	}

	// The garden's windows, made by sceneControl and Main_Control.
	static void GardenPrefabs(sceneControl scene)
	{
		scene.obj_FlowerWaitFx = Prefab("FlowerWaitFx");
		Fsm(scene.obj_FlowerWaitFx);
		scene.obj_FlowerJabchoFx = Prefab("FlowerJabchoFx");
		Fsm(scene.obj_FlowerJabchoFx);

		GameObject flower = Window<Garden_Flower_info>("Garden_Flower_info");
		flower.AddComponent<Garden_UseWater>();
		On<UILabel>(flower, "Object_titleTxt", "Object_timeTxt", "Object_need_label");
		On<tk2dSlicedSprite>(flower, "Object_timebar");
		On<tk2dTextMesh>(flower, "Object_have_watercount", "Object_need_watercount");
		On<tk2dSprite>(flower, "jabcho_flower1", "jabcho_flower2");
		scene.prefab_Garden_Flower_info = flower;

		scene.prefab_Garden_Pot_info = PotInfoPanel();
		scene.prefab_Shop_PotList = PotSeedListPanel();
		scene.prefab_Garden_Pot_List = PotSkinPanel();
		scene.prefab_Garden_item_info = ItemInfoPanel();
		scene.prefab_GardenBG_List = GardenBgPanel();
		scene.prefab_GardenBG_Prev = GardenBgPrevPanel();
		scene.prefab_Daily_Reward = DailyRewardPanel();
	}

	//============================================================================
	// The garden's FSM steps
	//============================================================================
	// How long a flower's harvest, a bug's walk and the gacha's wait play.
	const float HarvestTime = 0.5f;
	const float BugWalk = 2f;
	const float GachaTime = 1.5f;
	// How fast a house character walks.
	const float CharaSpeed = 40f;

	// Harvest all: flowers 1 to 4 in turn, each after the last one's harvest (next_wait) or pass (next_pass).
	static void HarvestAllSteps(PlayMakerFSM fsm)
	{
		Step(fsm, "harvest_all", 0f, go => HarvestNext(go, true));
		Step(fsm, "next_wait", HarvestTime, go => HarvestNext(go, false));
		Step(fsm, "next_pass", 0f, go => HarvestNext(go, false));
	}

	static void HarvestNext(GameObject pot, bool first)
	{
		FsmFloat index = pot.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat("index");
		index.Value = first ? 1 : index.Value + 1;
		if (index.Value <= 4) pot.SendMessage("HarvestAllRun", (int)index.Value);
	}

	// A house character: set_action waits the wait_time its last action set (none at first), then the next action.
	// A stop goes back to set_action; a walk goes sideways, and up or down by UD_speed, until a wall sends set_action;
	// the touched animation plays, then set_action again.
	static void CharaSteps(PlayMakerFSM fsm)
	{
		Step(fsm, "set_action", "wait_time", "SetActionState");
		fsm.Fsm.OnEvent += (f, e) =>
		{
			if (!f.Owner.gameObject.activeInHierarchy) return;
			if (e == "move_stop") f.Event("set_action");
			if (e == "move_left" || e == "move_right") f.Owner.StartCoroutine(Walk(f, e, e == "move_left" ? -CharaSpeed : CharaSpeed));
			if (e == "touched_anime") f.Owner.StartCoroutine(After(f, e, WinTime, go => f.Event("set_action")));
		};
	}

	static System.Collections.IEnumerator Walk(Fsm f, string state, float speed)
	{
		while (f.ActiveStateName == state)
		{
			f.Owner.transform.localPosition += new Vector3(speed, f.Variables.GetFsmFloat("UD_speed").Value, 0f) * Time.deltaTime;
			yield return null;
		}
	}

	// A bug: after delay_time it asks for a place (SetPos; "back" waits again). Placed ("next"), it shows at
	// pos_x/pos_y and walks to pos_f, then asks for the next walk (SetMovePos: "next" walks on, "hide" leaves).
	// A tap ("kill") stops it; "hide" (its reward's HideSpider, or leaving) hides it and the wait starts again.
	static void BugSteps(PlayMakerFSM fsm)
	{
		fsm.Fsm.OnEvent += (f, e) =>
		{
			FsmVariables v = f.Variables;
			FsmString at = v.GetFsmString("at");
			if (e == "kill" || !f.Owner.gameObject.activeInHierarchy) return;
			GameObject skel = f.Owner.transform.Find("SkelBug").gameObject;
			if (e == "next" && at.Value == "place")
			{
				at.Value = "walk";
				f.Owner.transform.localPosition = new Vector3(v.GetFsmFloat("pos_x").Value, v.GetFsmFloat("pos_y").Value, f.Owner.transform.localPosition.z);
				skel.SetActive(true);
				f.Owner.SendMessage("ShowSpider");
			}
			if (e == "next" && at.Value == "walk")
				f.Owner.StartCoroutine(After(f, e, BugWalk, go => { go.transform.localPosition = v.GetFsmVector3("pos_f").Value; go.SendMessage("SetMovePos"); }));
			else
			{
				at.Value = "";
				skel.SetActive(false);
				f.Owner.StartCoroutine(After(f, e, v.GetFsmFloat("delay_time").Value, go => { at.Value = "place"; go.SendMessage("SetPos"); }));
			}
		};
	}

	//============================================================================
	// Pots and seeds
	//============================================================================
	static GameObject PotInfoPanel()
	{
		GameObject panel = Window("Garden_Pot_info");
		panel.AddComponent<AssetBundleLoader>();
		Garden_Pot_info info = panel.AddComponent<Garden_Pot_info>();
		info.Object_Mand_Grid = IconGrid(panel, "Object_Mand_Grid", 6);
		Fill(info, panel);
		On<UILabel>(panel, "Object_titleTxt", "Object_timeTxt", "Object_timeState");
		On<tk2dSlicedSprite>(panel, "Object_timebar");
		Garden_Pot_rare rare = panel.AddComponent<Garden_Pot_rare>();
		Fill(rare, panel);
		Fill(panel.AddComponent<Garden_Pot_change>(), panel);
		return panel;
	}

	// Collection icons: a sprite and a CollectionBook_Icon each.
	static GameObject IconGrid(GameObject parent, string name, int count)
	{
		GameObject grid = Obj(name, parent);
		grid.AddComponent<UIGrid>();
		for (int i = 0; i < count; i++)
		{
			GameObject icon = Obj("icon" + i, grid);
			icon.AddComponent<tk2dSprite>();
			icon.AddComponent<CollectionBook_Icon>();
		}
		return grid;
	}

	// A sprite whose name follows the language.
	static void Localized(GameObject parent, string name)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<LocalizingImage>();
	}

	static GameObject PotSeedListPanel()
	{
		GameObject panel = Window("Shop_PotList");
		panel.AddComponent<AssetBundleLoader>();
		Shop_PotList_Main main = panel.AddComponent<Shop_PotList_Main>();
		main.Panel_Drag = Child<UIScrollView>(panel, "Panel_Drag");
		main.Panel_Drag.horizontalScrollBar = Child<UIProgressBar>(main.Panel_Drag.gameObject, "scroll_bar");
		main.Object_Grid = Obj("Object_Grid", main.Panel_Drag.gameObject);
		main.Object_Grid.AddComponent<UIGrid>();
		for (int i = 0; i < 8; i++)
		{
			GameObject slot = Button("seed" + i, main.Object_Grid, null, "TouchedItem");
			slot.AddComponent<Shop_PotList_Item>();
			GameObject toggle = Obj("ngui_slot", slot);
			toggle.AddComponent<UIButton>();
			toggle.AddComponent<UIToggle>();
			Obj("now_growing", slot);
			Child<tk2dSprite>(slot, "grade");
			Obj("complete", slot);
			Child<tk2dSprite>(slot, "have_bg");
			Localized(slot, "state_icon");
			Child<tk2dSprite>(slot, "0_icon");
		}

		GameObject detail = Obj("Object_Detail_view", panel);
		main.Object_Detail_view = detail;
		Fsm(detail);
		Shop_PotList_Detail view = detail.AddComponent<Shop_PotList_Detail>();
		view.Parent_panel = panel;
		view.mandlist_grid = IconGrid(detail, "mandlist_grid", 6);
		view.groupseedlist = Obj("groupseedlist", detail);
		for (int i = 1; i <= 3; i++)
		{
			GameObject seed = Obj("seed" + i, view.groupseedlist);
			Obj("have_bg", seed);
			Child<tk2dSprite>(seed, "grade");
			Child<tk2dTextMesh>(seed, "prob");
			Child<tk2dSprite>(seed, "icon");
		}
		Fill(view, detail);
		On<tk2dSprite>(detail, "buy_seed_price_icon", "random_seeding_price_icon");
		On<tk2dTextMesh>(detail, "buy_seed_price_value", "random_seeding_price_value");
		On<UILabel>(detail, "have_label_1", "have_label_2");
		Child<UILabel>(detail, "name");
		Child<UILabel>(detail, "discript1");
		Child<UILabel>(detail, "discript2");
		Child<tk2dSprite>(detail, "icon");
		return panel;
	}

	//============================================================================
	// Skins: pots, the sprinkler, the garden background and table
	//============================================================================
	// Slots whose taps go to the window's TouchedItem; the code names each after its skin id.
	static UIGrid SkinGrid(GameObject parent, string name, GameObject window, int count)
	{
		GameObject grid = Obj(name, parent);
		for (int i = 0; i < count; i++)
		{
			GameObject slot = Button("slot" + i, grid, window, "TouchedItem");
			slot.AddComponent<tk2dSlicedSprite>();
			Child<tk2dSprite>(slot, "item");
			Child<UILabel>(slot, "item_name");
			GameObject locked = Obj("lock", slot);
			GameObject buy = Obj("buy_item", locked);
			Child<tk2dSprite>(buy, "price_icon");
			Child<tk2dTextMesh>(buy, "price");
			Child<UILabel>(locked, "lock_text");
			Localized(slot, "state_icon");
		}
		return grid.AddComponent<UIGrid>();
	}

	static GameObject PotSkinPanel()
	{
		GameObject panel = Window("Garden_Pot_List");
		panel.AddComponent<Garden_Pot_List>().m_grid = SkinGrid(panel, "m_grid", panel, 5);
		return panel;
	}

	static GameObject ItemInfoPanel()
	{
		GameObject panel = Window("Garden_item_info");
		Garden_item_skin skin = panel.AddComponent<Garden_item_skin>();
		skin.m_grid = SkinGrid(panel, "m_grid", panel, 3);
		Fill(skin, panel);
		Fill(panel.AddComponent<Garden_item_info>(), panel);
		On<tk2dSprite>(panel, "btn_upgrade_price_icon", "btn_use_eru_price_icon");
		On<tk2dTextMesh>(panel, "btn_upgrade_price_value", "btn_use_eru_price_value");
		On<UILabel>(panel, "Object_name", "Object_discript", "Object_discript_prev", "Object_discript_next", "Object_timeText");
		On<tk2dSlicedSprite>(panel, "Object_timebar");
		GameObject frame = Obj("panel", panel);
		Child<tk2dSlicedSprite>(frame, "Window");
		Obj("Group2", frame);
		return panel;
	}

	static GameObject GardenBgPanel()
	{
		GameObject panel = Window("GardenBG_List");
		panel.AddComponent<AssetBundleLoader>();
		GardenBG_List list = panel.AddComponent<GardenBG_List>();
		list.m_grid_bg = SkinGrid(panel, "m_grid_bg", panel, 3);
		list.m_grid_table = SkinGrid(panel, "m_grid_table", panel, 3);
		return panel;
	}

	static GameObject GardenBgPrevPanel()
	{
		GameObject panel = Window("GardenBG_Prev");
		panel.AddComponent<AssetBundleLoader>();
		Fill(panel.AddComponent<GardenBG_Prev>(), panel);
		return panel;
	}

	//============================================================================
	// The daily login reward
	//============================================================================
	static GameObject DailyRewardPanel()
	{
		GameObject panel = Window("daily_reward");
		daily_reward_main reward = panel.AddComponent<daily_reward_main>();
		reward.grid = Obj("grid", panel);
		for (int i = 0; i < 7; i++)
		{
			GameObject day = Obj("day" + (i + 1), reward.grid);
			Child<UILabel>(day, "day");
			Child<tk2dTextMesh>(day, "item_count");
			Child<tk2dSprite>(day, "item_icon");
			// The day's stamp: its "get" animation ends in the claim.
			Step(Fsm(Obj("check", day)), "get", WinTime, go => go.SendMessageUpwards("SetDailyReward", SendMessageOptions.DontRequireReceiver));
		}
		Fill(reward, panel);
		reward.msg.AddComponent<UILabel>();
		Clickable(reward.ok_btn, panel, "CloseWin");
		return panel;
	}

	//============================================================================
	// Window helpers
	//============================================================================
	// A window prefab with its FSM and component T; each inspector field of T that is still
	// empty gets a child of the field's name (with the field's component).
	static GameObject Window<T>(string name) where T : Component
	{
		GameObject panel = Window(name);
		Fill(panel.AddComponent<T>(), panel);
		return panel;
	}

	static void Fill(Component c, GameObject parent)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
			if (f.FieldType == typeof(GameObject) && f.GetValue(c) == null)
				f.SetValue(c, Obj(f.Name, parent));
			else if (f.FieldType == typeof(GameObject[]) && f.GetValue(c) is GameObject[] list)
				for (int i = 0; i < list.Length; i++) list[i] = list[i] ?? Obj(f.Name + i, parent);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
			{
				// tk2dBaseSprite is abstract, and Unity's AddComponent cannot add an abstract
				// type, so a field of that type gets a tk2dSprite instead.
				Type t = f.FieldType == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : f.FieldType;
				f.SetValue(c, Obj(f.Name, parent).AddComponent(t));
			}
		}
	}

	// Component T on the named children of a window.
	static void On<T>(GameObject panel, params string[] children) where T : Component
	{
		foreach (string child in children)
			panel.transform.Find(child).gameObject.AddComponent<T>();
	}

	static GameObject PotOpenPanel()
	{
		GameObject panel = Window("panel_open_pot");
		Garden_Pot_Open open = panel.AddComponent<Garden_Pot_Open>();
		open.label_title = Child<UILabel>(panel, "label_title");
		open.label_condition = Child<UILabel>(panel, "label_condition");
		open.button_buy_coin = Button("button_buy_coin", panel, panel, "OpenCoin");
		open.buy_unlock_price_icon = Child<tk2dSprite>(open.button_buy_coin, "price_icon");
		open.buy_unlock_price_label = Child<tk2dTextMesh>(open.button_buy_coin, "price");
		open.button_buy_star = Button("button_buy_star", panel, panel, "OpenStar");
		open.buy_now_price_icon = Child<tk2dSprite>(open.button_buy_star, "price_icon");
		open.buy_now_price_label = Child<tk2dTextMesh>(open.button_buy_star, "price");
		return panel;
	}
}
