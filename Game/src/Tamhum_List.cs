using System;
using System.Collections.Generic;
using DG.Tweening;
using Syderex.CodeExtensions;
using UnityEngine;

/// <summary>
/// Screen listing one area's expeditions. Rows that can be started sort first, locked ones after,
/// and starting one spends currency, optionally brings friends, and schedules a reminder.
/// </summary>
public class Tamhum_List : MonoBehaviour
{
	public Syderex.OwlNGUIExtensions.OwlNGUIDynamicList ListController;

	public GameObject List_Grid;

	public UILabel Label_AreaTitle;

	public UILabel Label_AreaCount;

	public string select_tamhum_id;

	private int push_time;

	private string area_id;

	private List<Dictionary<string, string>> set_trueDB;

	private List<Dictionary<string, string>> set_falseDB;

	private Dictionary<int, Dictionary<string, string>> get_list;

	private List<Dictionary<string, string>> sort_DB;

	private Dictionary<string, string> m_db_SelectedExploringSlot;

	private List<string> LoadMandGroupList = new List<string>();

	private Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();

	private bool load_mix_check;

	private int load_group_index;

	private int load_group_count;

	private tk2dSpriteCollectionData LoadMixIconCol;

	private void Start()
	{
		msystem.Font_Reset(base.gameObject);
		ListController.OnListItemUpdated += SlotUpdateHandler;
		ListController.OnListInitialised += MyListInitialisedHandler;
	}

	private void OnDestroy()
	{
		ListController.OnListItemUpdated -= SlotUpdateHandler;
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}

