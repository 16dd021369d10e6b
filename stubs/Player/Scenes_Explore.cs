// Stand-in for the exploration prefabs of 4_main: the map (with the sweet-potato island entry), an area's
// list, the running expedition, the treasure walk and its replay, and the friend picker.
using UnityEngine;

public static partial class Scenes
{
	// Area markers on the map prefab.
	const int TamhumAreaMarkers = 5;
	// Pooled rows of the area list.
	const int TamhumListRows = 4;
	// Slots of the friend picker: the recommended player and the friends.
	const int SelectFriendSlots = 11;
	// Steps the replay can lay tiles for, box objects on the board, rows of the reward list.
	const int GogumaTiles = 80;
	const int GogumaBoxes = 20;
	const int GogumaRewardRows = 16;

	static partial void MainExplore(GameObject sceneControl)
	{
		sceneControl sc = sceneControl.GetComponent<sceneControl>();
		sc.prefab_Tamhum_Main = TamhumMainPanel();
		sc.prefab_Tamhum_List = TamhumListPanel();
		sc.prefab_Tamhum_Gogo = TamhumGogoPanel();
		sc.prefab_Tamhum_Goguma_Result = GogumaResultPanel();
		GameObject.Find("mainControl").GetComponent<Main_Control>().panel_selectfriend = SelectFriendPanel();
	}

	//============================================================================
	// The map
	//============================================================================
	static GameObject TamhumMainPanel()
	{
		GameObject panel = Window("Tamhum_Main");
		Tamhum_Main main = panel.AddComponent<Tamhum_Main>();
		main.area_list = Obj("area_list", panel);
		for (int i = 0; i < TamhumAreaMarkers; i++)
		{
			GameObject marker = Button("area_" + i, main.area_list, panel, "TouchedArea");
			marker.AddComponent<tk2dSprite>();
			Child<tk2dTextMesh>(marker, "count");
			Child<UILabel>(Obj("Area_Name", marker), "Name");
		}

		Tamhum_goguma goguma = panel.AddComponent<Tamhum_goguma>();
		GameObject island = Button("goguma", panel, panel, "OpenGoguma");
		goguma.obj_NewLabel = Obj("obj_NewLabel", island);
		goguma.panel_goguma_main = GogumaMainPanel();
		return panel;
	}

	//============================================================================
	// An area's list
	//============================================================================
	static GameObject TamhumListPanel()
	{
		GameObject panel = Window("Tamhum_List");
		panel.AddComponent<AssetBundleLoader>();
		Tamhum_List list = panel.AddComponent<Tamhum_List>();
		list.Label_AreaTitle = Child<UILabel>(panel, "Label_AreaTitle");
		list.Label_AreaCount = Child<UILabel>(panel, "Label_AreaCount");
		list.List_Grid = Obj("List", panel);
		list.ListController = list.List_Grid.AddComponent<Syderex.OwlNGUIExtensions.OwlNGUIDynamicList>();
		list.ListController.ListItems = new GameObject[TamhumListRows];
		for (int i = 0; i < TamhumListRows; i++)
			list.ListController.ListItems[i] = TamhumSlot(list.List_Grid, i.ToString(), "TamhumStart").AddComponent<Tamhum_Slot>().gameObject;
		return panel;
	}

	//============================================================================
	// The friend picker (Main_Control.SelectFriend)
	//============================================================================
	static GameObject SelectFriendPanel()
	{
		GameObject panel = Window("Select_Friend");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<AssetBundleLoader>();
		System_SelectFriend select = panel.AddComponent<System_SelectFriend>();
		Button("Button_Confirm", panel, panel, "ConfirmSelect");
		select.Friend_Count_Max = Child<UILabel>(panel, "Friend_Count_Max");
		select.obj_NoList = Obj("obj_NoList", panel);
		select.my_Info_Slot = Obj("my_Info_Slot", panel);
		BadgeAnimators(select.my_Info_Slot);
		select.my_nickname = Child<UILabel>(select.my_Info_Slot, "my_nickname");
		select.my_mandname = Child<UILabel>(select.my_Info_Slot, "my_mandname");
		select.my_avataicon = Child<tk2dSprite>(select.my_Info_Slot, "my_avataicon");
		select.my_reducetime = Child<tk2dTextMesh>(select.my_Info_Slot, "my_reducetime");
		select.obj_Grid = Obj("Grid", panel);
		select.obj_Grid.AddComponent<UIGrid>();
		for (int i = 0; i < SelectFriendSlots; i++)
		{
			GameObject slot = Obj("slot_" + i, select.obj_Grid);
			Friend_Slot friend = slot.AddComponent<Friend_Slot>();
			Child<tk2dSprite>(slot, "user_avata");
			Child<UILabel>(slot, "user_name");
			Child<UILabel>(slot, "value_m_name");
			Child<tk2dTextMesh>(slot, "value_m_count");
			Child<tk2dTextMesh>(slot, "value_time");
			Obj("icon_time_bonus", slot);
			BadgeAnimators(slot);
			// The tap flips the toggle before the message reads it: components hear OnClick in their order.
			GameObject check = Obj("check", slot);
			check.AddComponent<UIToggle>();
			Clickable(check, slot, "Select_Slot");
		}
		return panel;
	}

