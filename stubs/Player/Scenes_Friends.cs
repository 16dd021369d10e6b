// Stand-in for the friend, profile, referral and mail prefabs of 4_main.
using UnityEngine;

public static partial class Scenes
{
	// Slots of the friend list prefab: the player's own card and one per possible friend.
	const int FriendListSlots = 50;
	// Rows of the mailbox prefab: one page of mail.
	const int MailRows = 10;

	static partial void MainFriends(GameObject sceneControl)
	{
		sceneControl sc = sceneControl.GetComponent<sceneControl>();
		sc.prefab_Friend_List = FriendListPanel();
		sc.prefab_Friend_Find = FriendFindPanel();
		sc.prefab_Friend_Request = FriendRequestPanel();
		sc.prefab_Friend_Edit = FriendEditPanel();
		sc.prefab_Friend_ChangeBadge = FriendChangeBadgePanel();
		sc.prefab_Friend_ChangeEmoticon = FriendChangeEmoticonPanel();
		sc.prefab_Mail_Main = MailMainPanel();

		Main_Control control = GameObject.Find("mainControl").GetComponent<Main_Control>();
		control.panel_friendAvataInfo = FriendAvataInfoPanel("Friend_AvataInfo");

		// The invite screen (shop part) carries the referral count.
		if (sc.prefab_Share_Url != null && sc.prefab_Share_Url.GetComponent<Recommend_Friend>() == null)
		{
			Recommend_Friend recommend = sc.prefab_Share_Url.AddComponent<Recommend_Friend>();
			recommend.Label_RemainCount = Child<UILabel>(sc.prefab_Share_Url, "Label_RemainCount");
			recommend.Panel_CompleteRecommend = Obj("Panel_CompleteRecommend", sc.prefab_Share_Url, false);
		}
	}

	//============================================================================
	// Friend screen
	//============================================================================
	static GameObject FriendListPanel()
	{
		GameObject panel = Window("Friend_List");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<AssetBundleLoader>();
		panel.AddComponent<Friend_Present>();
		panel.AddComponent<Friend_Delete>();
		Friend_GetList list = panel.AddComponent<Friend_GetList>();

		GameObject grid = Obj("Grid", panel);
		grid.AddComponent<UIGrid>();
		list.Object_Friend_Grid = grid;
		for (int i = 0; i <= FriendListSlots; i++)
			FriendListSlot(grid, i + "_user");

		list.Object_Request_Badge = Obj("Request_Badge", panel);
		list.Object_Request_Count = Child<tk2dTextMesh>(list.Object_Request_Badge, "Request_Count");
		list.Object_Friend_Count = Child<UILabel>(panel, "Friend_Count");
		list.Object_Water_Count = Child<UILabel>(panel, "Water_Count");
		list.Object_Btn_RemoveToggle = Child<SpriteRenderer>(panel, "Btn_RemoveToggle");

		GameObject menu = Obj("MenuGrid", panel);
		list.Object_MenuGrid = menu.AddComponent<UIGrid>();
		for (int i = 0; i <= 6; i++)
			Child<tk2dSprite>(menu, "Button_" + i);
		list.Btn_PresentGive = menu.transform.Find("Button_3").gameObject;
		list.Btn_PresentTake = menu.transform.Find("Button_4").gameObject;
		list.Btn_MoonBanGoo = menu.transform.Find("Button_5").gameObject;
		list.Btn_ShareUrl = menu.transform.Find("Button_6").gameObject;

		list.Panel_RecommendFriendInput = RecommendFriendInputPanel();
		return panel;
	}

	// A card of the friend list; its buttons message the Friend_Slot on it.
	static void FriendListSlot(GameObject grid, string name)
	{
		GameObject slot = FriendUserSlot(grid, name);
		Child<tk2dTextMesh>(slot, "user_illust_count");
		GameObject illust = Obj("user_illust", slot);
		illust.AddComponent<SpriteRenderer>();
		illust.AddComponent<WebImageDownLoader>();
		illust.AddComponent<Friend_Illust>();
		Child<UILabel>(slot, "user_time");
		Child<tk2dSprite>(slot, "present_send").gameObject.AddComponent<BoxCollider>();
		Obj("present_take", slot);
		Obj("user_del", slot);
	}

