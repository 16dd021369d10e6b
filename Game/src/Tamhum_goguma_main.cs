/*
 * Runs a treasure-hunt window in which the player picks one of the listed mandrake slots, and a
 * random walk over a grid decides which reward boxes it collects. Opening goes through a chain of
 * callbacks. The friend count is fetched, the event banner is downloaded once and cached in
 * Memory, and the slot list is optionally reset on the server. Icon atlases are then loaded one
 * bundle at a time, and only after that are the slots filled and shown. Picking a slot, either
 * free or as a paid retry costing stars, runs ConfirmSelect: it builds the grid, scatters boxes,
 * walks it locally, totals the rewards and posts them. The server's reply is applied to money,
 * items and materials before this object is destroyed and the result scene receives the walk;
 * failures close the window through CloseWin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

using Syderex;
using Syderex.CodeExtensions;


public class Tamhum_goguma_main : MonoBehaviour
{
	public PlayMakerFSM	EventBanner;
	public GameObject	MandrakeGrid;
	
	/// <summary>
	/// Index of the chosen slot in Memory.Instance.TreasureMandrakeList. It is set from the slot
	/// object's name on touch and read again by ConfirmSelect and ResultTreasureHunt, so it must
	/// not change between the confirm and the server reply.
	/// </summary>
	private int select_id = 0;
	
	/// <summary>
	/// One entry per step the walk actually took, holding the direction, the position and any box
	/// found. Its Count is also the number of steps paid out as coins.
	/// </summary>
	private List<Dictionary<string, string>>	move_direction;
	/// <summary>
	/// Step budget for the walk: the base count for the slot plus the badge bonus.
	/// </summary>
	private int									move_count_max;
	/// <summary>
	/// Distinct icon groups ("mix" or a mandrake group) in first-seen order. load_icon_index walks
	/// this list while bundles load, and load_icon_col maps each group to its atlas.
	/// </summary>
	private List<string>	load_icon_group = new List<string>();
	private Dictionary<string, tk2dSpriteCollectionData>		load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();
	private int												load_icon_index = 0;
	private int												load_icon_count = 0;
	/// <summary>
	/// Box cells as "wid,hei" strings; the item at tempItemDB index i sits at entry i, and
	/// temp_random_box_item holds the matching description at the same index.
	/// </summary>
	private List<string>	get_random_box_pos;
	private List<string>	temp_random_box_item;
	
	/// <summary>
	/// Reward totals gathered by ResultAddBoxItems during one run. Ids use "0" for an empty slot,
	/// and each kind has two slots, so up to two distinct inventory items and two materials can be
	/// posted.
	/// </summary>
	private int				get_box_result_coin = 0;
	private int				get_box_result_star = 0;
	private string			get_box_result_item_id = "0";
	private int				get_box_result_item_count = 0;
	private string			get_box_result_item_id_2 = "0";
	private int				get_box_result_item_count_2 = 0;
	private string			get_box_result_matt_id = "0";
	private int				get_box_result_matt_count = 0;
	private string			get_box_result_matt_id_2 = "0";
	private int				get_box_result_matt_count_2 = 0;
	/// <summary>
	/// Rewards from the badge bonus boxes, kept for the result window.
	/// </summary>
	private List<Dictionary<string, string>>	EqiupSkillBox = new List<Dictionary<string, string>>();
	/// <summary>
	/// Stars spent on a retry, sent as use_star; it stays "0" for a free run.
	/// </summary>
	private string			use_star = "0";
	
	/// <summary>
	/// Makes CloseWin act once, even when several failure paths call it.
	/// </summary>
	private bool			isCloseWin = false;
	
	/// <summary>
	/// Entry point: resets fonts, then asks the server for the friend list. GetFriendList continues
	/// the opening chain, and Fail_Connect ends it.
	/// </summary>
	public void ShowWindow()
	{
		Debug.Log("Tamhum_goguma_main : ShowWindow");
		
		msystem.Font_Reset(this.gameObject);
		
		string			url_pass	= string.Format("{0}/ajax_GetFriendList_v2.aspx", Memory.Instance.serverUrl);
		Dictionary<string,string>	post_data	= new Dictionary<string,string>();
		post_data.Add("uuid",		Memory.Instance.uuid);
		post_data.Add("user_key",	Memory.Instance.userkey);
		
		GetComponent<HttpRequester>().Request_Form(url_pass, post_data, GetFriendList, Fail_Connect);
	}
	
	/// <summary>
	/// Shows a connection-error alert, then closes the window through the two-argument overload.
	/// </summary>
	public void Fail_Connect()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(568), msystem.TextLoad(3), 0, string.Empty);
		Fail_Connect(0, string.Empty);
	}

	/// <summary>
	/// Stores the friend count, which sets the step budget of slot 0. The banner is downloaded only
	/// when Memory holds no texture yet, so later openings go straight to ViewListWindow; both
	/// download outcomes also end there.
	/// </summary>
	private void GetFriendList(XmlDocument xmlFriendList)
	{
		Debug.Log("Tamhum_goguma_main : GetFriendList");
		// Reads the first friend_count node; a reply without one throws here.
		Memory.Instance.friendcount	= System.Convert.ToInt32(xmlFriendList.SelectNodes("//friend_count").Item(0).InnerText);
		if (Memory.Instance.TreasuerEventBanner == null)
		{
			Debug.Log("Tamhum_goguma_main : GetFriendList 1 ");
			string url = string.Format("{0}/{1}/{2}.png", Memory.Instance.serverUrl_Resource_Localizing, msystem.SettingDevLoad("LogoResourceFolder"), "treasure_banner_1");
			Debug.Log(url);
			GetComponent<WebImageDownLoader>().Load(url, dlg_ReloadTexture, dlg_Fail);
		}
		else
		{
			Debug.Log("Tamhum_goguma_main : GetFriendList 2 ");
			ViewListWindow();
		}
	}
	
	/// <summary>
	/// Caches the texture so ViewListWindow and later openings can use it.
	/// </summary>
	private void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		Debug.Log("Tamhum_goguma_main : dlg_ReloadTexture");
		Memory.Instance.TreasuerEventBanner = arg_Texture;
		ViewListWindow();
	}
	
	/// <summary>
	/// Hiding the banner makes ViewListWindow skip banner setup, because it checks activeSelf; the
	/// list still opens.
	/// </summary>
	private void dlg_Fail(String arg_error)
	{
		EventBanner.gameObject.SetActive(false);
		ViewListWindow();
	}
	
	/// <summary>
	/// Serves as the failure callback and as the end of server-error paths; result is only logged.
	/// </summary>
	private void Fail_Connect(int result, string error)
	{
		Debug.Log(string.Format("error {0}", result));
		CloseWin();
	}
	
	/// <summary>
	/// Shows the banner when it is still active. It then either resets the slot list on the server
	/// first, when Memory flags it, or goes straight to loading icons.
	/// </summary>
	private void ViewListWindow()
	{
		Debug.Log("Tamhum_goguma_main : ViewListWindow");
		//Set banner
		if (EventBanner.gameObject.activeSelf)
		{			
			EventBanner.Fsm.Event("show_win");
			EventBanner.GetComponentInChildren<SpriteRenderer>().sprite = msystem.toSprite(Memory.Instance.TreasuerEventBanner);
		}
		
		if (Memory.Instance.ResetTreasureMandrake)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			ResetTreasureHunt();
		}
		else
		{
			ShowMandrakeIconLoad();
		}
	}


	/// <summary>
	/// Builds a fresh slot list through msystem, stores it in Memory and posts all six slots. The
	/// first five send mandType plus 3 as their type, so mandType 2 is sent as 5; the sixth slot's
	/// type is always sent as 5. The list must have at least six entries.
	/// </summary>
	private void ResetTreasureHunt()
    {
        Memory.Instance.TreasureMandrakeList = msystem.TreasureMandrakeList();
        string url_pass = Memory.Instance.serverUrl + "/ajax_ResetTreasureHunt.aspx";
        Dictionary<string, string> post_data = new Dictionary<string, string>();
        post_data.Add("uuid", Memory.Instance.uuid);
        post_data.Add("user_key", Memory.Instance.userkey);
        for (int i = 1; i <= 5; ++i)
        {
            post_data.Add(string.Format("slot_{0}_mandrake_type", i),(Memory.Instance.TreasureMandrakeList[i - 1]["mandType"].ToInt() + 3).ToString());
            post_data.Add(string.Format("slot_{0}_mandrake_id", i), Memory.Instance.TreasureMandrakeList[i - 1]["id"]);
        }
        post_data.Add("slot_6_mandrake_type", "5");
        post_data.Add("slot_6_mandrake_id", Memory.Instance.TreasureMandrakeList[5]["id"]);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ResetTreasureHuntResponse>(url_pass, post_data, SetTreasureHuntResult, Fail_Connect);
    }

	/// <summary>
	/// Closes the loading view opened in ViewListWindow. On result 0 it clears the reset flag, so
	/// the next opening skips the reset, and moves on to icon loading; any other result closes the
	/// window.
	/// </summary>
	private void SetTreasureHuntResult(ResetTreasureHuntResponse result)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		if (result.result == 0)
		{
			Memory.Instance.ResetTreasureMandrake = false;
			ShowMandrakeIconLoad();
		}
		else
		{
			Fail_Connect(0, "error");
		}
    }


	/// <summary>
	/// Collects each icon group once. Entries with mandType "2" use the shared "mix" atlas, and the
	/// rest use their own group; for example, groups 3, 3, mix, 4 give three bundles to load.
	/// </summary>
	private void ShowMandrakeIconLoad() // Show Mandrake Icon Load
	{
		// icon group
		for (int t = 0; t < Memory.Instance.TreasureMandrakeList.Count; ++t)
		{
			string mand_type = string.Empty;
			if (Memory.Instance.TreasureMandrakeList[t]["mandType"] == "2")
			{
				mand_type = "mix";
			}
			else
			{
				mand_type = Memory.Instance.TreasureMandrakeList[t]["group"];
			}
			
			if (!load_icon_group.Contains(mand_type))
			{
				load_icon_group.Add(mand_type);
			}
		}
		
		// The count is fixed here, so CheckFriendIconLoad stops after the last group.
		load_icon_count	= load_icon_group.Count;
		CheckFriendIconLoad();
	}
	
	
	/// <summary>
	/// One step of a sequential load: requests the bundle for the current group and lets
	/// LoadFriendsIcon call back here. Once every group is loaded, the slots are filled.
	/// </summary>
	private void CheckFriendIconLoad()
	{
		if (load_icon_index < load_icon_count)
		{
			if (load_icon_group[load_icon_index] == "mix")
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
			}
			else
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_icon_group[load_icon_index]), LoadFriendsIcon);
			}
		}
		else
		{
			ShowMandrakeList();
		}
	}

	/// <summary>
	/// Takes the atlas for the group at load_icon_index out of the bundle and stores it under that
	/// group name. Unload(false) keeps the loaded atlas usable. The index must advance before
	/// calling CheckFriendIconLoad again, or the same group would be requested and added twice.
	/// </summary>
	private void LoadFriendsIcon(AssetBundle	tmp_AssetBundle)
	{
		tk2dSpriteCollectionData	load_sheet = null;
		if (load_icon_group[load_icon_index] == "mix")
		{
			load_sheet = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}
		else
		{
			load_sheet = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_icon_group[load_icon_index]));
		}
		load_icon_col.Add(load_icon_group[load_icon_index], load_sheet);
		
		tmp_AssetBundle.Unload(false);
		
		load_icon_index++;
		CheckFriendIconLoad();
	}
	
	/// <summary>
	/// Fills each child of the grid from the slot entry at the same index, so the grid must not
	/// have more children than the list has entries.
	/// </summary>
	private void ShowMandrakeList()
	{
		for (int i = 0; i < MandrakeGrid.transform.childCount; ++i)
		{
			GameObject	slot_obj	= MandrakeGrid.transform.GetChild(i).gameObject;
			// Naming the slot by its index is how the touch handlers find which slot was touched.
			slot_obj.name = i.ToString();
			
			// Every state label starts hidden so that only the one chosen below shows.
			slot_obj.transform.Find("button_reuse").gameObject.SetActive(false);
			slot_obj.transform.Find("Label_aleady_use").gameObject.SetActive(false);
			slot_obj.transform.Find("Label_no_have").gameObject.SetActive(false);
			
			if (Memory.Instance.TreasureMandrakeList[i]["mandType"] == "2")
			{
				if (i == 0)
				{
					slot_obj.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col["mix"], Memory.Instance.TreasureMandrakeList[i]["sprite"]);
				}
				else
				{
					slot_obj.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col["mix"], Memory.Instance.TreasureMandrakeList[i]["sprite"]);
				}
				
				// A slot the player holds none of shows Label_no_have. A completed slot hides its
				// use button and, except for slot 0, offers the paid retry when the
				// treasure_try_again_use setting is "1"; otherwise it shows Label_aleady_use.
				if (msystem.GetMandCount(2, Memory.Instance.TreasureMandrakeList[i]["id"].ToInt()) <= 0)
				{
					slot_obj.transform.Find("button_use").gameObject.SetActive(false);
					slot_obj.transform.Find("Label_no_have").gameObject.SetActive(true);
				}
				else if (Memory.Instance.TreasureMandrakeList[i]["is_complete"] == "True")
				{
					slot_obj.transform.Find("button_use").gameObject.SetActive(false);
					if (i != 0 && msystem.SettingLoad("treasure_try_again_use") == "1")
					{
						slot_obj.transform.Find("button_reuse").gameObject.SetActive(true);
					}
					else
					{
						slot_obj.transform.Find("Label_aleady_use").gameObject.SetActive(true);
					}
				}
			}
			else
			{
				if (i == 0)
				{
					slot_obj.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col[Memory.Instance.TreasureMandrakeList[i]["group"]], Memory.Instance.TreasureMandrakeList[i]["sprite"]);
				}
				else
				{
					slot_obj.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col[Memory.Instance.TreasureMandrakeList[i]["group"]], Memory.Instance.TreasureMandrakeList[i]["sprite"]);
				}
				
				// Same rules as the mix branch, but counted with the entry's own mandType.
				if (msystem.GetMandCount(Memory.Instance.TreasureMandrakeList[i]["mandType"].ToInt(), Memory.Instance.TreasureMandrakeList[i]["id"].ToInt()) <= 0)
				{
					slot_obj.transform.Find("button_use").gameObject.SetActive(false);
					slot_obj.transform.Find("Label_no_have").gameObject.SetActive(true);
				}
				else if (Memory.Instance.TreasureMandrakeList[i]["is_complete"] == "True")
				{
					slot_obj.transform.Find("button_use").gameObject.SetActive(false);
					if (i != 0 && msystem.SettingLoad("treasure_try_again_use") == "1")
					{
						slot_obj.transform.Find("button_reuse").gameObject.SetActive(true);
					}
					else
					{
						slot_obj.transform.Find("Label_aleady_use").gameObject.SetActive(true);
					}
				}
			}

			// Bonus steps from the equipped badge for this slot, added to every step count shown
			// or used.
			int			extra_count		= Equip_Skill.GetGogumaWalkCount(i, Memory.Instance.user_Equip_slot_1_badge);
			// Slot 0 is the player's own entry: its name is the player's nick, and its steps are
			// friend count + 10 + bonus, so 7 friends and a bonus of 2 give 19. Other slots use
			// the treasure_move_count_grade setting for their grade.
			if (i == 0)
			{
				slot_obj.transform.Find("slot_name").Find("label_mandname").GetComponent<UILabel>().text = WWW.UnEscapeURL(Memory.Instance.user_nick);
				slot_obj.transform.Find("slot_count").Find("label_count").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(430) , Memory.Instance.friendcount + 10 + extra_count);
			}
			else
			{
				slot_obj.transform.Find("slot_name").Find("label_mandname").GetComponent<UILabel>().text = string.Format("{0} {1}", Memory.Instance.TreasureMandrakeList[i][msystem.toLocalizingExtension("character_title")], Memory.Instance.TreasureMandrakeList[i][msystem.toLocalizingExtension("character_name")]);
				slot_obj.transform.Find("slot_count").Find("label_count").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(430), msystem.SettingLoad("treasure_move_count_grade" + Memory.Instance.TreasureMandrakeList[i]["grade"]).ToInt() + extra_count);
			}
		}

		// The window is shown only now, after all icons are set.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	void TouchStartSelect(GameObject touch)
	{
		// The touched button's grandparent is the slot object named by its index in
		// ShowMandrakeList.
		select_id = ((((touch.transform.parent).transform.parent).gameObject).name).ToInt();
		int			extra_count		= Equip_Skill.GetGogumaWalkCount(select_id, Memory.Instance.user_Equip_slot_1_badge);

		if (select_id == 0)
		{
			// Confirms with the same step count the slot shows. ConfirmSelect and CancelConfirm
			// are passed by name, so they must keep these names.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(string.Format(msystem.TextLoad(437), Memory.Instance.friendcount + 10 + extra_count)
																				, msystem.TextLoad(3), this.gameObject, "ConfirmSelect", "CancelConfirm");
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(string.Format(msystem.TextLoad(432), msystem.SettingLoad("treasure_move_count_grade" + Memory.Instance.TreasureMandrakeList[select_id]["grade"]).ToInt() + extra_count)
																				, msystem.TextLoad(3), this.gameObject, "ConfirmSelect", "CancelConfirm");
		}
	}
	
	/// <summary>
	/// Paid retry of a completed slot. The price list holds a currency index and an amount: index
	/// 2, the index ResultTreasureHunt uses for stars, and the retry cost for the slot's grade.
	/// </summary>
	void TouchReStartSelect(GameObject touch)
	{
		select_id = ((((touch.transform.parent).transform.parent).gameObject).name).ToInt();
		List<string>	price_list	= new List<string>();
		price_list.Add("2");
		price_list.Add(msystem.SettingLoad("treasure_try_again_cost_grade" + Memory.Instance.TreasureMandrakeList[select_id]["grade"]));
		GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(price_list, msystem.TextLoad(440), msystem.TextLoad(3), this.gameObject, "ConfirmSelectUseStar", "CancelConfirm");
	}
	
	/// <summary>
	/// Nothing to undo, because select_id only takes effect in ConfirmSelect and the next touch
	/// overwrites it.
	/// </summary>
	void CancelConfirm()
	{
	}
	
	/// <summary>
	/// Compares the player's balance in the currency at setPriceList[0] with the amount at
	/// setPriceList[1]. With enough, the amount is kept as use_star and the run starts; otherwise
	/// the shop opens with the text whose id is the currency index plus 30.
	/// </summary>
	void ConfirmSelectUseStar(List<string> setPriceList)
	{
		int[]			user_money_list		= msystem.LoadUserData();
		if (user_money_list[setPriceList[0].ToInt()] >= setPriceList[1].ToInt())
		{
			use_star	= setPriceList[1];
			ConfirmSelect();
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(setPriceList[0].ToInt() + 30), msystem.TextLoad(3), setPriceList[0].ToInt());
		}
	}

	/// <summary>
	/// Runs the whole hunt locally: sets the step budget, builds a walled 17 by 17 grid, places one
	/// box per collectable item and walks randomly. It then totals the rewards and posts them, with
	/// ResultTreasureHunt as the reply handler.
	/// </summary>
	void ConfirmSelect()
	{
		if (select_id == 0)
		{
			move_count_max = Memory.Instance.friendcount + 10;
		}
		else
		{
			move_count_max = msystem.SettingLoad("treasure_move_count_grade" + Memory.Instance.TreasureMandrakeList[select_id]["grade"]).ToInt();
		}
		
		int			extra_count		= Equip_Skill.GetGogumaWalkCount(select_id, Memory.Instance.user_Equip_slot_1_badge);
		move_count_max = move_count_max + extra_count;

		// A 15 by 15 play area with a one-cell wall on each side makes 17 cells per side.
		int		size_wid	= 15;
		int		size_hei	= 15;
		int		tot_wid		= size_wid + 2;
		int		tot_hei		= size_hei + 2;
		
		// 보물 정보
		int										item_count				= 0;
		// Only items whose "get" is "1" go into boxes; tempItemDB renumbers them from 0, so box i
		// holds tempItemDB[i]. The loop reads getItemDB with keys 0 to Count-1.
		Dictionary<int, Dictionary<string, string>>		getItemDB			= OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_treasure_item", "season", msystem.SettingLoad("treasure_now_season"));
		Dictionary<int, Dictionary<string, string>>		tempItemDB			= new Dictionary<int, Dictionary<string, string>>();
		for (int index = 0; index < getItemDB.Count; ++index)
		{
			if (getItemDB[index]["get"] == "1")
			{
				tempItemDB.Add(item_count, getItemDB[index]);
				item_count++;
			}
		}
		// Integer division: 17 / 2 is 8, so the walk starts at the centre cell (8, 8).
		int										select_wid			= Mathf.FloorToInt(tot_wid / 2);
		int										select_hei			= Mathf.FloorToInt(tot_hei / 2);
		int										now_wid				= select_wid;
		int										now_hei				= select_hei;
		
		// In move_OX_matrix, 0 is wall or visited, 1 is open and 2 is the start; move_item_matrix
		// holds a box item id per cell, 0 for none. Rows are appended per hei but read as
		// [wid][hei]; with a square grid and a centred start, both readings give the same walls
		// and start.
		List<List<int>>							move_OX_matrix		= new List<List<int>>();
		List<List<int>>							move_item_matrix	= new List<List<int>>();
		// Pool of open cells as "wid,hei" for box placement, so boxes never land on the wall or
		// the start: 15 × 15 − 1 = 224 cells.
		List<string>							move_OX_list		= new List<string>();
		string									temp_OX_string		= string.Empty;
		
		for (int index_hei = 0; index_hei < tot_hei; index_hei++)
		{
			string			row_map					= string.Empty;
			List<int>		temp_OX_matrix		= new List<int>();
			List<int>		temp_item_matrix	= new List<int>();
			
			if ((index_hei == 0) || (index_hei == (tot_hei - 1)))
			{
				for (int index_wid = 0; index_wid < tot_wid; index_wid++)
				{
					temp_OX_matrix.Add(0);
					temp_item_matrix.Add(0);
					row_map += "X";
				}
			}
			else if (index_hei == select_hei)
			{
				for (int index_wid = 0; index_wid < tot_wid; index_wid++)
				{
					if ((index_wid == 0) || (index_wid == (tot_wid - 1)))
					{
						temp_OX_matrix.Add(0);
						row_map += "X";
					}
					else if (index_wid == select_wid)
					{
						row_map += "S";
						temp_OX_matrix.Add(2);
						temp_item_matrix.Add(0);
					}
					else
					{
						row_map += "O";
						temp_OX_matrix.Add(1);
						temp_OX_string = string.Format("{0},{1}", index_wid, index_hei);
						if (!move_OX_list.Contains(temp_OX_string))
						{
							move_OX_list.Add(temp_OX_string);
						}
					}

					temp_item_matrix.Add(0);
				}
			}
			else
			{
				for (int index_wid = 0; index_wid < tot_wid; index_wid++)
				{
					if ((index_wid == 0) || (index_wid == (tot_wid - 1)))
					{
						temp_OX_matrix.Add(0);
						row_map += "X";
					}
					else
					{
						temp_OX_string = string.Format("{0},{1}", index_wid, index_hei);
						if (!move_OX_list.Contains(temp_OX_string))
						{
							move_OX_list.Add(temp_OX_string);
						}
						
						row_map += "O";
						temp_OX_matrix.Add(1);
					}
					temp_item_matrix.Add(0);
				}
			}

			move_OX_matrix.Add(temp_OX_matrix);
			move_item_matrix.Add(temp_item_matrix);
		}

		get_random_box_pos		= new List<string>();
		temp_random_box_item	= new List<string>();
		
		int		rand_box_count		= 0;
		string	tile_index;
		// Draws random open cells until there is one distinct cell per item; repeated picks are
		// simply drawn again.
		while (rand_box_count < item_count)
		{
			tile_index = move_OX_list[UnityEngine.Random.Range(0, move_OX_list.Count)];
			
			if (!get_random_box_pos.Contains(tile_index))
			{
				get_random_box_pos.Add(tile_index);
				++rand_box_count;
			}
		}
		
		int		temp_item_count	= 0;
		// Puts item i at the i-th drawn cell and records a readable description of it for the
		// result window.
		for (int index = 0; index < get_random_box_pos.Count; ++index)
		{
			string[]	temp_pos		= get_random_box_pos[index].Split(',');
			move_item_matrix[temp_pos[0].ToInt()][temp_pos[1].ToInt()]	= tempItemDB[temp_item_count]["id"].ToInt();
			temp_random_box_item.Add(string.Format("[id:{0} item:{1}/{2}/{3}]", tempItemDB[temp_item_count]["id"], tempItemDB[temp_item_count]["type"], tempItemDB[temp_item_count]["item_id"], tempItemDB[temp_item_count]["item_cnt"]));
			temp_item_count++;
		}
		
		int									move_step				= 1;
		move_direction = new List<Dictionary<string, string>>();
		
		// Reward totals start from zero on every run.
		get_box_result_coin			= 0;
		get_box_result_star			= 0;
		get_box_result_item_id		= "0";
		get_box_result_item_count	= 0;
		get_box_result_item_id_2	= "0";
		get_box_result_item_count_2	= 0;
		get_box_result_matt_id		= "0";
		get_box_result_matt_count	= 0;
		get_box_result_matt_id_2	= "0";
		get_box_result_matt_count_2	= 0;
		// Keys of the current and previous cells, newest first, so the fallback below does not
		// step straight back.
		List<string>							tile_num		= new List<string>();
		

		// Each pass moves one cell, so the walk takes at most move_count_max steps; it can stop
		// early when no move is allowed.
		while (move_step <= move_count_max)
		{
			List<string>						okMoveDir		= new List<string>();
			
			// Dropping the oldest key before inserting keeps at most two: after (8,8) then (7,8),
			// it holds "78" and "88".
			if (tile_num.Count >= 2)
			{
				tile_num.RemoveAt(tile_num.Count - 1);
			}
			
			tile_num.Insert(0, string.Format("{0}{1}", now_wid, now_hei));

			// First choice: neighbours still marked 1, that is, open and unvisited. up and down
			// change wid, left and right change hei, and the bounds checks keep moves off walls 0
			// and 16.
			if (move_OX_matrix[now_wid - 1][now_hei] == 1)
			{
				if (now_wid - 1 > 0)
				{
					okMoveDir.Add("up");
				}
			}
			
			if (move_OX_matrix[now_wid + 1][now_hei] == 1)
			{
				if (now_wid + 1 <= size_wid)
				{
					okMoveDir.Add("down");
				}
			}
			
			if (move_OX_matrix[now_wid][now_hei - 1] == 1)
			{
				if (now_hei - 1 > 0)
				{
					okMoveDir.Add("left");
				}
			}
			
			if (move_OX_matrix[now_wid][now_hei + 1] == 1)
			{
				if (now_hei + 1 <= size_hei)
				{
					okMoveDir.Add("right");
				}
			}

			// When boxed in by visited cells, the walk may revisit any in-bounds neighbour except
			// the current and previous cells if treasure_move_joongbok is "1"; otherwise it ends
			// here.
			if (okMoveDir.Count == 0)
			{
				if (msystem.SettingLoad(string.Format("treasure_move_joongbok")) == "1")
				{
					if (!tile_num.Contains(string.Format("{0}{1}", (now_wid - 1), now_hei)))
					{
						if (now_wid - 1 > 0)
						{
							okMoveDir.Add("up");
						}
					}
					
					if (!tile_num.Contains(string.Format("{0}{1}", (now_wid + 1), now_hei)))
					{
						if (now_wid + 1 <= size_wid)
						{
							okMoveDir.Add("down");
						}
					}
					
					if (!tile_num.Contains(string.Format("{0}{1}", now_wid, (now_hei - 1))))
					{
						if (now_hei - 1 > 0)
						{
							okMoveDir.Add("left");
						}
					}
					
					if (!tile_num.Contains(string.Format("{0}{1}", now_wid, (now_hei + 1))))
					{
						if (now_hei + 1 <= size_hei)
						{
							okMoveDir.Add("right");
						}
					}
				}
				else
				{
					break;
				}
			}
			
			// If that still leaves nothing, any in-bounds neighbour is allowed, including the
			// previous cell.
			if (okMoveDir.Count == 0)
			{
				if (msystem.SettingLoad(string.Format("treasure_move_joongbok")) == "1")
				{
					if (now_wid - 1 > 0)
					{
						okMoveDir.Add("up");
					}
					
					if (now_wid + 1 <= size_wid)
					{
						okMoveDir.Add("down");
					}
					
					if (now_hei - 1 > 0)
					{
						okMoveDir.Add("left");
					}
					
					if (now_hei + 1 <= size_hei)
					{
						okMoveDir.Add("right");
					}
				}
				else
				{
					break;
				}
			}

			// Picks uniformly among the allowed directions; the int overload of Random.Range
			// excludes the upper bound.
			string 	move_dir = okMoveDir[(UnityEngine.Random.Range(0, okMoveDir.Count))];
			
			switch (move_dir)
			{
				case "up":
					now_wid--;
					break;
					
				case "down":
					now_wid++;
					break;
					
				case "left":
					now_hei--;
					break;
					
				case "right":
					now_hei++;
					break;
			}
			// Marks the new cell visited so the first pass never picks it again; the start's 2 is
			// replaced only if the walk comes back to it.
			move_OX_matrix[now_wid][now_hei]	= 0;


			Dictionary<string, string>			temp_move_dir			= new Dictionary<string, string>();
			temp_move_dir.Add("move_dir",		move_dir);
			// Step records write positions hei first, the reverse of the matrix index.
			temp_move_dir.Add("box_pos",		string.Format("{0}_{1}", now_hei, now_wid));
			temp_move_dir.Add("box",			move_item_matrix[now_wid][now_hei].ToString());
			temp_move_dir.Add("tile_index",		string.Format("{0}{1}", now_hei, now_wid));
			// Collecting a box adds its reward and clears the cell, so a revisit gets nothing.
			if (move_item_matrix[now_wid][now_hei] != 0)
			{
				Dictionary<string, string>			tempBoxItem		= OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_treasure_item", "id", move_item_matrix[now_wid][now_hei].ToString())[0];
				ResultAddBoxItems(tempBoxItem);
				temp_move_dir.Add("item_type",		tempBoxItem["type"]);
				temp_move_dir.Add("item_id",		tempBoxItem["item_id"]);
				temp_move_dir.Add("item_cnt",		tempBoxItem["item_cnt"]);
				move_item_matrix[now_wid][now_hei]	= 0;
			}

			move_direction.Add(temp_move_dir);

			move_step++;
		}
		
		// 장비 보물 파밍 쿠폰
		int											EqiupSkillBoxCount		= Equip_Skill.GetGogumaBoxCount(Memory.Instance.user_Equip_slot_1_badge);
		// Badge boxes are drawn before the post, so their rewards are in the same totals.
		EqiupSkillBox	= GetEquipSkillBox(EqiupSkillBoxCount, tempItemDB);

		// The loading view stays until ResultTreasureHunt closes it.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		string										url_pass		= Memory.Instance.serverUrl + "/ajax_CompleteTreasureHunt_v2.aspx";
		Dictionary<string,string>					post_data		= new Dictionary<string,string>();
		post_data.Add("uuid",                                    Memory.Instance.uuid);
		post_data.Add("user_key",                                Memory.Instance.userkey);
		post_data.Add("treasure_hunt_slot_idx",					 Memory.Instance.TreasureMandrakeList[select_id]["slot_idx"]);
		// The type is sent as mandType plus 3, as in ResetTreasureHunt.
		post_data.Add("treasure_hunt_mandrake_type",			(Memory.Instance.TreasureMandrakeList[select_id]["mandType"].ToInt() + 3).ToString());
		post_data.Add("treasure_hunt_mandrake_id",				 Memory.Instance.TreasureMandrakeList[select_id]["id"]);
		post_data.Add("use_star",								use_star);
		// Coins are box coins plus a fixed amount per step taken: 150 from boxes, 19 steps and a
		// treasure_move_get_coin of 5 give 245.
		post_data.Add("reward_money",                            string.Format("{0}", get_box_result_coin + move_direction.Count * msystem.SettingLoad("treasure_move_get_coin").ToInt()));
		post_data.Add("reward_star",							 string.Format("{0}", get_box_result_star));
		post_data.Add("reward_inventory_item_id",                get_box_result_item_id);
		post_data.Add("reward_inventory_item_count",             get_box_result_item_count.ToString());
		post_data.Add("reward_inventory_item_id_2",                get_box_result_item_id_2);
		post_data.Add("reward_inventory_item_count_2",             get_box_result_item_count_2.ToString());
		post_data.Add("reward_material_item_id",                 get_box_result_matt_id);
		post_data.Add("reward_material_item_count",              get_box_result_matt_count.ToString());
		post_data.Add("reward_material_item_id_2",                 get_box_result_matt_id_2);
		post_data.Add("reward_material_item_count_2",              get_box_result_matt_count_2.ToString());
		post_data.Add("reward_mandrake_composite_id",			"0");
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<CompleteTreasureHuntResponse_v2>(url_pass, post_data, ResultTreasureHunt, Fail_Connect);
	}
	
	/// <summary>
	/// Adds one box's reward to the running totals by type; other types are ignored. Type "1" is
	/// coins (item_id "1") or stars (item_id "2"). Type "2" inventory items fill slot 1, then slot
	/// 2; a third distinct id is counted on slot 2, and the entry's item_id is rewritten to slot
	/// 2's id.
	/// </summary>
	void ResultAddBoxItems(Dictionary<string, string> getItemData)
	{
		switch (getItemData["type"])
		{
			case "1":
				{
					switch (getItemData["item_id"])
					{
						case "1":
							get_box_result_coin			+= getItemData["item_cnt"].ToInt();
							break;
							
						case "2":
							get_box_result_star			+= getItemData["item_cnt"].ToInt();
							break;
					}
				}
				break;
				
			case "2":
				{
					if (get_box_result_item_id == "0")
					{
						get_box_result_item_id		= getItemData["item_id"];
						get_box_result_item_count	+= getItemData["item_cnt"].ToInt();
					}
					else if (get_box_result_item_id == getItemData["item_id"])
					{
						get_box_result_item_count	+= getItemData["item_cnt"].ToInt();
					}
					else if (get_box_result_item_id_2 == "0")
					{
						get_box_result_item_id_2	= getItemData["item_id"];
						get_box_result_item_count_2	+= getItemData["item_cnt"].ToInt();
					}
					else
					{
						if (get_box_result_item_id_2 != getItemData["item_id"])
						{
							getItemData["item_id"] = get_box_result_item_id_2;
						}
						get_box_result_item_count_2	+= getItemData["item_cnt"].ToInt();
					}
				}
				break;
				
			// Materials use two slots the same way, but a count is added only while the player's
			// held amount is below combine_getmate_limit; the id is stored even when the count is
			// not.
			case "6":
				{
					if (get_box_result_matt_id == "0")
					{
						get_box_result_matt_id		= getItemData["item_id"];

						if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
						{
							get_box_result_matt_count	+= getItemData["item_cnt"].ToInt();
						}
					}
					else if (get_box_result_matt_id == getItemData["item_id"])
					{
						if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
						{
							get_box_result_matt_count	+= getItemData["item_cnt"].ToInt();
						}
					}
					else if (get_box_result_matt_id_2 == "0")
					{
						get_box_result_matt_id_2	= getItemData["item_id"];

						if (Memory.Instance.MaterialData.Get(get_box_result_matt_id_2.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
						{
							get_box_result_matt_count_2	+= getItemData["item_cnt"].ToInt();
						}
					}
					else
					{
						// A third distinct material goes to whichever slot has the lower numeric
						// id: with slots 5 and 9, id 12 is counted on slot 5 and its entry is
						// rewritten to 5.
						if (get_box_result_matt_id_2 != getItemData["item_id"])
						{
							if(get_box_result_matt_id.ToInt() < get_box_result_matt_id_2.ToInt())
							{
								getItemData["item_id"] = get_box_result_matt_id;

								if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
								{
									get_box_result_matt_count	+= getItemData["item_cnt"].ToInt();
								}
							}
							else
							{
								getItemData["item_id"] = get_box_result_matt_id_2;

								if (Memory.Instance.MaterialData.Get(get_box_result_matt_id_2.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
								{
									get_box_result_matt_count_2	+= getItemData["item_cnt"].ToInt();
								}
							}
						}
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Applies the server's reward values, not the local totals. On success it subtracts the spent
	/// stars and refreshes the top menu, then adds money and stars, plus any item or material with
	/// a non-zero id.
	/// </summary>
	private void ResultTreasureHunt(CompleteTreasureHuntResponse_v2 result)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		if (result.result == 0)
		{
			// star
			msystem.ChangeUserData(2, result.use_star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

			msystem.ChangeUserData(1, result.reward_money, true);
			msystem.ChangeUserData(2, result.reward_star, true);

			if (result.reward_inventory_item_id != 0)
			{	
				msystem.ChangeItemCount(result.reward_inventory_item_id, true, result.reward_inventory_item_count);
			}
			
			if (result.reward_inventory_item_id_2 != 0)
			{	
				msystem.ChangeItemCount(result.reward_inventory_item_id_2, true, result.reward_inventory_item_count_2);
			}
			
			if (result.reward_material_item_id != 0)
			{
				Memory.Instance.MaterialData.Inc(result.reward_material_item_id, result.reward_material_item_count);
			}
			if (result.reward_material_item_id_2 != 0)
			{
				Memory.Instance.MaterialData.Inc(result.reward_material_item_id_2, result.reward_material_item_count_2);
			}

			// Destroy takes effect at the end of the frame, so marking the slot complete
			// afterwards still runs.
			ShowResultWindow();
			
			Memory.Instance.TreasureMandrakeList[select_id]["is_complete"]		= "True";
		}
		else
		{
			Fail_Connect(result.result, "error");
		}
	}
	
	
	/// <summary>
	/// Removes this window and hands the walk, the box layout and the badge boxes to the result
	/// scene.
	/// </summary>
	void ShowResultWindow()
	{
		Destroy(this.gameObject);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Tamhum_Goguma_Result(move_direction, select_id, move_count_max, get_random_box_pos, temp_random_box_item, EqiupSkillBox);
	}
	
	
	/// <summary>
	/// Plays a sound, refreshes the label on the Tamhum_Main object if one exists, and fires
	/// close_win on the window's state machine.
	/// </summary>
	void CloseWin()
	{
		if (isCloseWin)
		{
			return;
		}
		isCloseWin = true;
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);

		// mandrake package icon label reord
		if (GameObject.Find("Tamhum_Main(Clone)"))
		{
			GameObject.Find("Tamhum_Main(Clone)").gameObject.GetComponent<Tamhum_goguma>().SetNewLabel();
		}

		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton	= false;
	}

	/// <summary>
	/// Draws a_box_count extra boxes; zero gives an empty list. Each draw builds a ProbCalc2 from
	/// every item id in a_getDB and its equip_skill_prob value. It looks up the id returned by
	/// GetNext and adds that box's reward to the totals.
	/// </summary>
	private List<Dictionary<string, string>> GetEquipSkillBox(int a_box_count, Dictionary<int, Dictionary<string, string>> a_getDB)
	{
		List<Dictionary<string, string>>			returnBox		= new List<Dictionary<string, string>>();
		if (a_box_count == 0)
		{
			return returnBox;
		}
		
		for (int index = 0; index < a_box_count; index++)
		{
			string[]	temp_id			= new string[a_getDB.Count];
			int[]		temp_Prob		= new int[a_getDB.Count];
			
			for (int index1 = 0; index1 < a_getDB.Count; index1++)
			{
				temp_id[index1]		= a_getDB[index1]["id"].ToString();
				temp_Prob[index1]	= a_getDB[index1]["equip_skill_prob"].ToInt();
			}
			
			ProbCalc2					probCalcBoxItem	= new ProbCalc2(temp_id, temp_Prob);

			Dictionary<string, string>	tempBoxItem		= OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_treasure_item", "id", probCalcBoxItem.GetNext())[0];
			ResultAddBoxItems(tempBoxItem);
			
			Dictionary<string, string>	retdict		= new Dictionary<string, string>();
			retdict.Add("item_type",		tempBoxItem["type"]);
			retdict.Add("item_id",			tempBoxItem["item_id"]);
			retdict.Add("item_cnt",			tempBoxItem["item_cnt"]);
			retdict.Add("box_type",			"1");
			returnBox.Add(retdict);
		}
		
		return returnBox;
	}
}
