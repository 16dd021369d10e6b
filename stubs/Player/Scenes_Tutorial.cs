// Stand-in for the 3_tutorial scene and the tutorial dialogue prefab: the objects, components and inspector values the first-run tutorial finds.
using UnityEngine;

public static partial class Scenes
{
	//============================================================================
	// 3_tutorial
	//============================================================================
	static partial void TutorialScene()
	{
		CommonObjects(false);
		GameObject.Find("mainControl").GetComponent<Main_Control>().panel_tutorial = Popup(TutorialPanel());
		EffectControl();

		GameObject scene = Obj("Tutorial_Scene");
		scene.AddComponent<HttpRequester>();
		scene.AddComponent<AssetBundleLoader>();
		Tutorial_Scene tuto = scene.AddComponent<Tutorial_Scene>();
		tuto.obj_TouchFocus = FocusPrefab();
		tuto.panel_story_view = StoryPanel();
		tuto.panel_Shop_PotList = SeedListPanel();

		// The top bar: mandrakes, coins, stars
		GameObject top = Obj("Menu_Top");
		tuto.label_mandrake_count = Text(top, "label_mandrake_count", "0");
		tuto.label_have_coin = Text(top, "label_have_coin", "100");
		tuto.label_have_star = Text(top, "label_have_star", "0");
		tuto.menu_bottom = Obj("Menu_Bottom");
		Fsm(tuto.menu_bottom);

		// The garden: one pot with its flower
		tuto.panel_garden_pot = Obj("Garden_Pot");
		tuto.obj_flower = Child<tk2dSprite>(tuto.panel_garden_pot, "flower");
		tuto.obj_flower.SetSprite("flower_0_1");
		tuto.obj_flower_time = Obj("flower_time", tuto.panel_garden_pot);
		tuto.obj_pot_icon = Child<tk2dSprite>(tuto.panel_garden_pot, "pot_icon", false);
		tuto.obj_fx_mandrake = Obj("fx_mandrake", tuto.panel_garden_pot);
		Fsm(tuto.obj_fx_mandrake);
		// This is a one-second mono clip: 44100 samples at 44100 Hz on one channel. Unity leaves a
		// created clip silent until SetData fills it, so this effect plays nothing.
		tuto.sound_fx_mandrake = AudioClip.Create("fx_mandrake", 44100, 1, 44100, false);

		tuto.panel_flower_info = TutoWindow("Flower_Info", true);
		tuto.panel_flower_info_title = Child<UILabel>(tuto.panel_flower_info, "title");

		// The exploration: map, list, friend choice, the walk and its result
		tuto.panel_tamhum_map = TutoWindow("Tamhum_Map", false);
		tuto.panel_tamhum_list = TutoWindow("Tamhum_List", false);
		tuto.grid_tamhum_list = Obj("grid", tuto.panel_tamhum_list);
		for (int i = 0; i < 4; i++) TamhumSlot(tuto.grid_tamhum_list, "slot_" + (i + 1));

		tuto.panel_friend_select = TutoWindow("Tamhum_FriendSelect", false);
		tuto.my_nickname = Child<UILabel>(tuto.panel_friend_select, "my_nickname");
		tuto.my_mandname = Child<UILabel>(tuto.panel_friend_select, "my_mandname");
		tuto.my_avataicon = Child<tk2dSprite>(tuto.panel_friend_select, "my_avataicon");
		tuto.my_reducetime = Child<tk2dTextMesh>(tuto.panel_friend_select, "my_reducetime");
		tuto.friend_nickname = Child<UILabel>(tuto.panel_friend_select, "friend_nickname");
		tuto.friend_mandname = Child<UILabel>(tuto.panel_friend_select, "friend_mandname");
		tuto.friend_avataicon = Child<tk2dSprite>(tuto.panel_friend_select, "friend_avataicon");
		tuto.friend_reducetime = Child<tk2dTextMesh>(tuto.panel_friend_select, "friend_reducetime");
		tuto.check_friend = Obj("check_friend", tuto.panel_friend_select, false);

		tuto.panel_tamhum_gogo = TutoWindow("Tamhum_Gogo", false);
		GameObject walk = Obj("walk", tuto.panel_tamhum_gogo);
		Child<Tamhum_BgScroll>(walk, "bg").speed = new Vector3(-1, 0, 0);
		tuto.panel_tamhum_complete = TutoWindow("Tamhum_Complete", false);

		// The pot info after seeding
		tuto.panel_PotInfo = TutoWindow("Garden_PotInfo", false);
		tuto.PotInfo_titleTxt = Child<UILabel>(tuto.panel_PotInfo, "titleTxt");
		tuto.PotInfo_Mand_Grid = Obj("Mand_Grid", tuto.panel_PotInfo);
		for (int i = 0; i < 4; i++) Child<tk2dSprite>(tuto.PotInfo_Mand_Grid, "mand_" + (i + 1));
		tuto.PotInfo_SeedIcon = Child<tk2dSprite>(tuto.panel_PotInfo, "SeedIcon");
		tuto.PotInfo_SeedGrade = Child<tk2dSprite>(tuto.panel_PotInfo, "SeedGrade");
	}

