/*
 * Shows pending friend requests five to a page and lets the player accept or decline each one.
 * ShowRequestFriend resets to page 1 and fetches a page. GetRecommanded parses the XML, updates
 * the count labels and collects the distinct icon groups. Asset bundles for those groups are then
 * loaded one after another, followed by the badge bundle, and only then does ShowFriendList fill
 * the slots. Accepting or declining posts a confirmation and fetches the current page again, which
 * runs the same chain. The loaded icon atlases and group bookkeeping stay across fetches, so only
 * new groups are loaded later.
 */
using System;
using system;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

public class Friend_Request : MonoBehaviour
{
	public UILabel Label_Request_Count;
	public UILabel Label_Friend_Count;
	
	public GameObject PagePanel;
	public GameObject ListGrid;
	
	/// <summary>
	/// The page number starts at 1 and is sent as CurrentPage. PageNext and PagePrev change it
	/// without bounds checks and rely on ShowPageInfo hiding the buttons at either end.
	/// </summary>
	int currentpage;
	private GameObject listpageNext;
	private GameObject listpagePrev;
	
	/// <summary>
	/// ChildNodes[1] of the last reply. ShowFriendList reads each slot's fields from its children.
	/// </summary>
	private XmlNode getXmlData;
	/// <summary>
	/// getcount_total counts requests across all pages, and getcount_page counts the entries on the
	/// current page.
	/// </summary>
	private int getcount_total;
	private int getcount_page;
	
	/// <summary>
	/// The index is never reset and load_group_list only grows, so each group's bundle is loaded
	/// once per component. For example, page 1 with groups [A, mix] leaves the index at 2; page 2
	/// adding B loads only B.
	/// </summary>
	private int load_group_index = 0;
	private int load_group_count;
	List<string> load_group_list = new List<string>();
	/// <summary>
	/// Atlases are keyed by group id or "mix". ListSlot looks them up here, so every avatar shown
	/// must have its group loaded first.
	/// </summary>
	Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();
	
	private tk2dSpriteAnimation Asset_EquipItem_clip = null;
	
	public Friend_Request ()
	{
		
	}
	
	void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	public void ShowRequestFriend ()
	{
		msystem.Font_Reset(gameObject);
		this.currentpage = 1;
		listpageNext = PagePanel.transform.Find("friend_page_next").gameObject;
		listpagePrev = PagePanel.transform.Find("friend_page_prev").gameObject;
		PagePanel.SetActive(false);
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		GetRequestList();
	}
	
	private void GetRequestList()
	{
		string Url = Memory.Instance.serverUrl + "/ajax_GetRequestedFriendList.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("uuid", Memory.Instance.uuid);
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("CurrentPage", this.currentpage.ToString());
		GetComponent<HttpRequester>().Request_Form(Url, param, new HttpRequester.delegate_RecProc(GetRecommanded), new HttpRequester.delegate_ErrorHandler(Fail_ConnectRequest));
	}
	
