// Stand-in for the 4_main prefabs of the collection books, the story readers, the viewers and the collection rewards.
using UnityEngine;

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
	static GameObject CollCategoryMenu(GameObject win, params string[] cates)
	{
		GameObject menu = Obj("CategoriMenu", win);
		foreach (string c in cates)
		{
			// Radio buttons: a tap on the shown category keeps it on.
			Button("Button_" + c, menu, win, "ViewCate").AddComponent<UIToggle>().group = 2;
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
		GameObject win = Window("CollectionBook_Mandrake", true);
		win.AddComponent<AssetBundleLoader>();
		CollectionBook_Mandrake book = win.AddComponent<CollectionBook_Mandrake>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.CategoriMenu = CollCategoryMenu(win, "0", "1", "2", "3", "4", "mix", "event");
		book.Object_Grid = Obj("Object_Grid", win);
		book.ListController = CollIconRows(book.Object_Grid);
		return win;
	}

	//============================================================================
	// Illustration book (also the illustration picker)
	//============================================================================
	static GameObject CollIllustBook()
	{
		GameObject win = Window("CollectionBook_Illust", true);
		win.AddComponent<AssetBundleLoader>();
		CollectionBook_Illust book = win.AddComponent<CollectionBook_Illust>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.Object_Grid = Obj("Object_Grid", win);
		book.ListController = CollIconRows(book.Object_Grid);
		return win;
	}

	// The book's list: rows of six icons.
	static Syderex.OwlNGUIExtensions.OwlNGUIDynamicList CollIconRows(GameObject grid)
	{
		GameObject row = Obj("row");
		row.AddComponent<UIGrid>();
		for (int i = 1; i <= 6; i++) BookIcon(i.ToString(), row);
		return DynamicList(grid, row, 160f);
	}

	//============================================================================
	// Story book: a title row or a row of up to eight story icons
	//============================================================================
	static GameObject CollStoryBook()
	{
		GameObject win = Window("CollectionBook_Story", true);
		win.AddComponent<AssetBundleLoader>();
		CollectionBook_Story book = win.AddComponent<CollectionBook_Story>();
		book.Object_Title_Label = Child<UILabel>(win, "Label_Title");
		book.Object_Count_Label = Child<tk2dTextMesh>(win, "Label_Count");
		book.CategoriMenu = CollCategoryMenu(win, "0", "1", "2", "3", "4", "5");
		book.Object_Grid = Obj("Object_Grid", win);

		GameObject row = Obj("row");
		Child<UILabel>(row, "title");
		GameObject grid = Obj("grid", row);
		grid.AddComponent<UIGrid>();
		for (int i = 1; i <= 8; i++) Child<tk2dTextMesh>(BookIcon(i.ToString(), grid), "cnt");
		book.ListController = DynamicList(book.Object_Grid, row, 120f);
		return win;
	}

	//============================================================================
	// Collection rewards: a row per goal set, with its gauges, reward and sub-story
	//============================================================================
	static GameObject CollRewardPanel()
	{
		GameObject win = Window("CollectionReward_Panel", true);
		win.AddComponent<AssetBundleLoader>();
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
			GameObject slot = Button(i.ToString(), row, null, "ShowDetail");
			slot.AddComponent<tk2dSprite>();
			slot.AddComponent<CollectionReward_Slot>();
			GameObject gauge = Obj("gauge", slot);
			Child<tk2dTextMesh>(gauge, "cnt");
			Child<tk2dClippedSprite>(gauge, "bar");
			Obj("cv", slot);
		}
		GameObject reward = Button("reward", row, null, "GetReward");
		reward.AddComponent<CollectionReward_Reward>();
		Child<tk2dTextMesh>(reward, "count");
		Child<UILabel>(reward, "type");
		Child<tk2dSprite>(reward, "icon");
		Obj("complete", row);
		GameObject play = Button("Button_SubStory", row, row, "OnClick_PlaySubStory");
		sub.Sprite_PlayButton = play.AddComponent<tk2dSprite>();
		panel.ListController = DynamicList(panel.Object_Grid, row, 220f);
		return win;
	}

	//============================================================================
	// Illustration viewer
	//============================================================================
	static GameObject CollIllustScene()
	{
		GameObject win = Window("IllustScene", true);
		// Saving: the FSM's screenshot state takes the picture (ScreenSave).
		Step(win.GetComponent<PlayMakerFSM>(), "screenshot", WinTime, "ScreenSave");
		win.AddComponent<AssetBundleLoader>();
		win.AddComponent<WebImageDownLoader>();
		illustscene view = win.AddComponent<illustscene>();
		GameObject image = Obj("Sprite_illust", win);
		view.Sprite_illust = image.AddComponent<SpriteRenderer>();
		win.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("Texture").Value = image;
		Button("Button_Illust", win, win, "showInterface");
		view.info_text1 = Child<UILabel>(win, "info_text1");
		view.info_text2 = Child<UILabel>(win, "info_text2");
		view.VoiceActor = Button("VoiceActor", win, win, "VoicePlayNow");
		view.VoiceActorName = Child<UILabel>(view.VoiceActor, "VoiceActorName");
		Button("Button_ReDownload", win, win, "Illust_ReDownload");
		Button("Button_Save", win, win, "takeIllust");
		view.Panel_Voice_Check = CollVoiceCheck(win, out view.Object_Voice_Check_bar);
		return win;
	}

	//============================================================================
	// Mandrake details
	//============================================================================
	static GameObject CollMandrakeDetail()
	{
		GameObject win = Window("MandrakeDetail", true);
		win.AddComponent<AssetBundleLoader>();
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
		d.obj_voice_actor = Button("obj_voice_actor", win, win, "VoicePlay");
		d.label_voice_actor = Child<UILabel>(d.obj_voice_actor, "label_voice_actor");
		Button("Button_VoiceHarvest", win, win, "VoiceHarvest");
		d.logo_image = Button("logo_image", win, win, "OpenLogoLink");
		Fsm(d.logo_image);
		d.m_UI_PostToSNSButtonGroup = new mandrakeDetail.PostTwitterButtonUIGroup();
		GameObject sns = Button("Button_SNS", win, win, "OnTouchPostSNS");
		d.m_UI_PostToSNSButtonGroup.m_Collider = sns.GetComponent<BoxCollider>();
		d.m_UI_PostToSNSButtonGroup.m_Sprite = sns.AddComponent<tk2dSlicedSprite>();
		d.sprite_twitter_check = Obj("sprite_twitter_check", sns);
		d.btn_play_animation = Button("btn_play_animation", win, win, "PlayAnimation");
		GameObject ani = Button("obj_play_animation", win, win, "TouchedChara");
		ani.AddComponent<tk2dSprite>();
		ani.AddComponent<tk2dSpriteAnimator>();
		d.obj_play_animation = Fsm(ani);
		Button("Button_CloseClip", ani, win, "CloseAniClip");
		d.Panel_Voice_Check = CollVoiceCheck(win, out d.Object_Voice_Check_bar);
		// Once closed, the window lets go of its mandrake's bundles.
		Step(win.GetComponent<PlayMakerFSM>(), "close_win", WinTime, "UnloadAsset");
		return win;
	}

	//============================================================================
	// Story reader (the tutorial builds its own copy with this)
	//============================================================================
	public static GameObject StoryPanel()
	{
		GameObject win = Window("Story_Panel");
		// The story fades in, then shows its first page; once closed, it lets go of its bundles and tells its opener.
		PlayMakerFSM fsm = win.GetComponent<PlayMakerFSM>();
		Step(fsm, "start_story", WinTime, "ShowStoryDetail");
		Step(fsm, "close_win", WinTime, "UnloadAsset");
		win.AddComponent<CheckLocalFile>();
		win.AddComponent<AssetBundleLoader>();
		Story_Panel story = win.AddComponent<Story_Panel>();
		story.Object_Title_title = Child<UILabel>(win, "Object_Title_title");
		story.Object_Button_Start_AleadyDownAsset = Button("Button_Start", win, win, "StartStory_AleadyDownAsset");
		story.Object_Button_Start_DownAsset = Button("Button_Start_Voice", win, win, "StartStory_DownAsset");
		story.Object_Button_Start_NotDownAsset = Button("Button_Start_NoVoice", win, win, "StartStory_NotDownAsset");

		story.Object_Story_BG = Child<tk2dSprite>(win, "Object_Story_BG");
		story.Object_Story_Mandrake_1 = Child<tk2dSprite>(win, "Object_Story_Mandrake_1");
		story.Object_Story_Mandrake_2 = Child<tk2dSprite>(win, "Object_Story_Mandrake_2");
		story.Object_Story_Mandrake_3 = Child<tk2dSprite>(win, "Object_Story_Mandrake_3");
		Fsm(story.Object_Story_Mandrake_1.gameObject);
		Fsm(story.Object_Story_Mandrake_2.gameObject);
		Fsm(story.Object_Story_Mandrake_3.gameObject);
		story.Object_Story_Panel = Button("Object_Story_Panel", win, win, "StoryNext");
		Fsm(story.Object_Story_Panel);
		story.Object_Story_Title = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Title");
		story.Object_Story_Name = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Name");
		story.Object_Story_Talk = Child<UILabel>(story.Object_Story_Panel, "Object_Story_Talk");
		Button("Button_Skip", win, win, "StorySkip");
		Button("Button_Close", win, win, "StoryClose");

		story.Object_Finish_Panel = Obj("Object_Finish_Panel", win);
		Fsm(story.Object_Finish_Panel);
		Button("Button_Finish", story.Object_Finish_Panel, win, "CloseWin");

		story.Panel_Voice_Check = CollVoiceCheck(win, out story.Object_Voice_Check_bar);
		Button("Button_Retry", story.Panel_Voice_Check, win, "UpdateForce_VoiceFiles");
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
		sub.btn_Start = Button("btn_Start", win, win, "OnClickStartStory");
		sub.btn_ContentPlay = Button("btn_ContentPlay", win, win, "OnClick_NextLine");
		sub.btn_ContentEnd = Button("btn_ContentEnd", win, win, "CloseWindow");
		Button("btn_Skip", win, win, "OnClick_Skip");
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
		GameObject win = Window("NewFind_Mandrake", true);
		// Its close ends in the rain it held back.
		Step(win.GetComponent<PlayMakerFSM>(), "close_win", WinTime, "AcceptRain");
		win.AddComponent<AssetBundleLoader>();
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
		find.TwitterCommitButton = Button("TwitterCommitButton", win, win, "OnTouchPostSNS");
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
