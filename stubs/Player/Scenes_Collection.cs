// Stand-in for the 4_main prefabs of the collection books, the story readers, the viewers and the collection rewards.
using UnityEngine;
using Syderex.OwlNGUIExtensions;

public static partial class Scenes
{
	static partial void MainCollection(GameObject sceneControl)
	{
		sceneControl control = sceneControl.GetComponent<sceneControl>();
		control.prefab_CollectionBook_Mandrake = CollMandrakeBook();
		control.prefab_CollectionBook_Illust = CollIllustBook();
		control.prefab_CollectionBook_Story = CollStoryBook();
		control.prefab_CollectionReward_Panel = CollRewardPanel();
		control.prefab_IllustScene = CollIllustScene();
		control.prefab_MandrakeDetail = CollMandrakeDetail();
		control.prefab_Story_Panel = StoryPanel();
		control.prefab_Story_SubStory = CollSubStory();
		if (control.prefab_NewFind_Mandrake == null) control.prefab_NewFind_Mandrake = CollNewFindMandrake();

		// The framed picture the share button draws into.
		Main_Control main = GameObject.Find("mainControl").GetComponent<Main_Control>();
		if (main.sns_screenshot == null) main.sns_screenshot = CollSnsScreenShot();
	}

	//============================================================================
	// Shared pieces
	//============================================================================
	// A button: a click sends functionName (with the button) to the target.
	static GameObject CollButton(string name, GameObject parent, GameObject target, string functionName, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<BoxCollider>();
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = target;
		msg.functionName = functionName;
		return go;
	}

	// A window with its show/close FSM and bundle loader.
	static GameObject CollWindow(string name)
	{
		GameObject win = Prefab(name);
		Fsm(win);
		win.AddComponent<AssetBundleLoader>();
		CollButton("Button_Close", win, win, "CloseWin");
		return win;
	}

	// The recycling list under Object_Grid: rows are copies of the template.
	static OwlNGUIDynamicList CollList(GameObject grid, GameObject template, float item_height)
	{
		GameObject list = Obj("List", grid);
		template.transform.SetParent(list.transform);
		OwlNGUIDynamicList dl = list.AddComponent<OwlNGUIDynamicList>();
		dl.ItemTemplate = template;
		dl.ItemHeight = item_height;
		return dl;
	}

	// A book icon: a sprite that opens its detail (or answers the picker) when tapped.
	static GameObject CollBookIcon(string name, GameObject parent)
	{
		GameObject icon = CollButton(name, parent, null, "ShowDetail");
		icon.AddComponent<tk2dSprite>();
		icon.AddComponent<CollectionBook_Icon>();
		return icon;
	}

	static GameObject CollCategoryMenu(GameObject win, params string[] cates)
	{
		GameObject menu = Obj("CategoriMenu", win);
		foreach (string c in cates)
		{
			CollButton("Button_" + c, menu, win, "ViewCate").AddComponent<UIToggle>();
		}
		return menu;
	}

	static GameObject CollVoiceCheck(GameObject win, out tk2dSlicedSprite bar)
	{
		GameObject panel = Obj("Panel_Voice_Check", win);
		bar = Child<tk2dSlicedSprite>(panel, "bar");
		return panel;
	}

	//============================================================================
	// Mandrake book (also the avatar picker)
	//============================================================================
	static GameObject CollMandrakeBook()
	{
		GameObject win = CollWindow("CollectionBook_Mandrake");
		CollectionBook_Mandrake book = win.AddComponent<CollectionBook_Mandrake>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.CategoriMenu = CollCategoryMenu(win, "0", "1", "2", "3", "4", "mix", "event");
		book.Object_Grid = Obj("Object_Grid", win);

		GameObject row = Obj("row");
		row.AddComponent<UIGrid>();
		for (int i = 1; i <= 6; i++) CollBookIcon(i.ToString(), row);
		book.ListController = CollList(book.Object_Grid, row, 160f);
		return win;
	}

	//============================================================================
	// Illustration book (also the illustration picker)
	//============================================================================
	static GameObject CollIllustBook()
	{
		GameObject win = CollWindow("CollectionBook_Illust");
		CollectionBook_Illust book = win.AddComponent<CollectionBook_Illust>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.Object_Grid = Obj("Object_Grid", win);

		GameObject row = Obj("row");
		row.AddComponent<UIGrid>();
		for (int i = 1; i <= 6; i++) CollBookIcon(i.ToString(), row);
		book.ListController = CollList(book.Object_Grid, row, 160f);
		return win;
	}

