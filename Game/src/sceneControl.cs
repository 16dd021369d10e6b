using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Syderex.CodeExtensions;

/// <summary>
/// Window controller of the main and tutorial scenes, on the "sceneControl" object. Each Open_*
/// makes its window from the prefab field of the same name, registers it with the back key
/// layers and calls the window's entry method. One window of a kind is open at a time; CloseAllWin
/// closes every window opened here but the new-find pop-up. It also keeps the garden's pots and
/// cool-times in step.
/// </summary>
public class sceneControl : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	// Garden effects (Garden_Harvest)
	public GameObject obj_FlowerWaitFx;
	public GameObject obj_FlowerJabchoFx;

	// Window prefabs, named as their instances are looked up ("<name>(Clone)")
	public GameObject prefab_Account_Main;
	public GameObject prefab_CollectionBook_Illust;
	public GameObject prefab_CollectionBook_Mandrake;
	public GameObject prefab_CollectionBook_Story;
	public GameObject prefab_CollectionReward_Panel;
	public GameObject prefab_Combine_Info;
	public GameObject prefab_Combine_Inven;
	public GameObject prefab_Combine_Main;
	public GameObject prefab_Combine_Mate_Combine;
	public GameObject prefab_Combine_Mate_Sell;
	public GameObject prefab_Daily_Reward;
	public GameObject prefab_Friend_ChangeBadge;
	public GameObject prefab_Friend_ChangeEmoticon;
	public GameObject prefab_Friend_Edit;
	public GameObject prefab_Friend_Find;
	public GameObject prefab_Friend_List;
	public GameObject prefab_Friend_Request;
	public GameObject prefab_GardenBG_List;
	public GameObject prefab_GardenBG_Prev;
	public GameObject prefab_GardenDorongInfo;
	public GameObject prefab_Garden_Flower_info;
	public GameObject prefab_Garden_item_info;
	public GameObject prefab_Garden_Pot_List;
	public GameObject prefab_Garden_Pot_info;
	public GameObject prefab_House_EditPanel;
	public GameObject prefab_House_Info;
	public GameObject prefab_House_Info_Mix;
	public GameObject prefab_House_Panel;
	public GameObject prefab_House_Panel_Mix;
	public GameObject prefab_IllustScene;
	public GameObject prefab_Mail_Main;
	public GameObject prefab_MandrakeDetail;
	public GameObject prefab_Menu_ChangePass;
	public GameObject prefab_Menu_Config;
	public GameObject prefab_Menu_Help;
	public GameObject prefab_Menu_Panel;
	public GameObject prefab_Menu_Staff;
	public GameObject prefab_NewFind_Mandrake;
	public GameObject prefab_Notice;
	public GameObject prefab_Share_Url;
	public GameObject prefab_Shop_Moonbangoo;
	public GameObject prefab_Shop_PotList;
	public GameObject prefab_Shop_Store;
	public GameObject prefab_Story_Panel;
	public GameObject prefab_Story_SubStory;
	public GameObject prefab_Tamhum_Gogo;
	public GameObject prefab_Tamhum_Goguma_Result;
	public GameObject prefab_Tamhum_List;
	public GameObject prefab_Tamhum_Main;

	// Window depth: screens, windows opened from them, pop-ups, full-screen viewers
	const float Z_SCREEN = 0f;
	const float Z_WINDOW = -10f;
	const float Z_POPUP = -20f;
	const float Z_VIEWER = -50f;

	Dictionary<GameObject, GameObject> open_windows = new Dictionary<GameObject, GameObject>();

	//============================================================================
	// Start
	//============================================================================
	void Start()
	{
		// The ad services (Unity Ads, Tapjoy) the garden's Dorong and the free-star offer wall use.
		ADsManager.Instance.Initialize();
		// The running events: event seeds in the seed list, event expeditions.
		UnDisposableObjectsManager.m_EventManager.GetEventListFromServer();

		Show_PotInfo();

		if (GetComponent<assetbundleControl>() != null)
		{
			GetComponent<assetbundleControl>().SetAssetBundleFx();
		}

		// The login reward of the day, once per session.
		if (prefab_Daily_Reward != null && Memory.Instance.DRewardRecv == 0)
		{
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add("user_key", Memory.Instance.userkey);
			parameter.Add("uuid", Memory.Instance.uuid);
			UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<LoginRewardStateResponse>(Memory.Instance.serverUrl + "/ajax_GetLoginRewardState.aspx", parameter, Open_DailyReward, (result, message) => Debug.Log("GetLoginRewardState : " + result + " / " + message));
		}
	}

	/// <summary>
	/// The rewards of db_login_reward by day, and the server's login day to claim.
	/// </summary>
	void Open_DailyReward(LoginRewardStateResponse result)
	{
		if (result.result != 0)
			return;

		Memory.Instance.DDayCount = result.rewardLoginDay;
		Memory.Instance.DailyRewardResult = new Dictionary<int, Dictionary<string, string>>();
		for (int i = 0; i < OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDBDataCount("db_login_reward"); i++)
		{
			Memory.Instance.DailyRewardResult.Add(i, OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataRow("db_login_reward", i.ToString()));
		}
		GameObject win = OpenWindow(prefab_Daily_Reward, Z_POPUP, false);
		win.GetComponent<daily_reward_main>().StartWindow(Memory.Instance.DailyRewardResult);
	}

	//============================================================================
	// Window handling
	//============================================================================
	/// <summary>
	/// Makes the window; an open one of the same kind is closed first. Windows that register
	/// their own back-key layer, and the screens the bottom menu switches, pass set_layer false.
	/// </summary>
	GameObject OpenWindow(GameObject prefab, float z, bool set_layer = true)
	{
		GameObject old_win;
		if (open_windows.TryGetValue(prefab, out old_win))
		{
			CloseWindow(old_win);
		}

		GameObject win = (GameObject)Instantiate(prefab, new Vector3(0, 0, z), Quaternion.identity);
		open_windows[prefab] = win;
		if (set_layer)
		{
			android_backkey.Set_Layer(win);
		}
		return win;
	}

	void CloseWindow(GameObject win)
	{
		if (win == null)
			return;

		if (Memory.Instance.UI_Layer_1 == win) Memory.Instance.UI_Layer_1 = null;
		if (Memory.Instance.UI_Layer_2 == win) Memory.Instance.UI_Layer_2 = null;
		if (Memory.Instance.UI_Layer_3 == win) Memory.Instance.UI_Layer_3 = null;
		// Inactive at once, so a Find in this frame no longer sees it.
		win.SetActive(false);
		Destroy(win);
	}

	public void CloseAllWin()
	{
		// The new-find pop-up stays: its AcceptRain closes it.
		foreach (GameObject prefab in new List<GameObject>(open_windows.Keys))
		{
			if (prefab == prefab_NewFind_Mandrake)
				continue;
			CloseWindow(open_windows[prefab]);
			open_windows.Remove(prefab);
		}
	}

	public void Close_DailyReward()
	{
		GameObject win;
		if (open_windows.TryGetValue(prefab_Daily_Reward, out win))
		{
			CloseWindow(win);
			open_windows.Remove(prefab_Daily_Reward);
		}
		Memory.Instance.DailyRewardResult = null;
	}

	//============================================================================
	// Garden
	//============================================================================
	/// <summary>
	/// Shows the pots of the open pot slots: an owned pot (it has a cool-time record) reads its
	/// state again, an unowned one shows its buy button.
	/// </summary>
	public void Show_PotInfo()
	{
		Garden_Pot_panel pot_panel = FindObjectOfType<Garden_Pot_panel>();
		if (pot_panel == null)
			return;

		for (int i = 1; i <= 6; i++)
		{
			bool slot_open = msystem.SettingLoad(string.Format("pot{0}_system_open", i)) == "1";
			bool owned = msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null;

			pot_panel.Pot_System_List[i - 1].SetActive(slot_open);
			pot_panel.Pot_System_List_Buy[i - 1].SetActive(slot_open && !owned);
			if (slot_open)
			{
				pot_panel.Pot_System_List[i - 1].GetComponent<Garden_Pot>().StartCheck();
			}
		}
	}

	/// <summary>
	/// Reads every cool-time again from the server (after a failed planting or sprinkler call)
	/// and shows the pots with it.
	/// </summary>
	public void SyncCooltimeData()
	{
		string targeturl = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";
		Dictionary<string, string> reqDataDic = new Dictionary<string, string>();
		reqDataDic.Add("UUID", Memory.Instance.uuid);
		reqDataDic.Add("user_key", Memory.Instance.userkey);

		HttpRequester requester = GetComponent<HttpRequester>();
		if (requester == null)
		{
			requester = gameObject.AddComponent<HttpRequester>();
		}
		requester.Request_Form(targeturl, reqDataDic, LoadCooltimeData, Fail_CooltimeData);
	}

	void LoadCooltimeData(XmlDocument xmldata)
	{
		XmlNodeList cooltimedatalist = xmldata.SelectNodes("//row");
		for (int i = 0; i < cooltimedatalist.Count; i++)
		{
			string tempID = cooltimedatalist.Item(i).Attributes.GetNamedItem("id").Value;
			string tempendtime = cooltimedatalist.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
			string tempresttime = cooltimedatalist.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
			string tempitem = cooltimedatalist.Item(i).Attributes.GetNamedItem("item_id").Value;

			msystem.SaveCoolTimeFromServer(tempID.ToInt(), tempresttime, tempendtime, tempitem);
		}
		Show_PotInfo();
	}

	void Fail_CooltimeData()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	// Main screen shown again: the top bar counts.
	public void CheckMandrakeCount()
	{
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
	}

	// Main screen shown again: background and music by the time of day.
	public void CheckDayNight()
	{
		GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().ChangeBackground();
	}

	// Main screen shown again (after an expedition screen): the pots read their state again.
	public void CheckGardenTamhum()
	{
		Show_PotInfo();
	}

	public void Open_FlowerInfo(GameObject flower, int flower_id)
	{
		OpenWindow(prefab_Garden_Flower_info, Z_POPUP).GetComponent<Garden_Flower_info>().ShowFlowerInfo(flower, flower_id);
	}

	public void Open_Garden_PotInfo(int pot_id)
	{
		OpenWindow(prefab_Garden_Pot_info, Z_POPUP, false).GetComponent<Garden_Pot_info>().ShowWindow(pot_id);
	}

	public void Open_Garden_PotChange(string pot_id, string sprite_name)
	{
		OpenWindow(prefab_Garden_Pot_List, Z_POPUP).GetComponent<Garden_Pot_List>().ShowWin(pot_id, sprite_name);
	}

	public void Open_Garden_ItemInfo(GameObject item, int item_id)
	{
		OpenWindow(prefab_Garden_item_info, Z_POPUP).GetComponent<Garden_item_info>().ShowWindow(item, item_id);
	}

	public void Open_Garden_DorongInfo()
	{
		OpenWindow(prefab_GardenDorongInfo, Z_POPUP).GetComponent<Garden_DorongInfo>().ShowDorongInfo();
	}

	public void Open_GardenBG_Change()
	{
		OpenWindow(prefab_GardenBG_List, Z_SCREEN).GetComponent<GardenBG_List>().ShowWin();
	}

	// preview_type 0: a background, 1: a table.
	public void Open_GardenItem_Prev(string item_id, string item_name, int preview_type)
	{
		GardenBG_Prev prev = OpenWindow(prefab_GardenBG_Prev, Z_POPUP).GetComponent<GardenBG_Prev>();
		if (preview_type == 0)
			prev.ShowPrevGardenBG(item_id, item_name);
		else
			prev.ShowPrevGardenTable(item_id, item_name);
	}

	public void Open_Shop_PotList(int pot_id)
	{
		OpenWindow(prefab_Shop_PotList, Z_WINDOW).GetComponent<Shop_PotList_Main>().ShowWindow(pot_id);
	}

	//============================================================================
	// Shops
	//============================================================================
	public void Open_Shop_Store(int categori)
	{
		OpenWindow(prefab_Shop_Store, Z_WINDOW).GetComponent<Shop_Store_Main>().ShowList(categori);
	}

	public void Open_ShopMoonBanGoo(int categori, UnityEngine.Object asset_clip)
	{
		OpenWindow(prefab_Shop_Moonbangoo, Z_WINDOW).GetComponent<Shop_Moonbangoo>().InitMoonBanGoo(categori, asset_clip);
	}

	// Share_Url starts itself.
	public void Open_ShopShareUrl_Invite()
	{
		OpenWindow(prefab_Share_Url, Z_WINDOW);
	}

	//============================================================================
	// Finds and rewards
	//============================================================================
	// mand_type 2 is a mixed mandrake.
	public void Open_NewFind(int mand_type, int mand_id, int info_type)
	{
		NewFind_Mandrake find = OpenWindow(prefab_NewFind_Mandrake, Z_VIEWER).GetComponent<NewFind_Mandrake>();
		if (mand_type == 2)
			find.ShowMandrakeMix(mand_type, mand_id, info_type);
		else
			find.ShowMandrake(mand_type, mand_id, info_type);
	}

	/// <summary>
	/// "mail_mandrake": a mandrake received (the third value is its type); anything else is an
	/// item kind with its count.
	/// </summary>
	public void Open_NewFindItem(string item_type, string item_id, string value)
	{
		NewFind_Mandrake find = OpenWindow(prefab_NewFind_Mandrake, Z_VIEWER).GetComponent<NewFind_Mandrake>();
		if (item_type == "mail_mandrake")
			find.ShowMandrakeMail(item_type, item_id, value);
		else
			find.ShowGetItem(item_type, item_id, value);
	}

	//============================================================================
	// Combine
	//============================================================================
	public void Open_Combine_Main()
	{
		OpenWindow(prefab_Combine_Main, Z_SCREEN, false).GetComponent<combine_main>().ShowCombineMain();
	}

	public void Open_Combine_Info(string item_id)
	{
		OpenWindow(prefab_Combine_Info, Z_POPUP).GetComponent<combine_info>().ShowCombineInfo(item_id);
	}

	public void Open_Combine_Inven()
	{
		OpenWindow(prefab_Combine_Inven, Z_WINDOW).GetComponent<combine_inven>().ShowMaterialInven();
	}

	public void Open_Material_Combine(string material_id)
	{
		OpenWindow(prefab_Combine_Mate_Combine, Z_POPUP).GetComponent<combine_mate_combine>().ShowMaterialCombine(material_id);
	}

	public void Open_Material_Sell(string material_id)
	{
		OpenWindow(prefab_Combine_Mate_Sell, Z_POPUP).GetComponent<combine_mate_sell>().ShowMaterialSell(material_id);
	}

	//============================================================================
	// Exploration
	//============================================================================
	public void Open_Tamhum_Main()
	{
		OpenWindow(prefab_Tamhum_Main, Z_SCREEN, false).GetComponent<Tamhum_Main>().ShowWindow();
	}

	public void Open_Tamhum_List(string area_id)
	{
		OpenWindow(prefab_Tamhum_List, Z_WINDOW).GetComponent<Tamhum_List>().ShowWindow(area_id);
	}

	public void Open_Tamhum_Gogo(GetRunningExploreResult result)
	{
		OpenWindow(prefab_Tamhum_Gogo, Z_WINDOW).GetComponent<Tamhum_Gogo>().ShowWindow(result);
	}

	public void Open_Tamhum_Goguma_Result(List<Dictionary<string, string>> move_direction, int select_id, int move_count, List<string> box_pos, List<string> box_item, List<Dictionary<string, string>> equip_skill_box)
	{
		OpenWindow(prefab_Tamhum_Goguma_Result, Z_VIEWER).GetComponent<Tamhum_goguma_result>().ShowWindow(move_direction, select_id, move_count, box_pos, box_item, equip_skill_box);
	}

	//============================================================================
	// Town
	//============================================================================
	public void Open_House_Main()
	{
		OpenWindow(prefab_House_Panel, Z_SCREEN, false).GetComponent<House_Panel>().ShowHouse();
	}

	public void Open_House_Mix()
	{
		OpenWindow(prefab_House_Panel_Mix, Z_WINDOW).GetComponent<House_Panel_Mix>().ShowHouseMix();
	}

	public void Open_HouseEditPanel()
	{
		OpenWindow(prefab_House_EditPanel, Z_WINDOW).GetComponent<House_EditPanel>().ShowHouseEditPanel();
	}

	public void Open_HouseInfo(GameObject focus, string group_id)
	{
		OpenWindow(prefab_House_Info, Z_POPUP).GetComponent<House_Info>().ShowHouseInfo(focus, group_id);
	}

	public void Open_HouseInfoMix(GameObject focus, string block_id)
	{
		OpenWindow(prefab_House_Info_Mix, Z_POPUP).GetComponent<House_Info_Mix>().ShowHouseInfoMix(focus, block_id);
	}

	//============================================================================
	// Collection books, stories and viewers
	//============================================================================
	// return_obj/send_msg: picker mode, the chosen id is sent back.
	public void Open_CollectionBook_Mand(string cate, GameObject return_obj, string send_msg)
	{
		OpenWindow(prefab_CollectionBook_Mandrake, Z_WINDOW).GetComponent<CollectionBook_Mandrake>().ShowCollectionList_Mandrake(cate, return_obj, send_msg);
	}

	public void Open_CollectionBook_Illust(GameObject return_obj, string send_msg)
	{
		OpenWindow(prefab_CollectionBook_Illust, Z_WINDOW).GetComponent<CollectionBook_Illust>().ShowCollectionList_Illust(return_obj, send_msg);
	}

	public void Open_CollectionBook_Story(string cate)
	{
		OpenWindow(prefab_CollectionBook_Story, Z_WINDOW).GetComponent<CollectionBook_Story>().ShowCollectionList_Story(cate);
	}

	public void Open_CollectionReward_Panel(string cate)
	{
		OpenWindow(prefab_CollectionReward_Panel, Z_WINDOW).GetComponent<CollectionReward_Panel>().ShowCollectionReward(cate);
	}

	public void Open_StoryPanel(int story_id, int after_illust_id, bool illust_first)
	{
		OpenWindow(prefab_Story_Panel, Z_VIEWER).GetComponent<Story_Panel>().ShowStory(story_id, after_illust_id, illust_first);
	}

	public void Open_SubStory(string sub_story_id, tk2dSpriteCollectionData mand_col)
	{
		OpenWindow(prefab_Story_SubStory, Z_VIEWER).GetComponent<Story_SubStory>().ShowSubStory(sub_story_id, mand_col);
	}

	public void Open_DetailIllustPanel(string illust_id, bool illust_first)
	{
		OpenWindow(prefab_IllustScene, Z_VIEWER).GetComponent<illustscene>().IllustViewStart(illust_id, illust_first);
	}

	public void Open_DetailMandrakePanel(int mandrake_type, int mandrake_id)
	{
		OpenWindow(prefab_MandrakeDetail, Z_VIEWER).GetComponent<mandrakeDetail>().ViewMandrakeStart(mandrake_type, mandrake_id);
	}

	//============================================================================
	// Friends and mail
	//============================================================================
	public void Open_Friend_Panel()
	{
		OpenWindow(prefab_Friend_List, Z_SCREEN, false).GetComponent<Friend_GetList>().ShowList();
	}

	public void Open_FriendFind_Panel()
	{
		OpenWindow(prefab_Friend_Find, Z_WINDOW).GetComponent<Friend_Find>().ShowFindFriend();
	}

	public void Open_FriendRequest_Panel()
	{
		OpenWindow(prefab_Friend_Request, Z_WINDOW).GetComponent<Friend_Request>().ShowRequestFriend();
	}

	public void Open_FriendEdit_Panel()
	{
		OpenWindow(prefab_Friend_Edit, Z_WINDOW).GetComponent<Friend_Edit>().ShowWindow();
	}

	public void Open_FriendChangeBadge(UnityEngine.Object asset_clip)
	{
		OpenWindow(prefab_Friend_ChangeBadge, Z_WINDOW).GetComponent<Friend_ChangeBadge>().ShowList(asset_clip);
	}

	public void Open_FriendChangeEmoticon(UnityEngine.Object asset_clip)
	{
		OpenWindow(prefab_Friend_ChangeEmoticon, Z_WINDOW).GetComponent<Friend_ChangeEmoticon>().ShowList(asset_clip);
	}

	public void Open_Mail_List()
	{
		OpenWindow(prefab_Mail_Main, Z_WINDOW).GetComponent<mail_main>().ShowList();
	}

	//============================================================================
	// Menu
	//============================================================================
	public void Open_Menu_Panel()
	{
		OpenWindow(prefab_Menu_Panel, Z_SCREEN, false).GetComponent<Menu_Panel>().ShowMenu();
	}

	public void Open_GameOption()
	{
		OpenWindow(prefab_Menu_Config, Z_WINDOW).GetComponent<Menu_Config>().ShowConfig();
	}

	public void Open_GameHelp()
	{
		OpenWindow(prefab_Menu_Help, Z_WINDOW).GetComponent<Menu_Help>().ShowHelp();
	}

	// Menu_Staff starts itself.
	public void Open_WhoMakedGame()
	{
		OpenWindow(prefab_Menu_Staff, Z_POPUP);
	}

	public void Open_ChangePass(string question)
	{
		OpenWindow(prefab_Menu_ChangePass, Z_POPUP).GetComponent<Menu_ChangePass>().ShowWindow(question);
	}

	// Account_Main takes the back-key layer itself.
	public void Open_RegistAccount()
	{
		OpenWindow(prefab_Account_Main, Z_POPUP, false).GetComponent<Account_Main>().ShowWindow("menu");
	}

	// The notices without the "not today" toggle; title_notice takes the back-key layer itself.
	public void Open_InGameNotice()
	{
		OpenWindow(prefab_Notice, Z_POPUP, false).GetComponent<title_notice>().ViewStart(1);
	}

	/// <summary>
	/// Opens a mail to the support address (setting question_send_email) carrying the player's
	/// service key.
	/// </summary>
	public void Open_SendEmail()
	{
		string body = System.Uri.EscapeDataString(string.Format("svkey : {0}", Memory.Instance.svkey));
		Application.OpenURL(string.Format("mailto:{0}?body={1}", msystem.SettingLoad("question_send_email"), body));
	}
}
