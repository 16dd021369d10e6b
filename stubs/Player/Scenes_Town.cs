// Stand-in for the 4_main prefabs of the town (houses, house info, mix blocks, the house editor) and of combining (hub, recipes, materials).
using UnityEngine;

public static partial class Scenes
{
	// Houses on the town map (House_Panel lays out at most 20) and the characters walking there (3 per shown group, 4 groups).
	const int TownHouses = 20;
	const int TownCharas = 12;
	// Slots of the house info grids, the material inventory and the material combine results.
	const int TownInfoIcons = 8;
	// The mix block info shows a block's four mix mandrakes (mix_id_1 to mix_id_4).
	const int TownMixInfoIcons = 4;
	const int CombineInvenSlots = 10;
	const int CombineResultSlots = 4;

	static partial void MainTown(GameObject sceneControl)
	{
		sceneControl sc = sceneControl.GetComponent<sceneControl>();
		sc.prefab_House_Panel = HousePanel();
		sc.prefab_House_Info = HouseInfo();
		sc.prefab_House_Info_Mix = HouseInfoMix();
		sc.prefab_House_Panel_Mix = HousePanelMix();
		sc.prefab_House_EditPanel = HouseEditPanel();
		sc.prefab_Combine_Main = CombineMain();
		sc.prefab_Combine_Info = CombineInfo();
		sc.prefab_Combine_Inven = CombineInven();
		sc.prefab_Combine_Mate_Combine = CombineMateCombine();
		sc.prefab_Combine_Mate_Sell = CombineMateSell();
	}

	//============================================================================
	// Shared pieces
	//============================================================================
	// A grid of book icons (sprite, CollectionBook_Icon; a click shows its details).
	static UIGrid TownIconGrid(string name, GameObject parent, bool titled, int icons = TownInfoIcons)
	{
		GameObject grid = Obj(name, parent);
		for (int i = 1; i <= icons; i++)
		{
			GameObject icon = BookIcon(i.ToString(), grid);
			if (titled) Child<tk2dTextMesh>(icon, "title");
		}
		return grid.AddComponent<UIGrid>();
	}

	//============================================================================
	// Town: the houses of the seed groups, the edit tile and the walking characters
	//============================================================================
	static GameObject HousePanel()
	{
		GameObject win = Window("House_Panel");
		win.AddComponent<AssetBundleLoader>();
		House_Panel panel = win.AddComponent<House_Panel>();

		panel.obj_Menu = Obj("obj_Menu", win);
		panel.obj_Menu.AddComponent<UIGrid>();
		for (int i = 1; i <= 4; i++) Button("Menu_Icon_" + i, panel.obj_Menu, win, "TouchedMenu");

		panel.obj_map = Child<tk2dTiledSprite>(win, "obj_map");
		panel.obj_drag_area = Child<UIWidget>(win, "obj_drag_area");
		panel.obj_drag_area.gameObject.AddComponent<BoxCollider>();
		panel.lbl_set_house_count = Child<UILabel>(win, "lbl_set_house_count");

		// A house: its focus marker first, then its sign (House_House reads GetChild(1)).
		GameObject build = Obj("obj_build", win);
		for (int i = 0; i < TownHouses; i++)
		{
			GameObject house = Button("house", build, null, "TouchedHouse");
			house.AddComponent<tk2dSprite>();
			House_House h = house.AddComponent<House_House>();
			h.obj_Focus = Obj("focus", house, false);
			GameObject sign = Obj("sign", house);
			h.label_group = Child<UILabel>(sign, "Label_group");
			h.label_chr_name = Child<UILabel>(sign, "Label_names");
		}
		GameObject edit = Button("EditMenu", build, null, "TouchedHouseEdit");
		edit.AddComponent<House_HouseEditButton>();
		panel.obj_build = build.AddComponent<UIGrid>();

		// A character: its animation, depth widget and walking FSM; a tap makes it talk.
		panel.obj_chara = Obj("obj_chara", win);
		for (int i = 0; i < TownCharas; i++)
		{
			GameObject chara = Button("chara" + i, panel.obj_chara, null, "TouchedChara");
			chara.AddComponent<tk2dAnimatedSprite>();
			chara.AddComponent<tk2dSpriteAnimator>();
			chara.AddComponent<UIWidget>();
			CharaSteps(Fsm(chara));
			chara.AddComponent<House_Chara>();
		}
		return win;
	}