	public void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	public void ShowWindow(string a_area_id)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		area_id = a_area_id;
	}

	private void MyListInitialisedHandler()
	{
		sort_DB = new List<Dictionary<string, string>>();
		set_trueDB = new List<Dictionary<string, string>>();
		set_falseDB = new List<Dictionary<string, string>>();
		// The result is keyed by row index; the removal list below depends on those keys running
		// from 0 to Count-1.
		get_list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "area_id", area_id);
		Label_AreaTitle.text = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tamhum_map", msystem.toLocalizingExtension("area_name"), area_id);
		List<int> list = new List<int>();
		// Indices to drop are collected first and removed in a second loop, because removing from
		// get_list inside this loop would shift Count and skip rows.
		for (int i = 0; i < get_list.Count; i++)
		{
			int num = get_list[i]["id"].ToInt();
			// In the exploration area only event-enabled rows are kept. Elsewhere a limit of "0"
			// row is hidden once LoadTamhumData reports it above zero.
			if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
			{
				if (!UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(num))
				{
					list.Add(i);
				}
			}
			else if (get_list[i]["limit"] == "0" && msystem.LoadTamhumData(num) > 0)
			{
				list.Add(i);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			get_list.Remove(list[j]);
		}
		foreach (KeyValuePair<int, Dictionary<string, string>> item in get_list)
		{
			// Rows whose "get" is not "1" never appear, whichever area this is.
			if (!(item.Value["get"] == "1"))
			{
				continue;
			}
			if (msystem.CheckJoGun(item.Value))
			{
				item.Value.Add("JoGun", "true");
				set_trueDB.Add(item.Value);
			}
			else
			{
				// The exploration area never shows locked rows, so set_falseDB stays empty there.
				if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
				{
					continue;
				}
				// Outside exploration, a locked row is listed only when its "event" is "1".
				if (item.Value["event"] == "1")
				{
					item.Value.Add("JoGun", "false");
					set_falseDB.Add(item.Value);
				}
			}
		}
		if (set_trueDB.Count > 0)
		{
			for (int k = 0; k < set_trueDB.Count; k++)
			{
				sort_DB.Add(set_trueDB[k]);
				string key = null;
				// An avatar row takes its icon from the player's own avatar. A mixed avatar
				// (m_type "2") gets no go_mand_group and is drawn from LoadMixIconCol instead.
				if (sort_DB[k]["go_mand_id"] == "avata")
				{
					Dictionary<string, string> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
					if (dictionary["m_type"] == "2")
					{
						key = "mix";
						load_mix_check = true;
					}
					else
					{
						key = msystem.GetMandrakeData(dictionary["m_type"], dictionary["m_id"])["group"];
						sort_DB[k].Add("go_mand_group", key);
					}
				}
				else
				{
					key = msystem.GetMandrakeData("0", sort_DB[k]["go_mand_id"])["group"];
					sort_DB[k].Add("go_mand_group", key);
				}
				// Each group is loaded only once, however many rows share it. "mix" is loaded
				// separately through load_mix_check.
				if (key != "mix" && !LoadMandGroupList.Contains(key))
				{
					LoadMandGroupList.Add(key);
				}
			}
		}
		// Captured before loading starts; LoadMandrakeIconGroup stops once load_group_index
		// reaches this count.
		load_group_count = LoadMandGroupList.Count;
		if (set_falseDB.Count > 0)
		{
			for (int l = 0; l < set_falseDB.Count; l++)
			{
				sort_DB.Add(set_falseDB[l]);
			}
		}
		// With nothing to show, the window closes straight away after an alert, and no bundles are
		// loaded.
		if (sort_DB.Count <= 0)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(478), msystem.TextLoad(3), 0);
			CloseWin();
		}
		else
		{
			// Reads as startable rows over all listed rows, e.g. 3 of 5.
			Label_AreaCount.text = string.Format(msystem.TextLoad(221), set_trueDB.Count, sort_DB.Count);
			LoadMandrakeIconGroup();
		}
	}

	/// <summary>
	/// Loads one bundle at a time. Each callback stores its collection, advances the index and
	/// calls back here, then the mix icon loads last before the list is filled.
	/// </summary>
	private void LoadMandrakeIconGroup()
	{
		if (load_group_index < load_group_count && LoadMandGroupList.Count > 0)
		{
			this.GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"icon_mand_group{LoadMandGroupList[load_group_index]}.unity3d", LoadMandrakeIcon);
		}
		else
		{
			CheckLoadMixIcon();
		}
	}

	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{LoadMandGroupList[load_group_index]}");
		LoadMandGroupCol.Add(LoadMandGroupList[load_group_index], value);
		// Unload(false) releases the bundle but keeps the collection just loaded, which the slots
		// still draw from.
		tmp_AssetBundle.Unload(false);
		load_group_index++;
		LoadMandrakeIconGroup();
	}

	private void CheckLoadMixIcon()
	{
		if (load_mix_check)
		{
			this.GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", GetAssetBundleIconMix);
		}
		else
		{
			SetListDB();
		}
	}

	private void GetAssetBundleIconMix(AssetBundle tmp_AssetBundle)
	{
		LoadMixIconCol = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		tmp_AssetBundle.Unload(false);
		SetListDB();
	}

	private void SetListDB()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		// When there are at least as many rows as pooled items, the list scrolls and only visible
		// items are filled now. Later items are filled through OnListItemUpdated.
		if (sort_DB.Count >= ListController.ListItems.Length)
		{
			if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
			{
				// Exploration rows are all startable here, so both counts match in that area.
				ListController.Capacity = set_trueDB.Count;
			}
			else
			{
				ListController.Capacity = sort_DB.Count;
			}
			ListController.RefreshListItems();
			for (int i = 0; i < ListController.Capacity; i++)
			{
				if (ListController.IsListItemVisible(i))
				{
					SlotUpdateHandler(ListController.GetListItemAt(i), i);
				}
			}
			return;
		}
		// With fewer rows than pooled items, spare items are hidden and scrolling is turned off.
		for (int j = 0; j < ListController.ListItems.Length; j++)
		{
			if (j < sort_DB.Count)
			{
				ListController.ListItems[j].SetActive(true);
				SlotUpdateHandler(ListController.GetListItemAt(j), j);
			}
			else
			{
				ListController.ListItems[j].SetActive(false);
			}
		}
		ListController.enabled = false;
	}

	/// <summary>
	/// Fills one pooled row; i indexes sort_DB. Every row read here must carry "JoGun", which only
	/// rows added in MyListInitialisedHandler have.
	/// </summary>
	private void SlotUpdateHandler(GameObject obj_list, int i)
	{
		obj_list.GetComponent<Tamhum_Slot>().list_check = sort_DB[i]["JoGun"];
		obj_list.GetComponent<Tamhum_Slot>().list_id = sort_DB[i]["id"];
		obj_list.transform.Find("Label_title").GetComponent<UILabel>().text = sort_DB[i][msystem.toLocalizingExtension("name")];
		obj_list.transform.Find("Label_reward").GetComponent<UILabel>().text = sort_DB[i][msystem.toLocalizingExtension("reward_text")].Replace("/n", Environment.NewLine);
		if (sort_DB[i]["go_mand_id"] == "avata")
		{
			obj_list.transform.Find("Label_text").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(267), WWW.UnEscapeURL(Memory.Instance.user_nick));
		}
		else
		{
			Dictionary<string, string> mandrakeData = msystem.GetMandrakeData("0", sort_DB[i]["go_mand_id"]);
			string text2 = $"{mandrakeData[msystem.toLocalizingExtension("character_title")]} {mandrakeData[msystem.toLocalizingExtension("character_name")]}";
			obj_list.transform.Find("Label_text").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(267), text2);
		}
		tk2dBaseSprite component = obj_list.transform.Find("Sprite_Mandrake").GetComponent<tk2dBaseSprite>();
		GameObject gameObject = obj_list.transform.Find("Button_Start").gameObject;
		// Only startable rows need the loaded icon collections. Locked rows use the shared lock
		// sprite.
		if (sort_DB[i]["JoGun"] == "true")
		{
			if (sort_DB[i]["go_mand_id"] == "avata")
			{
				Dictionary<string, string> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
				if (dictionary["m_type"] == "2")
				{
					component.SetSprite(LoadMixIconCol, msystem.LoadMandrakeSpriteName(dictionary["m_type"].ToInt(), dictionary["m_id"].ToInt()));
				}
				else
				{
					component.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(dictionary["m_type"].ToInt(), dictionary["m_id"].ToInt()));
				}
			}
			else
			{
				component.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(0, sort_DB[i]["go_mand_id"].ToInt()));
			}
			gameObject.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(219);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(231, 144, 156);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(255, 214, 221);
		}
		else
		{
			component.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_lock");
			gameObject.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(220);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(144, 144, 144);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(201, 201, 201);
		}
		GameObject gameObject2 = obj_list.transform.Find("Condition_Frame").gameObject;
		tk2dBaseSprite component2 = gameObject2.transform.Find("Icon_price").GetComponent<tk2dBaseSprite>();
		component2.SetSprite(msystem.GetIconFromPriceType(sort_DB[i]["start_price_type"]));
		// The shown price goes through the same badge adjustment as the charge sent to the server,
		// so the label matches what is spent.
		gameObject2.transform.Find("Label_price").GetComponent<tk2dTextMesh>().text = Equip_Skill.GetTamhumPrice(sort_DB[i]["start_price_type"], sort_DB[i]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge).ToString();
		gameObject2.transform.Find("Label_friend").GetComponent<tk2dTextMesh>().text = sort_DB[i]["friend"];
		LocalizingImage component3 = gameObject2.transform.Find("Icon_time").GetComponent<LocalizingImage>();
		// Times are in minutes. Above 60 they are shown in hours rounded up, e.g. 61 gives 2 and
		// 120 gives 2, while exactly 60 still shows as 60 minutes.
		if (sort_DB[i]["time"].ToInt() > 60)
		{
			int num = Mathf.CeilToInt((float)sort_DB[i]["time"].ToInt() / 60f);
			gameObject2.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = num.ToString();
			component3.ResetLocalizingImage("UI_time_h");
		}
		else
		{
			gameObject2.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = sort_DB[i]["time"];
			component3.ResetLocalizingImage("UI_time_m");
		}
	}

	private void Fail_Connect(int result, string message)
	{
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}

	/// <summary>
	/// Called by name through the "SetFriendList" string given in SelectFriendToTripTogether, so
	/// renaming it breaks the friend picker silently. An empty pick starts the trip alone.
	/// </summary>
	private void SetFriendList(List<Dictionary<string, string>> GetList)
	{
		if (GetList.Count == 0)
		{
			StartExploreNoneFriend();
		}
		else
		{
			StartExplore(GetList);
		}
	}

	private void TamhumStartResult(RequestStartExploreResult result)
	{
		if (result.result == 0)
		{
			// A trip cut to zero minutes schedules no reminder. push_time is in seconds, set just
			// before the request.
			if (Load.LoadBool("SET_PUSH") && push_time > 0)
			{
				SA.CrossPlatform.Notifications.UM_Notification notification = new SA.CrossPlatform.Notifications.UM_Notification();
				notification.SetTitle(msystem.TextLoad(294));
				notification.SetBody(msystem.TextLoad(295));
				notification.SetSmallIconName("push_icon.png");
				SA.CrossPlatform.Notifications.UM_NotificationCenter.Client.AddNotificationRequest(new SA.CrossPlatform.Notifications.UM_NotificationRequest(1, notification, new SA.CrossPlatform.Notifications.UM_TimeIntervalNotificationTrigger(push_time)), delegate(SA.Foundation.Templates.SA_Result response)
				{
					if (response.IsSucceeded)
					{
						Storage.Save("PUSHID", Memory.Instance.Push_ID);
					}
					else
					{
						Debug.Log(response.Error.FullMessage);
					}
				});
			}
			// Account changes are applied only after the server accepts. The amounts spent come
			// from the server's reply, not the values sent.
			UnDisposableObjectsManager.m_EventManager.RemoveEvent(EventManager.TYPE.Explore, result.event_key);
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			msystem.ChangeUserData(1, result.use_money, false);
			msystem.ChangeUserData(2, result.use_star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(235), msystem.TextLoad(3), 0);
			GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
			CloseWin();
		}
		else
		{
			Fail_Connect(0, "error");
		}
	}

	/// <summary>
	/// Checks run in this order: affordability first, then whether the row allows friends. Only
	/// then does it start directly or open the friend picker.
	/// </summary>
	public void StartTamhum(Dictionary<string, string> getDB)
	{
		m_db_SelectedExploringSlot = getDB;
		select_tamhum_id = getDB["id"];
		string groupID = GetGroupID();
		if (HaveIProperCondition())
		{
			if (CanIExploreWithMyFriends())
			{
				SelectFriendToTripTogether(groupID);
			}
			else
			{
				StartExploreNoneFriend();
			}
		}
		else
		{
			GoToShopFirst();
		}
	}

	private void StartExploreNoneFriend()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", select_tamhum_id);
		string url = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("user_key", Memory.Instance.userkey);
		dictionary2.Add("uuid", Memory.Instance.uuid);
		dictionary2.Add("explore_id", dictionary[0]["id"]);
		int value = Equip_Skill.GetTamhumPrice(dictionary[0]["start_price_type"], dictionary[0]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		// Price type "1" is charged as money; any other type is charged as stars.
		if (dictionary[0]["start_price_type"] == "1")
		{
			dictionary2.Add("use_money", value.ToString());
			dictionary2.Add("use_star", "0");
		}
		else
		{
			dictionary2.Add("use_money", "0");
			dictionary2.Add("use_star", value.ToString());
		}
		Veltalor.DebuggingUtility.Log(dictionary[0]["limit"]);
		dictionary2.Add("is_unlimited_type", dictionary[0]["limit"]);
		if (dictionary[0]["reward_type"] == "-")
		{
			dictionary2.Add("reward_item_type", "0");
			dictionary2.Add("reward_item_id", "0");
			dictionary2.Add("reward_item_count", "0");
		}
		else
		{
			dictionary2.Add("reward_item_type", dictionary[0]["reward_type"]);
			dictionary2.Add("reward_item_id", dictionary[0]["reward_id"]);
			dictionary2.Add("reward_item_count", dictionary[0]["reward_count"]);
		}
		// The avatar's time bonus shortens the trip, clamped at zero. For example, 90 minutes
		// minus 20 gives 70 minutes, which is 4200 seconds.
		int num2 = dictionary[0]["time"].ToInt() - msystem.GetMyAvataTime();
		if (num2 < 0)
		{
			num2 = 0;
		}
		push_time = num2 * 60;
		dictionary2.Add("explore_deltatime_second", (num2 * 60).ToString());
		// Without friends, every friend slot is still sent, filled with "0".
		dictionary2.Add("user_key_friend_1", "0");
		dictionary2.Add("user_avata_friend_1", "0");
		dictionary2.Add("user_key_friend_2", "0");
		dictionary2.Add("user_avata_friend_2", "0");
		dictionary2.Add("user_key_friend_3", "0");
		dictionary2.Add("user_avata_friend_3", "0");
		dictionary2.Add("user_key_friend_4", "0");
		dictionary2.Add("user_avata_friend_4", "0");
		dictionary2.Add("user_key_none_friend", "0");
		dictionary2.Add("user_avata_none_friend", "0");
		Veltalor.DebuggingUtility.Log(select_tamhum_id.ToString());
		if (UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(select_tamhum_id.ToInt()))
		{
			dictionary2.Add("event_key", UnDisposableObjectsManager.m_EventManager.GetEventKey_Explore(select_tamhum_id.ToInt()).ToString());
		}
		else
		{
			dictionary2.Add("event_key", "0");
		}
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(url, dictionary2, TamhumStartResult, Fail_Connect);
	}

	private void StartExplore(List<Dictionary<string, string>> GetList)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", select_tamhum_id);
		string url = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("user_key", Memory.Instance.userkey);
		dictionary2.Add("uuid", Memory.Instance.uuid);
		dictionary2.Add("explore_id", dictionary[0]["id"]);
		int value = Equip_Skill.GetTamhumPrice(dictionary[0]["start_price_type"], dictionary[0]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		if (dictionary[0]["start_price_type"] == "1")
		{
			dictionary2.Add("use_money", value.ToString());
			dictionary2.Add("use_star", "0");
		}
		else
		{
			dictionary2.Add("use_money", "0");
			dictionary2.Add("use_star", value.ToString());
		}
		dictionary2.Add("is_unlimited_type", dictionary[0]["limit"]);
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		string value2 = "0";
		string value3 = "0";
		int num2 = msystem.GetMyAvataTime();
		// Always fills exactly four friend slots, padding with zero entries. Friends past the
		// fourth in GetList are ignored.
		for (int i = 0; i < 4; i++)
		{
			Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
			dictionary3.Add("friend_key", "0");
			dictionary3.Add("avata_id", "0");
			dictionary3.Add("reduce_time", "0");
			dictionary3.Add("choochun", "0");
			if (i < GetList.Count)
			{
				// A choochun friend goes into the none_friend fields instead of a slot, and its
				// slot gets a zero placeholder. If several are picked, only the last one is kept.
				if (GetList[i]["choochun"] == "1")
				{
					value2 = GetList[i]["friend_key"];
					value3 = GetList[i]["avata_id"];
					// The choochun friend's reduction is added here once; its placeholder adds 0
					// in the loop below.
					num2 += GetList[i]["reduce_time"].ToInt();
					list.Add(dictionary3);
				}
				else
				{
					list.Add(GetList[i]);
				}
			}
			else
			{
				list.Add(dictionary3);
			}
		}
		dictionary2.Add("user_key_none_friend", value2);
		dictionary2.Add("user_avata_none_friend", value3);
		for (int j = 0; j < list.Count; j++)
		{
			num2 += list[j]["reduce_time"].ToInt();
			dictionary2.Add($"user_key_friend_{j + 1}", list[j]["friend_key"]);
			dictionary2.Add($"user_avata_friend_{j + 1}", list[j]["avata_id"]);
		}
		// Total reduction is the avatar's time plus every friend's reduce_time, e.g. 120 - (10 +
		// 3*15) = 65 minutes, clamped at zero.
		int num3 = dictionary[0]["time"].ToInt() - num2;
		if (num3 < 0)
		{
			num3 = 0;
		}
		push_time = num3 * 60;
		dictionary2.Add("explore_deltatime_second", (num3 * 60).ToString());
		if (dictionary[0]["reward_type"] == "-")
		{
			dictionary2.Add("reward_item_type", "0");
			dictionary2.Add("reward_item_id", "0");
			dictionary2.Add("reward_item_count", "0");
		}
		else
		{
			dictionary2.Add("reward_item_type", dictionary[0]["reward_type"]);
			dictionary2.Add("reward_item_id", dictionary[0]["reward_id"]);
			dictionary2.Add("reward_item_count", dictionary[0]["reward_count"]);
		}
		Veltalor.DebuggingUtility.Log(select_tamhum_id.ToString());
		if (UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(select_tamhum_id.ToInt()))
		{
			dictionary2.Add("event_key", UnDisposableObjectsManager.m_EventManager.GetEventKey_Explore(select_tamhum_id.ToInt()).ToString());
		}
		else
		{
			dictionary2.Add("event_key", "0");
		}
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(url, dictionary2, TamhumStartResult, Fail_Connect);
	}

	private string GetGroupID()
	{
		if (m_db_SelectedExploringSlot["go_mand_id"] == "avata")
		{
			// Avatar rows pass group "0" to the friend picker.
			return "0";
		}
		return msystem.GetMandrakeData("0", m_db_SelectedExploringSlot["go_mand_id"])["group"];
	}

	private bool HaveIProperCondition()
	{
		int num = Equip_Skill.GetTamhumPrice(m_db_SelectedExploringSlot["start_price_type"], m_db_SelectedExploringSlot["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		// LoadUserData is indexed by price type, so the type must be a valid index into it.
		if (msystem.LoadUserData()[m_db_SelectedExploringSlot["start_price_type"].ToInt()] >= num)
		{
			return true;
		}
		return false;
	}

	private bool CanIExploreWithMyFriends()
	{
		// A friend value of "-" or "0" means the row allows no friends.
		if (m_db_SelectedExploringSlot["friend"] == "-" || m_db_SelectedExploringSlot["friend"] == "0")
		{
			return false;
		}
		return true;
	}

	private void SelectFriendToTripTogether(string get_group_id)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().SelectFriend(get_group_id, m_db_SelectedExploringSlot["id"], m_db_SelectedExploringSlot["time"], base.gameObject, m_db_SelectedExploringSlot["friend"].ToInt(), 1, "SetFriendList");
	}

	private void GoToShopFirst()
	{
		// The shop prompt text id is 30 plus the price type, and the shop opens on that currency.
		GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(m_db_SelectedExploringSlot["start_price_type"].ToInt() + 30), msystem.TextLoad(3), m_db_SelectedExploringSlot["start_price_type"].ToInt());
	}
}
