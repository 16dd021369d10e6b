// Stand-in for the 4_main shop prefabs: the star store, the Moonbangoo (badges and emoticons), the share-link reward window, and the Dorong ad mascot with its window.
using UnityEngine;

public static partial class Scenes
{
	//============================================================================
	// 4_main: shops and rewards
	//============================================================================
	static partial void MainShop(GameObject sceneControl)
	{
		sceneControl sc = sceneControl.GetComponent<sceneControl>();
		sc.prefab_Shop_Store = ShopStorePanel();
		sc.prefab_Shop_Moonbangoo = MoonbangooPanel();
		sc.prefab_Share_Url = ShareUrlPanel();
		sc.prefab_GardenDorongInfo = DorongInfoPanel();
		Dorong();
	}

	//============================================================================
	// Star store (Shop_Store_Main); PurchaseResult takes the store's answers
	//============================================================================
	static GameObject ShopStorePanel()
	{
		GameObject panel = Window("Shop_Store");
		Shop_Store_Main store = panel.AddComponent<Shop_Store_Main>();
		panel.AddComponent<PurchaseResult>();
		Button("Button_Close", panel, panel, "CloseWin");

		GameObject cate = Obj("Categori_Group", panel);
		store.Categori_Group = cate;
		for (int i = 0; i <= 2; i++)
		{
			// Radio buttons: a tap on the shown category keeps it on.
			Button("Button_" + i, cate, panel, "ViewCate").AddComponent<UIToggle>().group = 1;
		}
		Button("Button_FreeStar", cate, panel, "OpenStarShop");
		Button("Button_PointPark", cate, panel, "OpenPointPark");

		GameObject grid = Obj("ItemListGrid", panel);
		grid.AddComponent<UIGrid>();
		store.ItemListGrid = grid;
		for (int i = 0; i < 6; i++)
		{
			GameObject item = Obj("item" + i, grid);
			item.AddComponent<Shop_Store_List>();
			Button("btn_buy", item, item, "BuyItem");
			Child<tk2dSprite>(item, "get_icon");
			Child<tk2dTextMesh>(item, "get_count");
			Child<UILabel>(item, "item_text");
			Child<tk2dSprite>(item, "price_icon").gameObject.AddComponent<MeshRenderer>();
			Child<UILabel>(item, "price_value");
			Child<tk2dTextMesh>(item, "sale");
			Child<LocalizingImage>(item, "hot_icon").gameObject.AddComponent<tk2dSprite>();
		}
		store.Object_Water_Count = Child<UILabel>(panel, "Object_Water_Count");
		return panel;
	}