	static void BadgeAnimators(GameObject slot)
	{
		foreach (string anim in new[] { "user_badge", "user_effect", "user_emoticon" })
			Child<tk2dSprite>(slot, anim).gameObject.AddComponent<tk2dSpriteAnimator>();
	}

	//============================================================================
	// The running expedition
	//============================================================================
	static GameObject TamhumGogoPanel()
	{
		GameObject panel = Window("Tamhum_Gogo");
		panel.AddComponent<AssetBundleLoader>();
		panel.AddComponent<HttpRequester>();
		Tamhum_Gogo gogo = panel.AddComponent<Tamhum_Gogo>();

		GameObject walk = Obj("walk", panel);
		Child<Tamhum_BgScroll>(walk, "bg").speed = new Vector3(-1, 0, 0);
		gogo.Main_Sprite_BG = Child<tk2dSprite>(panel, "Main_Sprite_BG");
		Fsm(gogo.Main_Sprite_BG.gameObject);
		GameObject party = Obj("party", walk);
		for (int i = 0; i < gogo.CharaList.Length; i++)
		{
			GameObject chara = Button((i + 1).ToString(), party, panel, "TouchedChara");
			chara.AddComponent<tk2dSprite>();
			chara.AddComponent<tk2dSpriteAnimator>();
			chara.AddComponent<Tamhum_Gogo_cha>();
			Fsm(chara);
			gogo.CharaList[i] = chara;
			gogo.CharaFocus[i] = Obj("focus", chara);
		}
		gogo.Main_Label_RestTime = Child<tk2dTextMesh>(panel, "Main_Label_RestTime");
		gogo.Main_Label_TitleText = Child<UILabel>(panel, "Main_Label_TitleText");
		gogo.Main_Label_RewardText = Child<UILabel>(panel, "Main_Label_RewardText");
		gogo.Main_Label_DisableCanceling = Child<UILabel>(panel, "Main_Label_DisableCanceling");
		gogo.Main_Button_Cancel = Button("Main_Button_Cancel", panel, panel, "TamhumCancel");
		gogo.Main_Button_Instance = Button("Main_Button_Instance", panel, panel, "TamhumNowComplete");
		gogo.Main_Button_Complete = Button("Main_Button_Complete", panel, panel, "TamhumCompleteTouched");

		GameObject info = Obj("FriendInfo", panel);
		gogo.FriendInfo_AvataIcon = Button("FriendInfo_AvataIcon", info, panel, "ShowFriendAvataInfo").AddComponent<tk2dSprite>();
		gogo.FriendInfo_MandCount = Child<tk2dTextMesh>(info, "FriendInfo_MandCount");
		gogo.FriendInfo_IllustCount = Child<tk2dTextMesh>(info, "FriendInfo_IllustCount");
		gogo.FriendInfo_UserName = Child<UILabel>(info, "FriendInfo_UserName");
		gogo.FriendInfo_UserComment = Child<UILabel>(info, "FriendInfo_UserComment");
		gogo.FriendInfo_InfoIcon = Child<tk2dSprite>(info, "FriendInfo_InfoIcon").gameObject.AddComponent<LocalizingImage>();
		gogo.FriendInfo_RequestButton = Button("FriendInfo_RequestButton", info, null, "RequestFriend");
		Tamhum_FriendYoChung request = gogo.FriendInfo_RequestButton.AddComponent<Tamhum_FriendYoChung>();
		request.main_panel = gogo;
		Button("Button_CloseFriend", info, panel, "CloseFriend");
		return panel;
	}