	// 4_main's dialogue for the context tutorials.
	static partial void MainTutorialPanel(Main_Control control)
	{
		control.panel_tutorial = Popup(TutorialPanel());
	}

	// The paged tutorial dialogue (Main_Control.panel_tutorial); its close button pages on.
	public static GameObject TutorialPanel()
	{
		GameObject panel = Prefab("Tutorial_Main");
		panel.AddComponent<UIPanel>();
		Fsm(panel);
		Tutorial_Main main = panel.AddComponent<Tutorial_Main>();
		main.label_name = Child<UILabel>(panel, "label_name");
		main.label_text = Child<UILabel>(panel, "label_text");
		main.obj_chara_sprite = Child<tk2dSprite>(panel, "chara");
		Fsm(main.obj_chara_sprite.gameObject);
		main.btn_close = Button("btn_close", panel, panel, "CloseWin");
		main.btn_close.AddComponent<UIButton>();
		return panel;
	}

	//============================================================================
	// Parts of 3_tutorial
	//============================================================================
	// A window shown by its FSM; the hidden ones are scaled to zero, as the tutorial shows them.
	static GameObject TutoWindow(string name, bool shown)
	{
		GameObject go = Obj(name);
		Fsm(go);
		if (!shown) go.transform.localScale = new Vector3(0, 0, 1);
		return go;
	}



	// An expedition row (also the area list's); with start, its Button_Start sends that to the row.
	static GameObject TamhumSlot(GameObject grid, string name, string start = null)
	{
		GameObject slot = Obj(name, grid);
		Child<UILabel>(slot, "Label_title");
		Child<UILabel>(slot, "Label_reward");
		Child<UILabel>(slot, "Label_text");
		Child<tk2dSprite>(slot, "Sprite_Mandrake");
		Child<tk2dSprite>(slot, "Sprite_BG");
		Child<UILabel>(start == null ? Obj("Button_Start", slot) : Button("Button_Start", slot, slot, start), "Label");
		GameObject frame = Child<tk2dSlicedSprite>(slot, "Condition_Frame").gameObject;
		Child<tk2dSprite>(frame, "Icon_price");
		Child<tk2dTextMesh>(frame, "Label_price");
		Child<tk2dTextMesh>(frame, "Label_friend");
		Child<tk2dSprite>(frame, "Icon_time").gameObject.AddComponent<LocalizingImage>();
		Child<tk2dTextMesh>(frame, "Label_time");
		return slot;
	}

	static GameObject FocusPrefab()
	{
		// The tap target the tutorial places: a tap on it moves the tutorial on.
		GameObject focus = Clickable(Prefab("Tutorial_Focus"), null, "TouchedFocus");
		focus.AddComponent<Tutorial_Focus>();
		return focus;
	}

	// The seed list of the tutorial shop (Tutorial_SeedList).
	static GameObject SeedListPanel()
	{
		GameObject panel = Window("Tutorial_SeedList");
		Tutorial_SeedList list = panel.AddComponent<Tutorial_SeedList>();
		list.Object_Grid = Obj("grid", panel);
		for (int i = 0; i < 5; i++)
		{
			GameObject slot = Obj("slot_" + (i + 1), list.Object_Grid);
			Child<tk2dSprite>(slot, "grade");
			Child<tk2dSprite>(slot, "0_icon");
		}
		list.Object_Detail_view = Obj("detail", panel);
		Fsm(list.Object_Detail_view);
		Child<UILabel>(list.Object_Detail_view, "name");
		Child<UILabel>(list.Object_Detail_view, "discript1");
		Child<UILabel>(list.Object_Detail_view, "discript2");
		Child<tk2dSprite>(list.Object_Detail_view, "icon");
		list.random_seeding_price_icon = Child<tk2dSprite>(list.Object_Detail_view, "price_icon").gameObject;
		list.random_seeding_price_value = Child<tk2dTextMesh>(list.Object_Detail_view, "price_value").gameObject;
		return panel;
	}
}