	//============================================================================
	// Story book: a title row or a row of up to eight story icons
	//============================================================================
	static GameObject CollStoryBook()
	{
		GameObject win = CollWindow("CollectionBook_Story");
		CollectionBook_Story book = win.AddComponent<CollectionBook_Story>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.CategoriMenu = CollCategoryMenu(win, "0", "1", "2", "3", "4", "5");
		book.Object_Grid = Obj("Object_Grid", win);

		GameObject row = Obj("row");
		Child<UILabel>(row, "title");
		GameObject grid = Obj("grid", row);
		grid.AddComponent<UIGrid>();
		for (int i = 1; i <= 8; i++) Child<tk2dTextMesh>(CollBookIcon(i.ToString(), grid), "cnt");
		book.ListController = CollList(book.Object_Grid, row, 120f);
		return win;
	}

	//============================================================================
	// Collection rewards: a row per goal set, with its gauges, reward and sub-story
	//============================================================================
	static GameObject CollRewardPanel()
	{
		GameObject win = CollWindow("CollectionReward_Panel");
		CollectionReward_Panel panel = win.AddComponent<CollectionReward_Panel>();
		panel.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		panel.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		panel.Object_Grid = Obj("Object_Grid", win);

		GameObject row = Obj("row");
		row.AddComponent<tk2dSlicedSprite>();
		CollectionReward_SubStory sub = row.AddComponent<CollectionReward_SubStory>();
		Child<UILabel>(row, "title");
		for (int i = 1; i <= 3; i++)
		{
			GameObject slot = CollButton(i.ToString(), row, null, "ShowDetail");
			slot.AddComponent<tk2dSprite>();
			slot.AddComponent<CollectionReward_Slot>();
			GameObject gauge = Obj("gauge", slot);
			Child<tk2dTextMesh>(gauge, "cnt");
			Child<tk2dClippedSprite>(gauge, "bar");
			Obj("cv", slot);
		}
		GameObject reward = CollButton("reward", row, null, "GetReward");
		reward.AddComponent<CollectionReward_Reward>();
		Child<tk2dTextMesh>(reward, "count");
		Child<UILabel>(reward, "type");
		Child<tk2dSprite>(reward, "icon");
		Obj("complete", row);
		GameObject play = CollButton("Button_SubStory", row, row, "OnClick_PlaySubStory");
		sub.Sprite_PlayButton = play.AddComponent<tk2dSprite>();
		panel.ListController = CollList(panel.Object_Grid, row, 220f);
		return win;
	}

	//============================================================================
	// Illustration viewer
	//============================================================================
	static GameObject CollIllustScene()
	{
		GameObject win = CollWindow("IllustScene");
		win.AddComponent<WebImageDownLoader>();
		illustscene view = win.AddComponent<illustscene>();
		GameObject image = Obj("Sprite_illust", win);
		view.Sprite_illust = image.AddComponent<SpriteRenderer>();
		win.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("Texture").Value = image;
		CollButton("Button_Illust", win, win, "showInterface");
		view.info_text1 = Child<UILabel>(win, "info_text1");
		view.info_text2 = Child<UILabel>(win, "info_text2");
		view.VoiceActor = CollButton("VoiceActor", win, win, "VoicePlayNow");
		view.VoiceActorName = Child<UILabel>(view.VoiceActor, "VoiceActorName");
		CollButton("Button_ReDownload", win, win, "Illust_ReDownload");
		CollButton("Button_Save", win, win, "takeIllust");
		view.Panel_Voice_Check = CollVoiceCheck(win, out view.Object_Voice_Check_bar);
		return win;
	}

