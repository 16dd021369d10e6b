/*
 * Builds the scrolling list of explorations for one area and sends the server request that starts
 * the one the player picks. ShowWindow stores the area and shows loading. When the list controller
 * reports it is initialised, the rows are filtered and split into unlocked and locked groups. The
 * icon atlases that unlocked rows need are then loaded one bundle at a time before SetListDB fills
 * the slots. SlotUpdateHandler draws each slot from sort_DB. StartTamhum checks the price,
 * optionally asks for friends, and hands off to one of two request builders whose reply goes to
 * TamhumStartResult.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Syderex.CodeExtensions;
using UnityEngine;

public class Tamhum_List : MonoBehaviour
{
	public Syderex.OwlNGUIExtensions.OwlNGUIDynamicList ListController;

	public GameObject List_Grid;

	public UILabel Label_AreaTitle;

	public UILabel Label_AreaCount;

	/// <summary>
	/// Id of the row last passed to StartTamhum; both request builders look the row up again by
	/// this id.
	/// </summary>
	public string select_tamhum_id;

	/// <summary>
	/// Exploration length in seconds, set by the request builders; TamhumStartResult schedules a
	/// notification only when it is above zero.
	/// </summary>
	private int push_time;

	private string area_id;

	/// <summary>
	/// Rows that passed CheckJoGun, each tagged with JoGun "true".
	/// </summary>
	private List<Dictionary<string, string>> set_trueDB;

	/// <summary>
	/// Locked rows tagged with JoGun "false"; they are kept only outside the exploration area and
	/// only when their event column is "1".
	/// </summary>
	private List<Dictionary<string, string>> set_falseDB;

	/// <summary>
	/// Rows of this area. The first scan reads keys 0 through Count-1, so it relies on FindData
	/// returning consecutive keys from zero.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> get_list;

	/// <summary>
	/// Display order, with unlocked rows first and locked rows after; slot index i always reads
	/// sort_DB[i].
	/// </summary>
	private List<Dictionary<string, string>> sort_DB;

	/// <summary>
	/// Row passed to StartTamhum, read by the condition, friend and shop helpers.
	/// </summary>
	private Dictionary<string, string> m_db_SelectedExploringSlot;

	/// <summary>
	/// Distinct non-mix group names whose icon atlas must be loaded, in load order.
	/// </summary>
	private List<string> LoadMandGroupList = new List<string>();

	/// <summary>
	/// Loaded atlases keyed by group name; SlotUpdateHandler looks sprites up here through each
	/// row's go_mand_group.
	/// </summary>
	private Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();

	/// <summary>
	/// Set when the player's avatar icon has m_type "2", so the separate mix atlas is loaded after
	/// the group atlases.
	/// </summary>
	private bool load_mix_check;

	/// <summary>
	/// Position of the next group to load in LoadMandGroupList; the two ints drive the chained
	/// bundle loads.
	/// </summary>
	private int load_group_index;

	private int load_group_count;

	private tk2dSpriteCollectionData LoadMixIconCol;

	private void Start()
	{
		msystem.Font_Reset(base.gameObject);
		// OnDestroy removes these same two handlers so the controller keeps no reference to a
		// destroyed component.
		ListController.OnListItemUpdated += SlotUpdateHandler;
		ListController.OnListInitialised += MyListInitialisedHandler;
	}

	private void OnDestroy()
	{
		ListController.OnListItemUpdated -= SlotUpdateHandler;
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}

	/// <summary>
	/// Plays sound 1, then lets the PlayMaker state machine on this object handle closing through
	/// its close_win event.
	/// </summary>
	public void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Only stores the area and shows loading. MyListInitialisedHandler reads area_id later, when
	/// the controller fires OnListInitialised.
	/// </summary>
	public void ShowWindow(string a_area_id)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		area_id = a_area_id;
	}

	/// <summary>
	/// Builds sort_DB, queues the needed atlas groups and starts loading them; an empty result
	/// instead alerts the player and closes the window.
	/// </summary>
	private void MyListInitialisedHandler()
	{
		sort_DB = new List<Dictionary<string, string>>();
		set_trueDB = new List<Dictionary<string, string>>();
		set_falseDB = new List<Dictionary<string, string>>();
		get_list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "area_id", area_id);
		Label_AreaTitle.text = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tamhum_map", msystem.toLocalizingExtension("area_name"), area_id);
		// Indexes are collected and removed after the scan so that Count and the key lookups stay
		// stable while it runs.
		List<int> remove_index_list = new List<int>();
		for (int i = 0; i < get_list.Count; i++)
		{
			int tamhum_id = get_list[i]["id"].ToInt();
			// In the exploration area a row stays only while its event exploration is enabled.
			// Elsewhere a row with limit "0" is dropped once LoadTamhumData for it is above zero.
			if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
			{
				if (!UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(tamhum_id))
				{
					remove_index_list.Add(i);
				}
			}
			else if (get_list[i]["limit"] == "0" && msystem.LoadTamhumData(tamhum_id) > 0)
			{
				remove_index_list.Add(i);
			}
		}
		for (int j = 0; j < remove_index_list.Count; j++)
		{
			get_list.Remove(remove_index_list[j]);
		}
		// Only rows whose get column is "1" are listed. Rows that fail CheckJoGun are skipped in
		// the exploration area, so that area never has locked rows.
		foreach (KeyValuePair<int, Dictionary<string, string>> item in get_list)
		{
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
				if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
				{
					continue;
				}
				if (item.Value["event"] == "1")
				{
					item.Value.Add("JoGun", "false");
					set_falseDB.Add(item.Value);
				}
			}
		}
		if (set_trueDB.Count > 0)
		{
			// Unlocked rows go first, so sort_DB[k] is the same dictionary as set_trueDB[k] and
			// the go_mand_group added here is seen through both.
			for (int k = 0; k < set_trueDB.Count; k++)
			{
				sort_DB.Add(set_trueDB[k]);
				string mand_group = null;
				// Avatar rows take their icon from the player's avatar. Type "2" means the mix
				// atlas and gets no go_mand_group, while other types record their mandrake group.
				if (sort_DB[k]["go_mand_id"] == "avata")
				{
					Dictionary<string, string> avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
					if (avata_icon["m_type"] == "2")
					{
						mand_group = "mix";
						load_mix_check = true;
					}
					else
					{
						mand_group = msystem.GetMandrakeData(avata_icon["m_type"], avata_icon["m_id"])["group"];
						sort_DB[k].Add("go_mand_group", mand_group);
					}
				}
				else
				{
					mand_group = msystem.GetMandrakeData("0", sort_DB[k]["go_mand_id"])["group"];
					sort_DB[k].Add("go_mand_group", mand_group);
				}
				// Each group is queued once; for example, rows in groups "3", "3" and "5" queue
				// ["3", "5"].
				if (mand_group != "mix" && !LoadMandGroupList.Contains(mand_group))
				{
					LoadMandGroupList.Add(mand_group);
				}
			}
		}
		// Fixed here so that LoadMandrakeIconGroup stops after the last queued group.
		load_group_count = LoadMandGroupList.Count;
		if (set_falseDB.Count > 0)
		{
			for (int l = 0; l < set_falseDB.Count; l++)
			{
				sort_DB.Add(set_falseDB[l]);
			}
		}
		if (sort_DB.Count <= 0)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(478), msystem.TextLoad(3), 0);
			CloseWin();
		}
		else
		{
			// Label shows unlocked against total rows; with 2 unlocked and 3 locked rows the
			// format receives 2 and 5.
			Label_AreaCount.text = string.Format(msystem.TextLoad(221), set_trueDB.Count, sort_DB.Count);
			LoadMandrakeIconGroup();
		}
	}

	/// <summary>
	/// Loads one group bundle per call; its callback stores the atlas, advances the index and calls
	/// back here. When the queue is used up, control moves to CheckLoadMixIcon and then SetListDB.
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
		// Unload(false) releases the bundle but keeps the loaded atlas usable for the slots.
		tmp_AssetBundle.Unload(false);
		load_group_index++;
		LoadMandrakeIconGroup();
	}

	/// <summary>
	/// The mix bundle is fetched only when an avatar row needs it; otherwise the list is filled at
	/// once.
	/// </summary>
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

	/// <summary>
	/// Runs only after every needed atlas is loaded, because SlotUpdateHandler reads them.
	/// </summary>
	private void SetListDB()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		// With at least as many rows as pooled slot objects, the controller scrolls and recycles
		// slots. In the exploration area the unlocked count equals the total, because that area
		// keeps no locked rows.
		if (sort_DB.Count >= ListController.ListItems.Length)
		{
			if (area_id.ToInt() == msystem.AREA_ID_EXPLORATION)
			{
				ListController.Capacity = set_trueDB.Count;
			}
			else
			{
				ListController.Capacity = sort_DB.Count;
			}
			ListController.RefreshListItems();
			// Only the slots visible right after the refresh are filled here; the others are
			// filled through OnListItemUpdated as they come into view.
			for (int i = 0; i < ListController.Capacity; i++)
			{
				if (ListController.IsListItemVisible(i))
				{
					SlotUpdateHandler(ListController.GetListItemAt(i), i);
				}
			}
			return;
		}
		// With fewer rows than slots, the first sort_DB.Count slots are shown and the rest hidden,
		// and then the controller component is disabled.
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
	/// Fills one slot from sort_DB[i]. The stored JoGun and id values on Tamhum_Slot tell the slot
	/// whether its row is unlocked and which row it is.
	/// </summary>
	private void SlotUpdateHandler(GameObject obj_list, int i)
	{
		obj_list.GetComponent<Tamhum_Slot>().list_check = sort_DB[i]["JoGun"];
		obj_list.GetComponent<Tamhum_Slot>().list_id = sort_DB[i]["id"];
		obj_list.transform.Find("Label_title").GetComponent<UILabel>().text = sort_DB[i][msystem.toLocalizingExtension("name")];
		// The reward text marks line breaks as "/n", and they are turned into real newlines.
		obj_list.transform.Find("Label_reward").GetComponent<UILabel>().text = sort_DB[i][msystem.toLocalizingExtension("reward_text")].Replace("/n", Environment.NewLine);
		// Avatar rows name the player, with the nickname URL-unescaped; other rows name the
		// mandrake as its title followed by its name.
		if (sort_DB[i]["go_mand_id"] == "avata")
		{
			obj_list.transform.Find("Label_text").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(267), WWW.UnEscapeURL(Memory.Instance.user_nick));
		}
		else
		{
			Dictionary<string, string> mandrakeData = msystem.GetMandrakeData("0", sort_DB[i]["go_mand_id"]);
			string mand_name = $"{mandrakeData[msystem.toLocalizingExtension("character_title")]} {mandrakeData[msystem.toLocalizingExtension("character_name")]}";
			obj_list.transform.Find("Label_text").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(267), mand_name);
		}
		tk2dBaseSprite sprite_mandrake = obj_list.transform.Find("Sprite_Mandrake").GetComponent<tk2dBaseSprite>();
		GameObject button_start = obj_list.transform.Find("Button_Start").gameObject;
		// Unlocked slots use the atlas loaded for their group (the mix atlas for avatar type "2"),
		// text 219 and pink tints. Locked slots use the shared lock sprite, text 220 and grey
		// tints.
		if (sort_DB[i]["JoGun"] == "true")
		{
			if (sort_DB[i]["go_mand_id"] == "avata")
			{
				Dictionary<string, string> avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
				if (avata_icon["m_type"] == "2")
				{
					sprite_mandrake.SetSprite(LoadMixIconCol, msystem.LoadMandrakeSpriteName(avata_icon["m_type"].ToInt(), avata_icon["m_id"].ToInt()));
				}
				else
				{
					sprite_mandrake.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(avata_icon["m_type"].ToInt(), avata_icon["m_id"].ToInt()));
				}
			}
			else
			{
				sprite_mandrake.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(0, sort_DB[i]["go_mand_id"].ToInt()));
			}
			button_start.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(219);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(231, 144, 156);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(255, 214, 221);
		}
		else
		{
			sprite_mandrake.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_lock");
			button_start.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(220);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(144, 144, 144);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(201, 201, 201);
		}
		GameObject condition_frame = obj_list.transform.Find("Condition_Frame").gameObject;
		tk2dBaseSprite icon_price = condition_frame.transform.Find("Icon_price").GetComponent<tk2dBaseSprite>();
		icon_price.SetSprite(msystem.GetIconFromPriceType(sort_DB[i]["start_price_type"]));
		// The displayed price uses the same badge-adjusted GetTamhumPrice as the affordability
		// check and the request.
		condition_frame.transform.Find("Label_price").GetComponent<tk2dTextMesh>().text = Equip_Skill.GetTamhumPrice(sort_DB[i]["start_price_type"], sort_DB[i]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge).ToString();
		condition_frame.transform.Find("Label_friend").GetComponent<tk2dTextMesh>().text = sort_DB[i]["friend"];
		LocalizingImage icon_time = condition_frame.transform.Find("Icon_time").GetComponent<LocalizingImage>();
		// Time is in minutes. Above 60 it is shown as hours rounded up, so 61 shows 2 and 150
		// shows 3; 60 or less is shown in minutes.
		if (sort_DB[i]["time"].ToInt() > 60)
		{
			int hours = Mathf.CeilToInt((float)sort_DB[i]["time"].ToInt() / 60f);
			condition_frame.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = hours.ToString();
			icon_time.ResetLocalizingImage("UI_time_h");
		}
		else
		{
			condition_frame.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = sort_DB[i]["time"];
			icon_time.ResetLocalizingImage("UI_time_m");
		}
	}

	/// <summary>
	/// Ignores both arguments. It serves as the HTTP failure callback and also handles a non-zero
	/// result code.
	/// </summary>
	private void Fail_Connect(int result, string message)
	{
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}

	/// <summary>
	/// The name matches the string passed to SelectFriend in SelectFriendToTripTogether, so keep
	/// the two in step. An empty selection falls back to the solo request.
	/// </summary>
	private void SetFriendList(List<Dictionary<string, string>> friend_list)
	{
		if (friend_list.Count == 0)
		{
			StartExploreNoneFriend();
		}
		else
		{
			StartExplore(friend_list);
		}
	}

	/// <summary>
	/// Result 0 means the start succeeded. A local notification with id 1 is scheduled push_time
	/// seconds ahead, but only when the SET_PUSH setting is on.
	/// </summary>
	private void TamhumStartResult(RequestStartExploreResult result)
	{
		if (result.result == 0)
		{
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
			// Clears the event entry the request used, applies the spent money (user data 1) and
			// stars (user data 2), refreshes the top bar, then reopens the main window and closes
			// this one.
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
	/// The row and id are stored before anything else because every helper below reads them. A
	/// player who cannot afford the price is sent to the shop; otherwise a friend picker opens or
	/// the solo request is sent.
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

	/// <summary>
	/// Re-reads the row by id and takes entry 0. Price type "1" is paid in money and any other type
	/// in stars.
	/// </summary>
	private void StartExploreNoneFriend()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Dictionary<int, Dictionary<string, string>> tamhum_rows = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", select_tamhum_id);
		string url = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> request_params = new Dictionary<string, string>();
		request_params.Add("user_key", Memory.Instance.userkey);
		request_params.Add("uuid", Memory.Instance.uuid);
		request_params.Add("explore_id", tamhum_rows[0]["id"]);
		int price = Equip_Skill.GetTamhumPrice(tamhum_rows[0]["start_price_type"], tamhum_rows[0]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		if (tamhum_rows[0]["start_price_type"] == "1")
		{
			request_params.Add("use_money", price.ToString());
			request_params.Add("use_star", "0");
		}
		else
		{
			request_params.Add("use_money", "0");
			request_params.Add("use_star", price.ToString());
		}
		Veltalor.DebuggingUtility.Log(tamhum_rows[0]["limit"]);
		request_params.Add("is_unlimited_type", tamhum_rows[0]["limit"]);
		if (tamhum_rows[0]["reward_type"] == "-")
		{
			request_params.Add("reward_item_type", "0");
			request_params.Add("reward_item_id", "0");
			request_params.Add("reward_item_count", "0");
		}
		else
		{
			request_params.Add("reward_item_type", tamhum_rows[0]["reward_type"]);
			request_params.Add("reward_item_id", tamhum_rows[0]["reward_id"]);
			request_params.Add("reward_item_count", tamhum_rows[0]["reward_count"]);
		}
		// The avatar's time reduction is subtracted and the result is clamped at zero, then
		// converted to seconds. For example, 90 minutes less 30 gives 3600 seconds, which also
		// becomes push_time.
		int explore_time = tamhum_rows[0]["time"].ToInt() - msystem.GetMyAvataTime();
		if (explore_time < 0)
		{
			explore_time = 0;
		}
		push_time = explore_time * 60;
		request_params.Add("explore_deltatime_second", (explore_time * 60).ToString());
		// Solo runs send "0" for every friend key and avatar.
		request_params.Add("user_key_friend_1", "0");
		request_params.Add("user_avata_friend_1", "0");
		request_params.Add("user_key_friend_2", "0");
		request_params.Add("user_avata_friend_2", "0");
		request_params.Add("user_key_friend_3", "0");
		request_params.Add("user_avata_friend_3", "0");
		request_params.Add("user_key_friend_4", "0");
		request_params.Add("user_avata_friend_4", "0");
		request_params.Add("user_key_none_friend", "0");
		request_params.Add("user_avata_none_friend", "0");
		Veltalor.DebuggingUtility.Log(select_tamhum_id.ToString());
		// The event key is sent only while this exploration's event is enabled; otherwise "0" is
		// sent.
		if (UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(select_tamhum_id.ToInt()))
		{
			request_params.Add("event_key", UnDisposableObjectsManager.m_EventManager.GetEventKey_Explore(select_tamhum_id.ToInt()).ToString());
		}
		else
		{
			request_params.Add("event_key", "0");
		}
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(url, request_params, TamhumStartResult, Fail_Connect);
	}

	/// <summary>
	/// Same request as the solo path, but friend entries fill the four friend fields and their
	/// reduce_time values shorten the run.
	/// </summary>
	private void StartExplore(List<Dictionary<string, string>> friend_list)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Dictionary<int, Dictionary<string, string>> tamhum_rows = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", select_tamhum_id);
		string url = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> request_params = new Dictionary<string, string>();
		request_params.Add("user_key", Memory.Instance.userkey);
		request_params.Add("uuid", Memory.Instance.uuid);
		request_params.Add("explore_id", tamhum_rows[0]["id"]);
		int price = Equip_Skill.GetTamhumPrice(tamhum_rows[0]["start_price_type"], tamhum_rows[0]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		if (tamhum_rows[0]["start_price_type"] == "1")
		{
			request_params.Add("use_money", price.ToString());
			request_params.Add("use_star", "0");
		}
		else
		{
			request_params.Add("use_money", "0");
			request_params.Add("use_star", price.ToString());
		}
		request_params.Add("is_unlimited_type", tamhum_rows[0]["limit"]);
		List<Dictionary<string, string>> friend_slots = new List<Dictionary<string, string>>();
		string none_friend_key = "0";
		string none_friend_avata = "0";
		int total_reduce_time = msystem.GetMyAvataTime();
		// Always fills exactly four friend slots, padding with zero entries. Friends past the
		// fourth in friend_list are ignored.
		for (int i = 0; i < 4; i++)
		{
			Dictionary<string, string> empty_slot = new Dictionary<string, string>();
			empty_slot.Add("friend_key", "0");
			empty_slot.Add("avata_id", "0");
			empty_slot.Add("reduce_time", "0");
			empty_slot.Add("choochun", "0");
			if (i < friend_list.Count)
			{
				// A friend marked choochun "1" goes into the none_friend fields and leaves an
				// empty slot, and its reduction is added here. If several are marked, the last
				// one's key and avatar are sent, but every one's reduction counts.
				if (friend_list[i]["choochun"] == "1")
				{
					none_friend_key = friend_list[i]["friend_key"];
					none_friend_avata = friend_list[i]["avata_id"];
					total_reduce_time += friend_list[i]["reduce_time"].ToInt();
					friend_slots.Add(empty_slot);
				}
				else
				{
					friend_slots.Add(friend_list[i]);
				}
			}
			else
			{
				friend_slots.Add(empty_slot);
			}
		}
		request_params.Add("user_key_none_friend", none_friend_key);
		request_params.Add("user_avata_none_friend", none_friend_avata);
		for (int j = 0; j < friend_slots.Count; j++)
		{
			total_reduce_time += friend_slots[j]["reduce_time"].ToInt();
			request_params.Add($"user_key_friend_{j + 1}", friend_slots[j]["friend_key"]);
			request_params.Add($"user_avata_friend_{j + 1}", friend_slots[j]["avata_id"]);
		}
		// For example, an avatar reduction of 10 plus friend reductions of 5 and 15 gives 30; a
		// 120-minute exploration then becomes 90 minutes, or 5400 seconds.
		int explore_time = tamhum_rows[0]["time"].ToInt() - total_reduce_time;
		if (explore_time < 0)
		{
			explore_time = 0;
		}
		push_time = explore_time * 60;
		request_params.Add("explore_deltatime_second", (explore_time * 60).ToString());
		if (tamhum_rows[0]["reward_type"] == "-")
		{
			request_params.Add("reward_item_type", "0");
			request_params.Add("reward_item_id", "0");
			request_params.Add("reward_item_count", "0");
		}
		else
		{
			request_params.Add("reward_item_type", tamhum_rows[0]["reward_type"]);
			request_params.Add("reward_item_id", tamhum_rows[0]["reward_id"]);
			request_params.Add("reward_item_count", tamhum_rows[0]["reward_count"]);
		}
		Veltalor.DebuggingUtility.Log(select_tamhum_id.ToString());
		if (UnDisposableObjectsManager.m_EventManager.IsItEnabledExploration(select_tamhum_id.ToInt()))
		{
			request_params.Add("event_key", UnDisposableObjectsManager.m_EventManager.GetEventKey_Explore(select_tamhum_id.ToInt()).ToString());
		}
		else
		{
			request_params.Add("event_key", "0");
		}
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(url, request_params, TamhumStartResult, Fail_Connect);
	}

	/// <summary>
	/// Avatar rows give group "0"; other rows give their mandrake group, which is passed to the
	/// friend picker.
	/// </summary>
	private string GetGroupID()
	{
		if (m_db_SelectedExploringSlot["go_mand_id"] == "avata")
		{
			return "0";
		}
		return msystem.GetMandrakeData("0", m_db_SelectedExploringSlot["go_mand_id"])["group"];
	}

	/// <summary>
	/// LoadUserData is indexed by the price type as an int, so type "1" compares money and type "2"
	/// compares stars against the badge-adjusted price.
	/// </summary>
	private bool HaveIProperCondition()
	{
		int price = Equip_Skill.GetTamhumPrice(m_db_SelectedExploringSlot["start_price_type"], m_db_SelectedExploringSlot["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		if (msystem.LoadUserData()[m_db_SelectedExploringSlot["start_price_type"].ToInt()] >= price)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A friend value of "-" or "0" means the exploration takes no friends.
	/// </summary>
	private bool CanIExploreWithMyFriends()
	{
		if (m_db_SelectedExploringSlot["friend"] == "-" || m_db_SelectedExploringSlot["friend"] == "0")
		{
			return false;
		}
		return true;
	}

	private void SelectFriendToTripTogether(string get_group_id)
	{
		// Passes the group, row id, time, this object, the friend count, 1 and the name of the
		// callback that receives the chosen friends.
		GameObject.Find("mainControl").GetComponent<Main_Control>().SelectFriend(get_group_id, m_db_SelectedExploringSlot["id"], m_db_SelectedExploringSlot["time"], base.gameObject, m_db_SelectedExploringSlot["friend"].ToInt(), 1, "SetFriendList");
	}

	private void GoToShopFirst()
	{
		// The message text id is the price type plus 30 (type 2 uses text 32), and the price type
		// is also passed as the last argument.
		GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(m_db_SelectedExploringSlot["start_price_type"].ToInt() + 30), msystem.TextLoad(3), m_db_SelectedExploringSlot["start_price_type"].ToInt());
	}
}