	// The part of a user slot the list, search and request windows share.
	static GameObject FriendUserSlot(GameObject grid, string name)
	{
		GameObject slot = Obj(name, grid);
		slot.AddComponent<Friend_Slot>();
		Child<tk2dSprite>(slot, "user_avata");
		Child<UILabel>(slot, "user_name");
		Child<UILabel>(slot, "user_comment");
		Child<tk2dTextMesh>(slot, "user_mand_count");
		BadgeAnimators(slot);
		return slot;
	}

	static GameObject RecommendFriendInputPanel()
	{
		GameObject panel = Prefab("Panel_RecommendFriendInput");
		System_RecommendFriendInput input = panel.AddComponent<System_RecommendFriendInput>();
		GameObject body = Obj("Panel", panel);
		input.Panel = body.transform;
		input.InputText = Child<UIInput>(body, "InputText");
		return panel;
	}

	//============================================================================
	// Recommended users and search, requests
	//============================================================================
	static GameObject FriendFindPanel()
	{
		GameObject panel = Window("Friend_Find");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<AssetBundleLoader>();
		Friend_Find find = panel.AddComponent<Friend_Find>();
		find.inputnickPanel = Obj("inputnickPanel", panel);
		find.inputnickPanel.AddComponent<UIInput>().onChange.Add(new EventDelegate(find, "TypeNickName"));
		find.InfoLabel = Child<UILabel>(panel, "InfoLabel");
		find.PagePanel = FriendPagePanel(panel);
		find.ListGrid = FriendUserGrid(panel, 5);
		return panel;
	}

	static GameObject FriendRequestPanel()
	{
		GameObject panel = Window("Friend_Request");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<AssetBundleLoader>();
		Friend_Request request = panel.AddComponent<Friend_Request>();
		request.Label_Request_Count = Child<UILabel>(panel, "Label_Request_Count");
		request.Label_Friend_Count = Child<UILabel>(panel, "Label_Friend_Count");
		request.PagePanel = FriendPagePanel(panel);
		request.ListGrid = FriendUserGrid(panel, 5);
		return panel;
	}

	static GameObject FriendPagePanel(GameObject panel)
	{
		GameObject page = Obj("PagePanel", panel);
		Obj("friend_page_prev", page);
		Obj("friend_page_next", page);
		Child<UILabel>(page, "friend_page");
		return page;
	}

	static GameObject FriendUserGrid(GameObject panel, int slots)
	{
		GameObject grid = Obj("ListGrid", panel);
		grid.AddComponent<UIGrid>();
		for (int i = 0; i < slots; i++)
			FriendUserSlot(grid, "user_" + i);
		return grid;
	}

	//============================================================================
	// Profile, badge and emoticon pickers, avatar info
	//============================================================================
	static GameObject FriendEditPanel()
	{
		GameObject panel = Window("Friend_Edit");
		panel.AddComponent<HttpRequester>();
		panel.AddComponent<AssetBundleLoader>();
		Friend_Edit edit = panel.AddComponent<Friend_Edit>();
		edit.input_nickname = Child<UIInput>(panel, "input_nickname");
		edit.input_nickname.onChange.Add(new EventDelegate(edit, "TypeNickName"));
		edit.input_comment = Child<UIInput>(panel, "input_comment");
		edit.input_comment.onChange.Add(new EventDelegate(edit, "TypeComment"));
		edit.default_nickname = Child<UILabel>(panel, "default_nickname");
		edit.default_comment = Child<UILabel>(panel, "default_comment");
		edit.price_icon = Child<tk2dSprite>(panel, "price_icon");
		edit.price_value = Child<tk2dTextMesh>(panel, "price_value");
		edit.avata_icon = Child<tk2dSprite>(panel, "avata_icon");
		edit.illust_friend = Obj("illust_friend", panel);
		edit.illust_friend.AddComponent<SpriteRenderer>();
		edit.illust_friend.AddComponent<WebImageDownLoader>();
		edit.illust_friend.AddComponent<Friend_Illust>();
		return panel;
	}