	//============================================================================
	// The sweet-potato treasure walk
	//============================================================================
	static GameObject GogumaMainPanel()
	{
		GameObject panel = Window("Tamhum_goguma_main");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<WebImageDownLoader>();
		panel.AddComponent<AssetBundleLoader>();
		Tamhum_goguma_main main = panel.AddComponent<Tamhum_goguma_main>();
		GameObject banner = Obj("EventBanner", panel);
		main.EventBanner = Fsm(banner);
		Child<SpriteRenderer>(banner, "Texture");
		main.MandrakeGrid = Obj("MandrakeGrid", panel);
		for (int i = 0; i < 6; i++)
		{
			GameObject slot = Obj("slot_" + i, main.MandrakeGrid);
			// The buttons send themselves; the walker is the grandparent's name.
			Button("button", Obj("button_use", slot), panel, "TouchStartSelect");
			Button("button", Obj("button_reuse", slot), panel, "TouchReStartSelect");
			Obj("Label_aleady_use", slot);
			Obj("Label_no_have", slot);
			Child<tk2dSprite>(slot, "icon_mandrake");
			Child<UILabel>(Obj("slot_name", slot), "label_mandname");
			Child<UILabel>(Obj("slot_count", slot), "label_count");
		}
		return panel;
	}

	static GameObject GogumaResultPanel()
	{
		GameObject panel = Window("Tamhum_Goguma_Result");
		panel.AddComponent<AssetBundleLoader>();
		Tamhum_goguma_result result = panel.AddComponent<Tamhum_goguma_result>();
		result.EventBanner = Fsm(Obj("EventBanner", panel));
		GameObject board = Obj("board", panel);
		result.player_chara = Child<tk2dSprite>(board, "player_chara").gameObject.AddComponent<tk2dSpriteAnimator>();
		GogumaWalker(Fsm(result.player_chara.gameObject));
		result.TileGroup = Obj("TileGroup", board);
		for (int i = 0; i < GogumaTiles; i++)
			Child<tk2dSprite>(result.TileGroup, "tile");
		result.ObjectGroup = Obj("ObjectGroup", board);
		for (int i = 0; i < GogumaBoxes; i++)
			Child<tk2dSprite>(result.ObjectGroup, "box").gameObject.AddComponent<tk2dSpriteAnimator>();
		result.GetCoinCount = Child<tk2dTextMesh>(panel, "GetCoinCount");
		result.RestWalkCount = Child<tk2dTextMesh>(panel, "RestWalkCount");
		result.GetBoxCount = Child<tk2dTextMesh>(panel, "GetBoxCount");
		result.Fx_Box = Prefab("Fx_Box");
		Fsm(result.Fx_Box);
		result.Fx_Coin = Prefab("Fx_Coin");
		Fsm(result.Fx_Coin);
		result.ResultViewButton = Button("ResultViewButton", panel, panel, "ShowResult");

		result.ResultWindow = Obj("ResultWindow", panel);
		result.ResultWindow.transform.localScale = Vector3.zero;
		Button("Button_Close", result.ResultWindow, panel, "CloseWin");
		result.ResultGrid = Obj("ResultGrid", result.ResultWindow);
		result.ResultGrid.AddComponent<UIGrid>();
		for (int i = 0; i < GogumaRewardRows; i++)
		{
			GameObject row = Obj("reward_" + i, result.ResultGrid);
			Child<UILabel>(row, "name_label");
			Child<tk2dSprite>(row, "icon_item");
			Child<tk2dTextMesh>(row, "count_label");
			Child<tk2dSlicedSprite>(row, "icon_frame");
			Child<tk2dSlicedSprite>(row, "main_frame");
		}
		result.ResultViewScrollBar = Child<UIScrollBar>(result.ResultWindow, "ResultViewScrollBar");
		result.ResultBoxNaiText = Obj("ResultBoxNaiText", result.ResultWindow);
		return panel;
	}

	// The walker's FSM on the replay's board: it shows with the window, then asks for the first step; a step's move
	// (up, down, left, right) takes its "speed" in seconds (0 once skipped), then the window lays the tile under it and
	// gives the next step, or play_end.
	static void GogumaWalker(PlayMakerFSM fsm)
	{
		Step(fsm, "start", WinTime, go => GogumaWindow(go).SendMessage("NextMoveDirect"));
		foreach (string dir in new[] { "up", "down", "left", "right" })
		{
			Step(fsm, dir, "speed", go =>
			{
				GogumaWindow(go).SendMessage("ChageTile");
				GogumaWindow(go).SendMessage("NextMoveDirect");
			});
		}
	}

	static GameObject GogumaWindow(GameObject walker)
	{
		return walker.GetComponentInParent<Tamhum_goguma_result>().gameObject;
	}
}