	static GameObject HouseInfo()
	{
		GameObject win = Window("House_Info", true);
		win.AddComponent<AssetBundleLoader>();
		House_Info info = win.AddComponent<House_Info>();
		info.Object_titleTxt = Child<UILabel>(win, "Object_titleTxt");
		info.Object_Mand_Grid = TownIconGrid("Object_Mand_Grid", win, false);
		info.Object_Illust_Grid = TownIconGrid("Object_Illust_Grid", win, false);
		info.Object_Story_Grid = TownIconGrid("Object_Story_Grid", win, true);
		return win;
	}

	// The mix town: a block per db_house_block row.
	static GameObject HousePanelMix()
	{
		GameObject win = Window("House_Panel_Mix", true);
		House_Panel_Mix panel = win.AddComponent<House_Panel_Mix>();
		panel.obj_block = Obj("obj_block", win);
		int count = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDBDataCount("db_house_block");
		for (int i = 0; i < count; i++)
		{
			string id = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetStringData("db_house_block", "id", i);
			GameObject block = Button("block_" + id, panel.obj_block, null, "TouchedBlock");
			block.AddComponent<tk2dSprite>();
			House_Mix_Block b = block.AddComponent<House_Mix_Block>();
			b.block_id = id;
			b.obj_Focus = Obj("focus", block, false);
		}
		return win;
	}

	static GameObject HouseInfoMix()
	{
		GameObject win = Window("House_Info_Mix", true);
		House_Info_Mix info = win.AddComponent<House_Info_Mix>();
		info.Object_titleTxt = Child<UILabel>(win, "Object_titleTxt");
		info.Object_CountTxt = Child<UILabel>(win, "Object_CountTxt");
		info.Object_Mand_Grid = TownIconGrid("Object_Mand_Grid", win, false, TownMixInfoIcons);
		return win;
	}

	// A seed row of the editor: a tap on its button selects it (the handlers read the row as the button's parent).
	static GameObject HouseSeedRow(string name, GameObject parent, GameObject win, string functionName)
	{
		GameObject row = Obj(name, parent);
		Child<tk2dSprite>(row, "seed_icon");
		Child<UILabel>(row, "seed_name");
		Child<UILabel>(row, "seed_group");
		Child<UISprite>(row, "select");
		Button("button", row, win, functionName);
		return row;
	}

	static GameObject HouseEditPanel()
	{
		GameObject win = Window("House_EditPanel", true);
		House_EditPanel edit = win.AddComponent<House_EditPanel>();
		edit.Label_Subtitle_Seed = Child<UILabel>(win, "Label_Subtitle_Seed");
		edit.Label_Subtitle_House = Child<UILabel>(win, "Label_Subtitle_House");

		// The owned seeds (rows named by seed id) and the town's list (slots named by position).
		GameObject row = HouseSeedRow("row", null, win, "SeedListTouch");
		Obj("disable", row, false);
		edit.ListController = DynamicList(Obj("SeedList", win), row, 100f);
		edit.SeedListGrid = edit.ListController.gameObject;

		GameObject grid = Obj("GridSetHouse", win);
		for (int i = 0; i < TownHouses; i++) HouseSeedRow(i.ToString(), grid, win, "HouseListTouch");
		edit.GridSetHouse = grid.AddComponent<UIGrid>();
		edit.HouseListText = Child<UILabel>(win, "HouseListText").gameObject;

		edit.Button_House_In = Button("Button_House_In", win, win, "HouseIn");
		edit.Button_House_Out = Button("Button_House_Out", win, win, "HouseOut");
		edit.Button_House_Up = Button("Button_House_Up", win, win, "HouseMoveUp");
		edit.Button_House_Down = Button("Button_House_Down", win, win, "HouseMoveDown");
		Button("Button_Save", win, win, "HouseConfigConfirm");
		return win;
	}