	private void Fail_ConnectRequest()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		CloseWin();
	}
	
	private void GetRecommanded(XmlDocument xmlData)
	{
		// getXmlData keeps only ChildNodes[1] of the reply. The total count is still read from the
		// whole document.
		getXmlData = xmlData.ChildNodes[1];
        Debug.Log(getXmlData.InnerXml);
		
		XmlNodeList requested_users = getXmlData.SelectNodes("//requestedusers");
		getcount_page = requested_users.Count;
		getcount_total = Convert.ToInt32(xmlData.SelectNodes("//totalrequestedusers").Item(0).InnerText);
		Label_Request_Count.text = string.Format(msystem.TextLoad(134), getcount_total);
		Label_Friend_Count.text = string.Format(msystem.TextLoad(135), Memory.Instance.friendcount, Memory.Instance.friendMax);
		
		for(int i = 0; i < requested_users.Count; i++)
		{
			// The third child of each entry is the avatar id. "0" is mapped to "1" exactly as in
			// ListSlot, so both resolve the same icon row.
			string avata_id = requested_users.Item(i).ChildNodes[2].InnerText;
			if(avata_id == "0")
				avata_id = "1";
			Dictionary<string, string> avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
			string groupid = null;
			// Icons with m_type "2" come from the shared mix atlas. Every other icon uses its
			// mandrake's group atlas.
			if(avata_icon["m_type"] == "2")
			{
				groupid = "mix";
			}
			else
			{
				Dictionary<string, string> mandrake = msystem.GetMandrakeData(avata_icon["m_type"], avata_icon["m_id"]);
				groupid = mandrake["group"];
			}
			
			if(!load_group_list.Contains(groupid))
			{
				load_group_list.Add(groupid);
			}
		}
		load_group_count = load_group_list.Count;
		CheckFriendIconLoad();
	}

    private void CheckFriendIconLoad()
    {
		if(load_group_index < load_group_count)
		{
			// Only one bundle is requested per call. The next request is made from
			// LoadFriendsIcon, so loads run in order and load_group_index still names the group
			// the callback receives.
			if(load_group_list[load_group_index] == "mix")
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", new AssetBundleLoader.dlg_LoadAB(LoadFriendsIcon));
			}
			else
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_group_list[load_group_index]), new AssetBundleLoader.dlg_LoadAB(LoadFriendsIcon));
			}
		}
		else
		{
			// After all groups are loaded, the badge bundle is fetched, and its callback displays
			// the list.
			GetAssetBundle_EquipItem();
		} 
	}
	
	private void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData col = null;
		if(load_group_list[load_group_index] == "mix")
		{
			col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}
		else
		{
			col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_group_list[load_group_index]));
		}
		load_icon_col.Add(load_group_list[load_group_index], col);
		// Unload(false) releases the bundle but keeps the loaded atlas usable.
		tmp_AssetBundle.Unload(false);
		load_group_index++;
		CheckFriendIconLoad();
	}
	
	private void ShowFriendList()
	{
		// An empty page beyond page 1 steps back one page and fetches again. For example, with 11
		// requests, accepting the only entry on page 3 leaves 10, so page 2 is fetched.
		if(getcount_total > 0 && getcount_page == 0 && currentpage > 1)
		{
			currentpage--;
			GetRequestList();
			return;
		}
		if(getcount_total > 0)
		{
			ShowPageInfo(getcount_total);
			int j = 0;
			for(int i = 0; i < ListGrid.transform.childCount; i++)
			{
				GameObject Slot = ListGrid.transform.GetChild(i).gameObject;
				// The first two children of getXmlData are skipped, so slot i reads child i+2.
				// Child index 4 of an entry is not read.
				j = i + 2;
				if(i < getcount_page)
				{
					Slot.SetActive(true);
					string user_key = getXmlData.ChildNodes[j].ChildNodes[0].InnerText;
					string nickname = getXmlData.ChildNodes[j].ChildNodes[1].InnerText;
					string avata_id = getXmlData.ChildNodes[j].ChildNodes[2].InnerText;
					string cntmandrake = getXmlData.ChildNodes[j].ChildNodes[3].InnerText;
					string comment = getXmlData.ChildNodes[j].ChildNodes[5].InnerText;
					string badge_id_1 = getXmlData.ChildNodes[j].ChildNodes[6].InnerText;
					string badge_id_2 = getXmlData.ChildNodes[j].ChildNodes[7].InnerText;
					
					ListSlot(Slot, nickname, comment, avata_id ,cntmandrake , user_key, badge_id_1, badge_id_2);
				}
				else
				{
					Slot.SetActive(false);
				}
			}
			// repositionNow makes the UIGrid lay out only the active slots on its next update.
			ListGrid.GetComponent<UIGrid>().repositionNow = true;
			GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		}
		else
		{
			// With no requests left the window closes. Loading is closed in both branches, but the
			// refetch path above returns before reaching it.
			CloseWin();
		}
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}
	
	void ListSlot(GameObject Slot, string nickname, string comment, string avata_id, string cntmandrake, string user_key, string badge_id_1, string badge_id_2)
	{
		var avata_sprite = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();
		Slot.transform.Find("user_name").GetComponent<UILabel>().text = WWW.UnEscapeURL(nickname);
		Slot.transform.Find("user_comment").GetComponent<UILabel>().text = WWW.UnEscapeURL(comment);
		Slot.transform.Find("user_mand_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
		if(avata_id == "0")
			avata_id = "1";
		Dictionary<string, string> avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
		// The atlas is chosen by the row's "type" here, whereas GetRecommanded chose groups by
		// m_type. A type other than "mand" or "mix" leaves the sprite unchanged.
		if(avata_icon["type"] == "mand")
		{
			Dictionary<string, string> mandrake = msystem.GetMandrakeData(avata_icon["m_type"], avata_icon["m_id"]);
			avata_sprite.SetSprite(load_icon_col[mandrake["group"]], avata_icon["icon"]);
		}
		else if(avata_icon["type"] == "mix")
		{
			avata_sprite.SetSprite(load_icon_col["mix"], avata_icon["icon"]);
		}
		// When this setting is "0", the emoticon badge is hidden for every slot.
		if(msystem.SettingLoad("social_item_system_android") == "0")
        {
            badge_id_2 = "0";
        }
		
		ShowBadgeIcon(Slot, badge_id_1);
		ShowBadgeEmoticon(Slot, badge_id_2);
		Slot.GetComponent<Friend_Slot>().friend_key = user_key;
	}
	
	void PageNext()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		currentpage++;
		GetRequestList();
	}
	
	void PagePrev()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		currentpage--;
		GetRequestList();
	}
	
	void ShowPageInfo(int getcount)
	{
		
	    if (getcount > 0)
	    {
			PagePanel.SetActive(true);
	        listpageNext.SetActive(true);
	        listpagePrev.SetActive(true);
			
	        // Five entries per page: 12 requests give 12 / 5 = 2.4, which rounds up to 3 pages.
	        int max_page = Mathf.CeilToInt(Convert.ToSingle(getcount) / 5);
	        PagePanel.transform.Find("friend_page").gameObject.GetComponent<UILabel>().text = string.Format("{0} / {1}", currentpage, max_page);
	
	        // Next is hidden on the last page or when there is a single page, and Prev is hidden
	        // on page 1.
	        if(max_page <= 1 || max_page == currentpage)
	        {
	            listpageNext.SetActive(false);
	        }
	        if(currentpage == 1)
	        {
	            listpagePrev.SetActive(false);
	        }
	    }
	    else
	    {
	       PagePanel.SetActive(false);
	    }
	}
	
	void Fail_Connect()
    {
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }
	
	public void ConfirmFriendYes(string friend_userkey)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_ConfirmFriendRequest.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("UUID_Player", Memory.Instance.uuid);
		param.Add("UUID_Friend", friend_userkey);
		param.Add("Confirm", "YES");
		GetComponent<HttpRequester>().Request_Form(Url, param, new HttpRequester.delegate_RecProc(AcceptActionYES), new HttpRequester.delegate_ErrorHandler(Fail_Connect));
	}
	
	private void AcceptActionYES(XmlDocument xmlData)
	{
		// The whole reply text is compared against the status words, and anything unrecognised
		// shows the connection alert.
		string result = xmlData.InnerText;
		if(result == "SUCCESS")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(136), msystem.TextLoad(3), 0, string.Empty);
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
		else if(result == "FRIEND_FULL")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(137), msystem.TextLoad(3), 0, string.Empty);
		}
		else if(result == "FRIEND_TARGET_FULL")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(138), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		}
		// The page is fetched again whatever the outcome. That chain ends in ShowFriendList, which
		// closes the loading overlay shown earlier.
		GetRequestList();
	}
	
	public void AcceptFriend_CANCEL(string friend_userkey)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_ConfirmFriendRequest.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("UUID_Player", Memory.Instance.uuid);
		param.Add("UUID_Friend", friend_userkey);
		param.Add("Confirm", "NO");
		GetComponent<HttpRequester>().Request_Form(Url, param, new HttpRequester.delegate_RecProc(AcceptActionNO), new HttpRequester.delegate_ErrorHandler(Fail_Connect));
	}
	
	private void AcceptActionNO(XmlDocument xmlData)
	{
		// The decline reply is not inspected; the friend list and the request page are both
		// refreshed.
		GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		GetRequestList();
	}
	
	private void GetAssetBundle_EquipItem ()
	{
		// The badge library is cleared and loaded again on every page fetch.
		Asset_EquipItem_clip = null;
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_badge.unity3d", new AssetBundleLoader.dlg_LoadAB(GetComplete_EquilItem));
	}
	
	private void GetComplete_EquilItem (AssetBundle tmp_AssetBundle)
	{
		Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
		tmp_AssetBundle.Unload(false);
		ShowFriendList();
	}
	
	void ShowBadgeIcon (GameObject Slot, string badge_id)
	{
		if(badge_id == "0")
		{
			Slot.transform.Find("user_badge").gameObject.SetActive(false);
			Slot.transform.Find("user_effect").gameObject.SetActive(false);
		}
		else
		{
			Dictionary<string, string> item_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
			var anim = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
			anim.gameObject.SetActive(true);
			// The badge and its effect share the library from icon_badge. An effect_clip of "-"
			// means the badge has no effect and that object is hidden.
			anim.Library = Asset_EquipItem_clip;
			anim.Play(item_data["clip_name"]);
			if(item_data["effect_clip"] == "-")
			{
				Slot.transform.Find("user_effect").gameObject.SetActive(false);			
			}
			else
			{
				var effect_anim = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator>();
				effect_anim.gameObject.SetActive(true);
				effect_anim.Library = Asset_EquipItem_clip;
				effect_anim.Play(item_data["effect_clip"]);
			}
		}
	}
	
	void ShowBadgeEmoticon(GameObject Slot, string badge_id2)
	{
		if(badge_id2 == "0")
		{
			Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
		}
		else
		{
			var anim = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
			anim.gameObject.SetActive(true);
			anim.Library = Asset_EquipItem_clip;
			// The first db_equip_item row with this item_id supplies the emoticon's clip name.
			Dictionary<string, string> item_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0];
			anim.Play(item_data["clip_name"]);
		}
	}
}