	static GameObject FriendChangeBadgePanel()
	{
		GameObject panel = Window("Friend_ChangeBadge");
		Friend_ChangeBadge badge = panel.AddComponent<Friend_ChangeBadge>();
		badge.obj_Grid = FriendItemGrid(panel, 6, true);
		badge.m_btn_reset = Button("btn_reset", panel, panel, "ResetItem");
		badge.m_btn_buy = Button("btn_buy", panel, panel, "OpenMoonbangoo");
		badge.lbl_Page = Child<UILabel>(panel, "lbl_Page");
		return panel;
	}

	static GameObject FriendChangeEmoticonPanel()
	{
		GameObject panel = Window("Friend_ChangeEmoticon");
		Friend_ChangeEmoticon emoticon = panel.AddComponent<Friend_ChangeEmoticon>();
		emoticon.obj_Grid = FriendItemGrid(panel, 5, false);
		emoticon.m_btn_reset = Button("btn_reset", panel, panel, "ResetItem");
		emoticon.m_btn_buy = Button("btn_buy", panel, panel, "OpenMoonbangoo");
		emoticon.lbl_Page = Child<UILabel>(panel, "lbl_Page");
		return panel;
	}

	// Picker slots: the slot is renamed to its item; its "btn" child is what TouchedItem gets.
	static UIGrid FriendItemGrid(GameObject panel, int slots, bool details)
	{
		GameObject grid = Obj("Grid", panel);
		for (int i = 0; i < slots; i++)
		{
			GameObject slot = Obj("item_" + i, grid);
			Child<tk2dSprite>(slot, "item_clip").gameObject.AddComponent<tk2dSpriteAnimator>();
			if (details)
			{
				Child<UILabel>(slot, "name");
				Child<UILabel>(slot, "skill");
				Child<tk2dSprite>(slot, "effect").gameObject.AddComponent<tk2dSpriteAnimator>();
			}
			Obj("checked", slot);
			Button("btn", slot, panel, "TouchedItem");
		}
		return grid.AddComponent<UIGrid>();
	}

	static GameObject FriendAvataInfoPanel(string name)
	{
		GameObject panel = Window(name);
		panel.AddComponent<AssetBundleLoader>();
		Friend_AvataInfo info = panel.AddComponent<Friend_AvataInfo>();
		info.Object_SeedIcon = Child<tk2dSprite>(panel, "SeedIcon");
		info.Object_SeedGrade = Child<tk2dSprite>(panel, "SeedGrade");
		info.Object_MandIcon = Child<tk2dSprite>(panel, "MandIcon");
		info.Lbl_GroupName = Child<UILabel>(panel, "GroupName");
		info.Lbl_SeedName = Child<UILabel>(panel, "SeedName");
		info.Lbl_MandName = Child<UILabel>(panel, "MandName");
		info.Lbl_Info1 = Child<UILabel>(panel, "Info1");
		return panel;
	}

	//============================================================================
	// Mailbox
	//============================================================================
	static GameObject MailMainPanel()
	{
		GameObject panel = Window("Mail_Main");
		mail_main mail = panel.AddComponent<mail_main>();
		GameObject scroll = Obj("Scroll", panel);
		scroll.AddComponent<SpringPanel>();
		mail.listObj = Obj("List", scroll);
		mail.listObj.AddComponent<UIGrid>();
		for (int i = 0; i < MailRows; i++)
		{
			GameObject row = Obj("mail_" + i, mail.listObj);
			row.AddComponent<mail_list>();
			Obj("false", row);
			GameObject reward = Obj("true", row);
			MailRowTexts(reward);
			Child<tk2dSprite>(reward, "icon");
			Child<tk2dTextMesh>(reward, "count");
			Button("Button", reward, row, "GetMailBtn");
			GameObject notice = Obj("notice", row);
			MailRowTexts(notice);
			Obj("Button", notice);
		}
		mail.label_new_mail = Child<UILabel>(panel, "label_new_mail").gameObject;
		mail.listPageObj = Obj("listPage", panel);
		Child<UILabel>(mail.listPageObj, "friend_page");
		return panel;
	}

	static void MailRowTexts(GameObject row)
	{
		Child<UILabel>(row, "time");
		Child<UILabel>(row, "title");
		Child<UILabel>(row, "text");
	}
}