	//============================================================================
	// Mandrake details
	//============================================================================
	static GameObject CollMandrakeDetail()
	{
		GameObject win = CollWindow("MandrakeDetail");
		win.AddComponent<WebImageDownLoader>();
		mandrakeDetail d = win.AddComponent<mandrakeDetail>();
		d.background = Child<tk2dSprite>(win, "background");
		d.mandrake_panel = Child<tk2dSprite>(win, "mandrake_panel");
		d.grid_panel = Obj("grid_panel", win);
		d.grid_panel.AddComponent<UIGrid>();
		for (int i = 1; i <= 5; i++) Child<tk2dSprite>(d.grid_panel, "star" + i);
		d.rare_icon = Obj("rare_icon", win);
		d.rare_icon.AddComponent<tk2dSprite>();
		d.rare_icon.AddComponent<LocalizingImage>();
		d.normal_only = Obj("normal_only", win);
		d.label_time = Child<UILabel>(d.normal_only, "label_time");
		d.label_coin_harvest = Child<UILabel>(d.normal_only, "label_coin_harvest");
		d.label_master = Child<UILabel>(d.normal_only, "label_master");
		d.gauge_master = Child<tk2dSlicedSprite>(d.normal_only, "gauge_master");
		d.label_no_group = Child<UILabel>(win, "label_no_group");
		d.label_title = Child<UILabel>(win, "label_title");
		d.label_name = Child<UILabel>(win, "label_name");
		d.label_info1 = Child<UILabel>(win, "label_info1");
		d.label_info2 = Child<UILabel>(win, "label_info2");
		d.obj_voice_actor = CollButton("obj_voice_actor", win, win, "VoicePlay");
		d.label_voice_actor = Child<UILabel>(d.obj_voice_actor, "label_voice_actor");
		CollButton("Button_VoiceHarvest", win, win, "VoiceHarvest");
		d.logo_image = CollButton("logo_image", win, win, "OpenLogoLink");
		Fsm(d.logo_image);
		d.m_UI_PostToSNSButtonGroup = new mandrakeDetail.PostTwitterButtonUIGroup();
		GameObject sns = CollButton("Button_SNS", win, win, "OnTouchPostSNS");
		d.m_UI_PostToSNSButtonGroup.m_Collider = sns.GetComponent<BoxCollider>();
		d.m_UI_PostToSNSButtonGroup.m_Sprite = sns.AddComponent<tk2dSlicedSprite>();
		d.sprite_twitter_check = Obj("sprite_twitter_check", sns);
		d.btn_play_animation = CollButton("btn_play_animation", win, win, "PlayAnimation");
		GameObject ani = CollButton("obj_play_animation", win, win, "TouchedChara");
		ani.AddComponent<tk2dSprite>();
		ani.AddComponent<tk2dSpriteAnimator>();
		d.obj_play_animation = Fsm(ani);
		CollButton("Button_CloseClip", ani, win, "CloseAniClip");
		d.Panel_Voice_Check = CollVoiceCheck(win, out d.Object_Voice_Check_bar);
		return win;
	}

	//============================================================================
	// Story reader (the tutorial builds its own copy with this)
	//============================================================================
	public static GameObject StoryPanel()
	{
		GameObject win = Prefab("Story_Panel");
		Fsm(win);
		win.AddComponent<CheckLocalFile>();
		win.AddComponent<AssetBundleLoader>();
		Story_Panel story = win.AddComponent<Story_Panel>();
		story.Object_Title_title = Child<UILabel>(win, "Object_Title_title");
		story.Object_Button_Start_AleadyDownAsset = CollButton("Button_Start", win, win, "StartStory_AleadyDownAsset");
		story.Object_Button_Start_DownAsset = CollButton("Button_Start_Voice", win, win, "StartStory_DownAsset");
		story.Object_Button_Start_NotDownAsset = CollButton("Button_Start_NoVoice", win, win, "StartStory_NotDownAsset");

		story.Object_Story_BG = Child<tk2dSprite>(win, "Object_Story_BG");
		story.Object_Story_Mandrake_1 = Child<tk2dSprite>(win, "Object_Story_Mandrake_1");
		story.Object_Story_Mandrake_2 = Child<tk2dSprite>(win, "Object_Story_Mandrake_2");
		story.Object_Story_Mandrake_3 = Child<tk2dSprite>(win, "Object_Story_Mandrake_3");
		Fsm(story.Object_Story_Mandrake_1.gameObject);
		Fsm(story.Object_Story_Mandrake_2.gameObject);
		Fsm(story.Object_Story_Mandrake_3.gameObject);
		story.Object_Story_Panel = CollButton("Object_Story_Panel", win, win, "StoryNext");
		Fsm(story.Object_Story_Panel);
		story.Object_Story_Title = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Title");
		story.Object_Story_Name = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Name");
		story.Object_Story_Talk = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Talk");
		CollButton("Button_Skip", win, win, "StorySkip");
		CollButton("Button_Close", win, win, "StoryClose");

		story.Object_Finish_Panel = Obj("Object_Finish_Panel", win);
		Fsm(story.Object_Finish_Panel);
		CollButton("Button_Finish", story.Object_Finish_Panel, win, "CloseWin");

		story.Panel_Voice_Check = CollVoiceCheck(win, out story.Object_Voice_Check_bar);
		CollButton("Button_Retry", story.Panel_Voice_Check, win, "UpdateForce_VoiceFiles");
		return win;
	}