	//============================================================================
	// Moonbangoo: badge machine, emoticon shop, equip
	//============================================================================
	static GameObject MoonbangooPanel()
	{
		GameObject panel = Window("Shop_Moonbangoo");
		Shop_Moonbangoo shop = panel.AddComponent<Shop_Moonbangoo>();
		panel.AddComponent<Shop_Moonbangoo_buybadge>();
		panel.AddComponent<Shop_Moonbangoo_buyemoticon>();
		panel.AddComponent<Shop_Moonbangoo_changebadge>();
		Button("Button_Close", panel, panel, "CloseWin");

		GameObject menu = Obj("SubMenu", panel);
		Button("badge", menu, panel, "ChangeSubMenu");
		Button("emoticon", menu, panel, "ChangeSubMenu");

		GameObject badge = Obj("panel_BadgeItem", panel);
		shop.panel_BadgeItem = badge;
		shop.obj_GachaMachine = Child<tk2dSprite>(badge, "obj_GachaMachine");
		Button("btn_machine", badge, panel, "BuyBadgeItem");
		shop.lbl_BadgeItemCount = Child<tk2dTextMesh>(badge, "lbl_BadgeItemCount");
		shop.obj_BadgePriceIcon = Child<tk2dSprite>(badge, "obj_BadgePriceIcon");
		shop.lbl_BadgePriceValue = Child<tk2dTextMesh>(badge, "lbl_BadgePriceValue");
		shop.lbl_BadgeSaleValue = Child<tk2dTextMesh>(badge, "lbl_BadgeSaleValue");
		shop.lbl_NoBadge = Obj("lbl_NoBadge", badge);
		shop.obj_HaveListPanel = Obj("obj_HaveListPanel", badge);
		shop.grid_BadgeItemList = Child<UIGrid>(shop.obj_HaveListPanel, "grid_BadgeItemList");
		// A slot per badge row (the slot index follows the row index); the slot is renamed to its item id.
		int badges = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1").Count;
		for (int i = 0; i < badges; i++)
		{
			GameObject slot = Obj("slot" + i, shop.grid_BadgeItemList.gameObject);
			Child<tk2dSpriteAnimator>(slot, "item");
			Child<UILabel>(slot, "name");
			Child<UILabel>(slot, "skill");
			Child<tk2dSpriteAnimator>(slot, "effect");
			GameObject apply = Button("apply", slot, panel, "ApplyBadgeItem");
			Obj("price_icon", apply);
		}

		GameObject emoticon = Obj("Panel_EmoticonItem", panel, false);
		shop.Panel_EmoticonItem = emoticon;
		shop.grid_EmoticonItemList = Child<UIGrid>(emoticon, "grid_EmoticonItemList");
		int emoticons = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "2").Count;
		for (int i = 0; i < emoticons; i++)
		{
			GameObject slot = Obj("slot" + i, shop.grid_EmoticonItemList.gameObject);
			Shop_Moonbangoo_slotemoticon s = slot.AddComponent<Shop_Moonbangoo_slotemoticon>();
			s.obj_item = Child<tk2dSpriteAnimator>(slot, "item");
			s.state_icon = Child<tk2dSprite>(slot, "state_icon");
			s.haveCheck = Child<tk2dSlicedSprite>(slot, "haveCheck");
			s.buyButton = Button("buyButton", slot, panel, "BuyEmotionItem");
			s.PriceIcon = Child<tk2dSprite>(s.buyButton, "PriceIcon");
			s.PriceValue = Child<tk2dTextMesh>(s.buyButton, "PriceValue");
			s.getCheck = Obj("getCheck", slot);
			Button("apply", slot, panel, "ApplyEmotionItem");
			s.UseIcon = Obj("UseIcon", slot, false);
			s.setItem = Obj("setItem", slot);
			s.setItemCount = Child<UILabel>(s.setItem, "setItemCount");
		}
		GameObject result = Obj("Result", panel);
		shop.obj_Result_Item = Child<tk2dSpriteAnimator>(result, "obj_Result_Item");
		shop.lbl_Result_text = Child<UILabel>(result, "lbl_Result_text");
		return panel;
	}

	//============================================================================
	// Share-link reward (Share_Url starts itself); the friends part adds Recommend_Friend
	//============================================================================
	static GameObject ShareUrlPanel()
	{
		GameObject panel = Window("Share_Url");
		Share_Url share = panel.AddComponent<Share_Url>();
		share.CurrentAmount = Text(panel, "CurrentAmount", "1");
		share.ToDayAmount = Child<tk2dTextMesh>(panel, "ToDayAmount");
		share.Label_Infomation = Child<UILabel>(panel, "Label_Infomation");
		share.Label_UserUrl = Child<UILabel>(panel, "Label_UserUrl");
		share.Button_GetReward = Button("Button_GetReward", panel, panel, "OnClick_GetReward");
		share.Button_GetReward.AddComponent<tk2dSlicedSprite>();
		Button("Button_ShareUrl", panel, panel, "OnClick_ShareUrl");
		Button("Button_Close", panel, panel, "CloseWin");
		return panel;
	}

	//============================================================================
	// Dorong: the ad mascot on the garden and its window (ADsManager finds "GardenDorongInfo(Clone)")
	//============================================================================
	static GameObject DorongInfoPanel()
	{
		GameObject panel = Window("GardenDorongInfo");
		Garden_DorongInfo info = panel.AddComponent<Garden_DorongInfo>();
		info.m_lbl_DorongTalk = Child<UILabel>(panel, "m_lbl_DorongTalk");
		info.m_btn_ShowAds = Button("m_btn_ShowAds", panel, panel, "OnClick_Ads");
		info.m_lbl_Timer = Child<UILabel>(panel, "m_lbl_Timer");
		Button("Button_Close", panel, panel, "CloseWin");
		return panel;
	}

	static void Dorong()
	{
		GameObject dorong = Obj("Garden_Dorong");
		Fsm(dorong);
		dorong.AddComponent<tk2dSprite>();
		dorong.AddComponent<Garden_Dorong>();
		Button("btn_dorong", dorong, dorong, "OnClick_Dorong");
	}
}