	//============================================================================
	// Combine hub: unlock panel, material gachas and tickets, the recipe list
	//============================================================================
	static GameObject CombineMain()
	{
		GameObject win = Window("Combine_Main");
		win.AddComponent<HttpRequester>();
		win.AddComponent<AssetBundleLoader>();
		combine_main main = win.AddComponent<combine_main>();
		combine_open open = win.AddComponent<combine_open>();
		combine_list list = win.AddComponent<combine_list>();

		main.Panel_Unlock = Obj("Panel_Unlock", win);
		open.Btn_OpenBtn = Button("Btn_OpenBtn", main.Panel_Unlock, win, "OpenCombineSystem");
		open.Open_Price_Type = Child<tk2dSprite>(open.Btn_OpenBtn, "Open_Price_Type");
		open.Open_Price_Value = Child<tk2dTextMesh>(open.Btn_OpenBtn, "Open_Price_Value");

		main.Panel_Main = Obj("Panel_Main", win);
		GameObject gacha1 = Button("Gacha_1", main.Panel_Main, win, "GetMaterialItem");
		main.Label_gacha1_time = Child<UILabel>(gacha1, "Label_gacha1_time");
		main.Gacha1_Price_Icon = Child<tk2dSprite>(gacha1, "Price_Icon");
		main.Gacha1_Price_Text = Child<tk2dTextMesh>(gacha1, "Price_Text");
		GameObject gacha2 = Button("Gacha_2", main.Panel_Main, win, "GetMaterialItem");
		main.Gacha2_Price_Icon = Child<tk2dSprite>(gacha2, "Price_Icon");
		main.Gacha2_Price_Text = Child<tk2dTextMesh>(gacha2, "Price_Text");
		GameObject ticketB = Button("Ticket_B", main.Panel_Main, win, "GetMaterialItemTicket");
		main.Ticket_B_Icon_Sprite = Child<tk2dSprite>(ticketB, "Ticket_Sprite");
		main.Ticket_B_Icon = Obj("Ticket_B_Icon", ticketB);
		main.Ticket_B_Count = Child<tk2dTextMesh>(main.Ticket_B_Icon, "Ticket_B_Count");
		GameObject ticketS = Button("Ticket_S", main.Panel_Main, win, "GetMaterialItemTicket");
		main.Ticket_S_Icon_Sprite = Child<tk2dSprite>(ticketS, "Ticket_Sprite");
		main.Ticket_S_Icon = Obj("Ticket_S_Icon", ticketS);
		main.Ticket_S_Count = Child<tk2dTextMesh>(main.Ticket_S_Icon, "Ticket_S_Count");
		Button("Button_Inven", main.Panel_Main, win, "OpenMaterialInven");

		// The recipe tabs and list, also under the unlock panel (the list's start shows the window): rows of three recipe slots.
		list.CategoriMenu = Obj("CategoriMenu", win);
		list.CategoriMenu.AddComponent<UIGrid>();
		list.CateButton_Mix = Button("Button_mix", list.CategoriMenu, win, "OnClick_Categori_mix").AddComponent<tk2dSlicedSprite>();
		list.CateButton_Event = Button("Button_event", list.CategoriMenu, win, "OnClick_Categori_event").AddComponent<tk2dSlicedSprite>();
		list.CateButton_Special = Button("Button_special", list.CategoriMenu, win, "OnClick_Categori_special").AddComponent<tk2dSlicedSprite>();
		main.Category_menu_event = list.CateButton_Event.gameObject;
		main.Category_menu_special = list.CateButton_Special.gameObject;
		list.List_Count = Child<UILabel>(win, "List_Count");
		GameObject drag = Obj("DragPanel", win);
		list.DragPanel = drag.AddComponent<UIScrollView>();
		list.List_Grid = Child<UIGrid>(drag, "List_Grid");

		GameObject row = Obj("row");
		for (int i = 1; i <= 3; i++)
		{
			GameObject slot = Button("slot" + i, row, null, "TouchedItem");
			slot.AddComponent<combine_list_slot>();
			Child<tk2dSprite>(slot, "0_icon");
			GameObject state = Obj("state", slot, false);
			Child<tk2dSprite>(state, "icon").gameObject.AddComponent<LocalizingImage>();
		}
		list.ListController = DynamicList(list.List_Grid.gameObject, row, 160f);
		return win;
	}