	//============================================================================
	// Sub-story reader: chat lines added one by one
	//============================================================================
	static GameObject CollSubStory()
	{
		GameObject win = Prefab("Story_SubStory");
		Story_SubStory sub = win.AddComponent<Story_SubStory>();
		sub.obj_Title = Obj("obj_Title", win);
		sub.lbl_Title = Child<UILabel>(sub.obj_Title, "lbl_Title");
		sub.btn_Start = CollButton("btn_Start", win, win, "OnClickStartStory");
		sub.btn_ContentPlay = CollButton("btn_ContentPlay", win, win, "OnClick_NextLine");
		sub.btn_ContentEnd = CollButton("btn_ContentEnd", win, win, "CloseWindow");
		CollButton("btn_Skip", win, win, "OnClick_Skip");
		GameObject panel = Obj("Content_Panel", win);
		sub.Content_Panel = panel.AddComponent<SpringPanel>();
		sub.GridContent = Obj("GridContent", panel).AddComponent<UIGrid>();

		GameObject line = Prefab("SubStoryContent");
		Story_SubStoryContent content = line.AddComponent<Story_SubStoryContent>();
		content.TypeTalk = Obj("TypeTalk", line);
		content.MandIcon = Child<tk2dSprite>(content.TypeTalk, "MandIcon");
		content.Emoticon = Child<tk2dSprite>(content.TypeTalk, "Emoticon");
		content.TalkBox = Child<tk2dSlicedSprite>(content.TypeTalk, "TalkBox");
		content.MandName = Child<UILabel>(content.TypeTalk, "MandName");
		content.MandTalk = Child<UILabel>(content.TypeTalk, "MandTalk");
		content.TypeMsg = Obj("TypeMsg", line);
		content.MsgText = Child<UILabel>(content.TypeMsg, "MsgText");
		sub.set_Content = line;
		sub.set_ContentEnd = Prefab("SubStoryContentEnd");
		return win;
	}

	//============================================================================
	// A new find (mandrake, item, material)
	//============================================================================
	static GameObject CollNewFindMandrake()
	{
		GameObject win = CollWindow("NewFind_Mandrake");
		NewFind_Mandrake find = win.AddComponent<NewFind_Mandrake>();
		find.Object_type_title = Obj("Object_type_title", win).AddComponent<LocalizingImage>();
		find.Object_type_title.gameObject.AddComponent<tk2dSprite>();
		find.Object_background2 = Obj("Object_background2", win);
		find.Object_mandrake = Obj("Object_mandrake", win);
		find.Object_mandrake.AddComponent<tk2dSprite>();
		find.Object_info_no = Child<UILabel>(win, "Object_info_no").gameObject;
		find.Object_info_title = Child<UILabel>(win, "Object_info_title").gameObject;
		find.Object_info_name = Child<UILabel>(win, "Object_info_name").gameObject;
		find.TwitterCommitCheck = Obj("TwitterCommitCheck", win);
		find.TwitterCommitButton = CollButton("TwitterCommitButton", win, win, "OnTouchPostSNS");
		find.TwitterCommitButtonText = Child<UILabel>(win, "TwitterCommitButtonText").gameObject;
		find.Panel_Voice_Check = CollVoiceCheck(win, out find.Object_Voice_Check_bar);
		return win;
	}

	static GameObject CollSnsScreenShot()
	{
		GameObject shot = Prefab("SNS_ScreenShot");
		SNSImageCommitter c = shot.AddComponent<SNSImageCommitter>();
		c.Image_Background = Child<tk2dSprite>(shot, "Image_Background");
		c.Image_Mandrake = Child<tk2dSprite>(shot, "Image_Mandrake");
		c.Label_Group = Child<UILabel>(shot, "Label_Group");
		c.Label_Category = Child<UILabel>(shot, "Label_Category");
		c.Label_Name = Child<UILabel>(shot, "Label_Name");
		return shot;
	}
}