	// A recipe: the mandrake it needs, up to three materials and the price.
	static GameObject CombineInfo()
	{
		GameObject win = Window("Combine_Info", true);
		win.AddComponent<AssetBundleLoader>();
		combine_info info = win.AddComponent<combine_info>();
		info.Result_Mand_title = Child<UILabel>(win, "Result_Mand_title");
		info.Result_Mand_name = Child<UILabel>(win, "Result_Mand_name");
		info.Condition_Mand_icon = Child<tk2dSprite>(win, "Condition_Mand_icon");
		info.Result_text = Child<UILabel>(win, "Result_text");
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = Obj("Slot_Mate" + (i + 1), win);
			slot.AddComponent<tk2dSprite>();
			Child<tk2dTextMesh>(slot, "need_cnt");
			Child<UILabel>(slot, "need_item_name");
			info.Slot_Mate[i] = slot;
		}
		info.Button_Combine = Button("Button_Combine", win, win, "CombineMandrake");
		info.Price_Icon = Child<tk2dSprite>(info.Button_Combine, "Price_Icon");
		info.Price_Value = Child<tk2dTextMesh>(info.Button_Combine, "Price_Value");
		return win;
	}

	//============================================================================
	// Materials: the inventory, combining one into another, selling
	//============================================================================
	static GameObject CombineInven()
	{
		GameObject win = Window("Combine_Inven", true);
		combine_inven inven = win.AddComponent<combine_inven>();
		GameObject grid = Obj("Object_Grid", win);
		for (int i = 0; i < CombineInvenSlots; i++)
		{
			GameObject slot = Obj("slot" + i, grid);
			slot.AddComponent<combine_inven_slot>();
			Child<tk2dSprite>(slot, "icon");
			Child<tk2dTextMesh>(slot, "count");
			Child<UILabel>(slot, "title");
			Child<UILabel>(slot, "dis");
			Button("Button_Combine", slot, slot, "CombineMaterial");
			Button("Button_Sell", slot, slot, "SellingMaterial");
		}
		inven.Object_Grid = grid.AddComponent<UIGrid>();
		return win;
	}

	static GameObject CombineMateCombine()
	{
		GameObject win = Window("Combine_Mate_Combine", true);
		combine_mate_combine mate = win.AddComponent<combine_mate_combine>();
		mate.Sprite_Icon = Child<tk2dSprite>(win, "Sprite_Icon");
		mate.Text_Name = Child<UILabel>(win, "Text_Name");
		mate.Text_Info = Child<UILabel>(win, "Text_Info");
		mate.Text_Info2 = Child<UILabel>(win, "Text_Info2");
		mate.Text_Have_Count = Child<tk2dTextMesh>(win, "Text_Have_Count");
		GameObject grid = Obj("Grid_Result", win);
		for (int i = 0; i < CombineResultSlots; i++)
		{
			GameObject item = Obj("result" + i, grid);
			Child<tk2dTextMesh>(item, "count");
			Child<tk2dSprite>(item, "icon");
		}
		mate.Grid_Result = grid.AddComponent<UIGrid>();
		GameObject confirm = Button("Button_Combine", win, win, "ConfirmCombineItem");
		mate.Sprite_Price_Type = Child<tk2dSprite>(confirm, "Sprite_Price_Type");
		mate.Text_Price = Child<tk2dTextMesh>(confirm, "Text_Price");
		return win;
	}

	static GameObject CombineMateSell()
	{
		GameObject win = Window("Combine_Mate_Sell", true);
		combine_mate_sell sell = win.AddComponent<combine_mate_sell>();
		sell.Sprite_Icon = Child<tk2dSprite>(win, "Sprite_Icon");
		sell.Text_Name = Child<UILabel>(win, "Text_Name");
		sell.Text_Have_Count = Child<tk2dTextMesh>(win, "Text_Have_Count");
		Button("Button_Add", win, win, "ITEM_SELL_ADD");
		Button("Button_Remove", win, win, "ITEM_SELL_REMOVE");
		GameObject confirm = Button("Button_Sell", win, win, "ConfirmSellItem");
		sell.Text_Price = Child<tk2dTextMesh>(confirm, "Text_Price");
		return win;
	}
}
