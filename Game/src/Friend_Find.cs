/*
 * Drives a friend-finder window. It first loads a badge animation library, then asks the server
 * for five recommended users, loads the avatar icon atlas group each of those users needs, and
 * fills the fixed slots under ListGrid. A nickname search follows the same path with its own group
 * queue, and shows paged results of five per page; the next and previous buttons request a new
 * page. Both flows share load_icon_col, a cache of atlases keyed by group name, and skip any group
 * already in it. Bundles load one at a time: each callback advances an index and calls the check
 * method again until its queue is done. Handling the reply to a friend request reloads the
 * recommended list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using OwlDataAssetComponent;

public class Friend_Find : MonoBehaviour {

	public GameObject inputnickPanel;
	public UILabel InfoLabel;
	public GameObject PagePanel;
	public GameObject ListGrid;	

	/// <summary>
	/// Set by TypeNickName from the input field. FindFriend will not search while it is null or
	/// empty, and GetFindPage sends it URL-escaped as UTF-8.
	/// </summary>
	private string inputnickname;

	/// <summary>
	/// Search page being shown, starting at 1. PageNext and PagePrev change it before requesting,
	/// and ShowPageInfo hides whichever button would move it below 1 or past the last page.
	/// </summary>
	private int currentpage;
	private GameObject listpageNext;
	private GameObject listpagePrev;

	/// <summary>
	/// Queue of icon groups for the recommended list. Neither it nor load_group_index is ever
	/// cleared, so a later call only loads the groups appended after the index.
	/// </summary>
	List<string> load_group_list = new List<string>();
	/// <summary>
	/// Loaded atlases keyed by group name or "mix". ListSlot looks avatar icons up here, so a
	/// user's group must be loaded before that user's slot is filled.
	/// </summary>
	Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();
	
	/// <summary>
	/// Root of the recommended-users reply, kept so ShowUserList can read it after the icon loads
	/// finish.
	/// </summary>
	XmlNode getXmlData;

	int load_group_index = 0;
	int load_group_count;

	/// <summary>
	/// Total matches reported by the server, and the number of users in the current page of search
	/// results.
	/// </summary>
	int getcount_total = 0;
	int getcount_page = 0;

	XmlNode getXmlDataFinded;
	int load_group_index_add = 0;
	int load_group_count_add;
	
	/// <summary>
	/// Search-side counterpart of load_group_list, with its own index so the two queues advance
	/// independently.
	/// </summary>
	List<string> load_group_list_add = new List<string>();

	// 장비 아이템 보여주기용.
	tk2dSpriteAnimation Asset_EquipItem_clip;

	void CloseWin()	{
		GameObject.Find("soundControl").gameObject.GetComponent <System_Sound>().PlaySE_ID (1);
		this.GetComponent <PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton() {
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Entry point: it sets the page to 1 and hides paging. The work then continues in callbacks:
	/// badge library, recommendation request, icon loads, and finally ShowUserList.
	/// </summary>
	public void ShowFindFriend() {

		msystem.Font_Reset(this.gameObject);

		InfoLabel.text = msystem.TextLoad(128);
		
		currentpage = 1;
		listpageNext = PagePanel.transform.Find("friend_page_next").gameObject;
		listpagePrev = PagePanel.transform.Find("friend_page_prev").gameObject;

		PagePanel.SetActive(false);
		GameObject.Find("mainControl").GetComponent <Main_Control>().ShowLoading();

		GetAssetBundle_EquipItem();
	}

	void LoadRecommand() {

		// 서버에서 추천 유저정보 받아오기.

		string url = Memory.Instance.serverUrl + "/ajax_GetRecommandedUsers.aspx";
		
		Dictionary<string, string> input = new Dictionary<string, string>();
		input.Add("UUID_Player", Memory.Instance.uuid);
		input.Add("user_key", Memory.Instance.userkey);
		input.Add("count", "5");
		
		// Request_Form only starts the request; the reply arrives in GetRecommanded or
		// Fail_ConnectRecomand.
		GetComponent <HttpRequester>().Request_Form(url, input, GetRecommanded, Fail_ConnectRecomand);

	}

	void Fail_ConnectRecomand() {
		GameObject.Find("mainControl").GetComponent <Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent <Main_Control>().Alert (msystem.TextLoad(38),msystem.TextLoad(3),0,string.Empty);
		// Unlike Fail_Connect, a failed recommendation fetch also closes the window.
		CloseWin();
	}

	void GetRecommanded(XmlDocument xmlData) {
		
		// The document's second child is taken as the root, and ShowUserList later reads users
		// from its children by position.
		getXmlData = xmlData.ChildNodes[1];

		XmlNodeList list_xml = getXmlData.SelectNodes("//recommandeduser");

		for(int i=0; i<list_xml.Count; i++) {
			
			string avata_id = list_xml.Item(i).ChildNodes[2].InnerText;
			
			// Avatar "0" is treated as avatar "1", and ListSlot does the same, so both pick the
			// same group.
			if(avata_id == "0") {
				avata_id = "1";
			}
			
			Dictionary<string, string> avata_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
			string group = null;
			
			
			// m_type "2" uses the mix atlas. Any other m_type takes its group from the mandrake
			// data; for example, group "3" is later loaded from icon_mand_group3.unity3d.
			if(avata_row["m_type"] == "2") {
				group = "mix";
			} else {
				Dictionary<string, string> Mand_info = msystem.GetMandrakeData (avata_row["m_type"], avata_row["m_id"]);
				group = Mand_info["group"];
			}
			
			// Skipping groups that are already cached or already queued keeps Dictionary.Add in
			// LoadFriendsIcon from throwing on a duplicate key.
			if(!load_icon_col.ContainsKey(group) && !load_group_list.Contains(group)) {
				load_group_list.Add (group);
			}			
			
		}
		
		load_group_count = load_group_list.Count;

		CheckFriendIconLoad();

	}


	/// <summary>
	/// Bundles load one per call, and LoadFriendsIcon increments the index and returns here.
	/// ShowUserList therefore runs only after the last group has loaded, or at once if nothing new
	/// is queued.
	/// </summary>
	void CheckFriendIconLoad() {
		
		if(load_group_index < load_group_count) {
			
			if(load_group_list[load_group_index] == "mix") {
				GetComponent <AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);			
			}else {				
				GetComponent <AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_group_list[load_group_index]), LoadFriendsIcon);			
			}			
		}else {		
			ShowUserList();
		}			
	}
	
	void LoadFriendsIcon(AssetBundle tmp_AssetBundle) {
		
		tk2dSpriteCollectionData icon_atlas=null;
		
		if(load_group_list[load_group_index] == "mix") {
			icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}else {
			icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_group_list[load_group_index]));
		}
		
		load_icon_col.Add(load_group_list[load_group_index], icon_atlas);
		// Unload(false) releases the bundle but keeps the atlas already loaded from it, which the
		// cache still holds.
		tmp_AssetBundle.Unload (false);
					
		load_group_index++;
		CheckFriendIconLoad();
	}


	void ShowUserList() {
		
		// The root's first child is not a user. A root with four children therefore gives three
		// users, read from children 1 to 3 through data_index = i + 1.
		int user_count = getXmlData.ChildNodes.Count - 1;
		int data_index = 0;
		
		for(int i=0; i<ListGrid.transform.childCount; i++) {
			
			GameObject Slot = ListGrid.transform.GetChild(i).gameObject;
			
			data_index = i + 1;
			
			// Slots beyond the user count are hidden, and the number of children in ListGrid caps
			// how many users can show.
			if(i < user_count) {
				
				Slot.SetActive(true);
				
				// User fields are read by position: 0 uuid, 1 nickname, 2 avatar id, 3 mandrake
				// count, 5 comment, 6 and 7 badge ids. Child 4 is not read.
				string friend_uuid = getXmlData.ChildNodes[data_index].ChildNodes[0].InnerText;
				string nickname = getXmlData.ChildNodes[data_index].ChildNodes[1].InnerText;
				string avata_id = getXmlData.ChildNodes[data_index].ChildNodes[2].InnerText;
				string cntmandrake = getXmlData.ChildNodes[data_index].ChildNodes[3].InnerText;
				string comment = getXmlData.ChildNodes[data_index].ChildNodes[5].InnerText;

				string badge_id_1 = getXmlData.ChildNodes[data_index].ChildNodes[6].InnerText;
				string badge_id_2 = getXmlData.ChildNodes[data_index].ChildNodes[7].InnerText;

				ListSlot( Slot, nickname, comment, avata_id, cntmandrake, friend_uuid, badge_id_1, badge_id_2);
			}else {
				Slot.SetActive(false);
			}
		}

		// Activation changes alter the visible slots, so the grid is told to lay them out again.
		ListGrid.GetComponent <UIGrid>().repositionNow = true;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		GameObject.Find("mainControl").GetComponent <Main_Control>().CloseLoading();
		
	}

	/// <summary>
	/// Fills one slot. Nickname and comment arrive URL-escaped and are unescaped for display. The
	/// uuid is passed in as user_key and stored on the slot's Friend_Slot.
	/// </summary>
	void ListSlot (GameObject Slot, string nickname, string comment, string avata_id, string cntmandrake, string user_key, string badge_id_1, string badge_id_2) {

		tk2dBaseSprite avata_icon = Slot.transform.Find("user_avata").GetComponent <tk2dBaseSprite>();
		
		Slot.transform.Find("user_name").GetComponent<UILabel>().text = WWW.UnEscapeURL (nickname);
		Slot.transform.Find("user_comment").GetComponent<UILabel>().text = WWW.UnEscapeURL (comment);
		Slot.transform.Find("user_mand_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
		

		// DB의 정보를 얻어 옴.
		if(avata_id == "0") {
			avata_id = "1";
		}

		Dictionary<string, string> avata_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];

		// The atlas is picked by the row's type column. A type other than "mand" or "mix" leaves
		// the slot's previous sprite in place, and a group missing from load_icon_col throws
		// KeyNotFoundException.
		if(avata_row["type"] == "mand") {
			Dictionary<string, string> Mand_info = msystem.GetMandrakeData (avata_row["m_type"], avata_row["m_id"]);
			avata_icon.SetSprite(load_icon_col[Mand_info["group"]], avata_row["icon"]);
		}else if(avata_row["type"] == "mix") {
			avata_icon.SetSprite(load_icon_col["mix"], avata_row["icon"]);
		}
		
		// When this setting is "0", the second badge is forced to "0", which hides the emoticon.
		if(msystem.SettingLoad ("social_item_system_android") == "0") {
			badge_id_2 = "0";
		}
		
		
		ShowBadgeIcon(Slot, badge_id_1);
		ShowBadgeEmoticon(Slot, badge_id_2);



		Slot.GetComponent<Friend_Slot>().friend_key = user_key;
	}

	public void TypeNickName() {
		inputnickname = inputnickPanel.GetComponent <UIInput>().value;
	}


	/// <summary>
	/// The sound plays whether or not the search runs. Every new search restarts at page 1.
	/// </summary>
	void FindFriend () {

		GameObject.Find("soundControl").gameObject.GetComponent <System_Sound>().PlaySE_ID (2);

		if(!string.IsNullOrEmpty(inputnickname)) {
			GameObject.Find("mainControl").GetComponent <Main_Control>().ShowLoading();
			currentpage = 1;
			GetFindPage();
		}else {
			GameObject.Find("mainControl").GetComponent <Main_Control>().Alert (msystem.TextLoad(17),msystem.TextLoad(3),0,string.Empty);
		}
	}

	void GetFindPage() {
		
		string url = Memory.Instance.serverUrl + "/ajax_GetFoundedUsers.aspx";
		
		Dictionary<string, string> input = new Dictionary<string, string>();
		input.Add("UUID_Player", Memory.Instance.uuid);
		input.Add("user_key", Memory.Instance.userkey);
		input.Add("NickName", WWW.EscapeURL(inputnickname, Encoding.UTF8));
		input.Add("CurrentPage", currentpage.ToString());
		
		// A failed request goes to Fail_Connect, which leaves the window open.
		GetComponent <HttpRequester>().Request_Form(url, input, GetFindFriend, Fail_Connect);
		
		
	}

	void Fail_Connect() {
		GameObject.Find("mainControl").GetComponent <Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent <Main_Control>().Alert (msystem.TextLoad(38),msystem.TextLoad(3),0,string.Empty);
	}
	
	void GetFindFriend (XmlDocument xmlData) {

		getXmlDataFinded = xmlData.ChildNodes[1];
		// The total comes from the first totalfoundeduser element; the page count is the number of
		// recommandeduser elements in this reply.
		getcount_total = System.Convert.ToInt32(xmlData.SelectNodes("//totalfoundeduser").Item(0).InnerText);
		getcount_page = xmlData.SelectNodes("//recommandeduser").Count;

		XmlNodeList list_xml = xmlData.SelectNodes("//recommandeduser");
		
		for(int i=0; i<list_xml.Count; i++) {
			
			string avata_id = list_xml.Item(i).ChildNodes[2].InnerText;
			
			if(avata_id == "0") {
				avata_id = "1";
			}
			
			Dictionary<string, string> avata_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
			string group = null;
			
			
			if(avata_row["m_type"] == "2") {
				group = "mix";
			} else {
				Dictionary<string, string> Mand_info = msystem.GetMandrakeData (avata_row["m_type"], avata_row["m_id"]);
				group = Mand_info["group"];
			}


			
			// Same deduplication as in GetRecommanded, but checked against the search queue.
			if(!load_icon_col.ContainsKey(group)) {
								if(!load_group_list_add.Contains(group)) {
					load_group_list_add.Add (group);
					}
			}			
		}
		
		load_group_count_add = load_group_list_add.Count;
	
		CheckFriendIconLoadFind();
		
	}

	/// <summary>
	/// Same one-at-a-time loading as CheckFriendIconLoad, driven by LoadFriendsIconAdd; it ends in
	/// ShowFindedUserList.
	/// </summary>
	void CheckFriendIconLoadFind() {
		
		if(load_group_index_add < load_group_count_add) {
			
			if(load_group_list_add[load_group_index_add] == "mix") {
				GetComponent <AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIconAdd);			
			}else {				
				GetComponent <AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_group_list_add[load_group_index_add]), LoadFriendsIconAdd);			
			}			
		}else {		
			ShowFindedUserList();
		}			
	}

	void LoadFriendsIconAdd(AssetBundle tmp_AssetBundle) {
		
		tk2dSpriteCollectionData icon_atlas=null;
		
		if(load_group_list_add[load_group_index_add] == "mix") {
			icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}else {
			icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_group_list_add[load_group_index_add]));
		}
		
		load_icon_col.Add(load_group_list_add[load_group_index_add], icon_atlas);

		tmp_AssetBundle.Unload (false);
		
		load_group_index_add++;
		CheckFriendIconLoadFind();
	}
	
	void ShowFindedUserList() {
		
		// With no matches on page 1, only an alert is shown and the slots keep their previous
		// contents.
		if(getcount_total == 0 && currentpage == 1) {
			GameObject.Find("mainControl").GetComponent <Main_Control>().Alert (msystem.TextLoad(130),msystem.TextLoad(3),0,string.Empty);
			
		}else {
			
			InfoLabel.text = string.Format(msystem.TextLoad(129), getcount_total);
			
			ShowPageInfo(getcount_total);
			
			int data_index = 0;
			
			for(int i=0; i<ListGrid.transform.childCount; i++) {
				
				GameObject Slot = ListGrid.transform.GetChild(i).gameObject;
				
				// Search replies have two leading children before the users, so slot 0 reads child
				// 2.
				data_index = i + 2;
				
				if(i < getcount_page) {
					
					Slot.SetActive(true);
					
					string friend_uuid = getXmlDataFinded.ChildNodes[data_index].ChildNodes[0].InnerText;
					string nickname = getXmlDataFinded.ChildNodes[data_index].ChildNodes[1].InnerText;
					string avata_id = getXmlDataFinded.ChildNodes[data_index].ChildNodes[2].InnerText;
					string cntmandrake = getXmlDataFinded.ChildNodes[data_index].ChildNodes[3].InnerText;
					string comment = getXmlDataFinded.ChildNodes[data_index].ChildNodes[5].InnerText;
					
					string badge_id_1 = getXmlDataFinded.ChildNodes[data_index].ChildNodes[6].InnerText;
					string badge_id_2 = getXmlDataFinded.ChildNodes[data_index].ChildNodes[7].InnerText;
					

					ListSlot( Slot, nickname, comment, avata_id, cntmandrake, friend_uuid, badge_id_1, badge_id_2);
				}else {
					Slot.SetActive(false);
				}
			}
		}
		
		ListGrid.GetComponent <UIGrid>().repositionNow = true;
		GameObject.Find("mainControl").GetComponent <Main_Control>().CloseLoading();
	}

	/// <summary>
	/// No bounds check is made here; ShowPageInfo hides this button on the last page.
	/// </summary>
	void PageNext() {
			GameObject.Find("mainControl").GetComponent <Main_Control>().ShowLoading();
			currentpage++;
			GetFindPage();
	}

	void PagePrev() {
			GameObject.Find("mainControl").GetComponent <Main_Control>().ShowLoading();
			currentpage--;
			GetFindPage();
	}

	void ShowPageInfo(int getcount) {

		if(getcount > 0) {
			PagePanel.SetActive(true);
			listpageNext.SetActive(true);
			listpagePrev.SetActive(true);

			// Five users per page. For example, 12 matches gives 12 / 5 = 2.4, rounded up to 3
			// pages, labelled "1 / 3". With 5 matches there is 1 page, so both buttons are hidden
			// on page 1.
			int max_page = Mathf.CeilToInt(System.Convert.ToSingle(getcount) / 5);
			PagePanel.transform.Find("friend_page").GetComponent <UILabel>().text = string.Format("{0} / {1}", currentpage, max_page);

			if(max_page <= 1 || max_page == currentpage) {
				listpageNext.SetActive(false);
			}

			if(currentpage == 1) {
				listpagePrev.SetActive(false);
			}

		}else {
			PagePanel.SetActive(false);
		}
	}



	/// <summary>
	/// Sends a friend request from the current player to the given uuid; both success and failure
	/// close the loading indicator.
	/// </summary>
	public void FriendKudasai(string friend_uuid) {
		GameObject.Find("mainControl").GetComponent <Main_Control>().ShowLoading();
		string url = Memory.Instance.serverUrl + "/ajax_RequestFriend.aspx";
		
		Dictionary<string, string> input = new Dictionary<string, string>();
		input.Add("user_key", Memory.Instance.userkey);
		input.Add("uuid_sender", Memory.Instance.uuid);
		input.Add("uuid_receiver", friend_uuid);
		
		GetComponent <HttpRequester>().Request_Form(url, input, FriendKudasaiCalled, Fail_Connect);
	}
	
	void FriendKudasaiCalled(XmlDocument xmlData) {
		
		// Reads the code attribute of the first error element. Codes 0 to 3 each show their own
		// message; any other code shows nothing.
		string errcode = xmlData.SelectNodes("//error").Item(0).Attributes.GetNamedItem("code").Value;

		GameObject.Find("mainControl").GetComponent <Main_Control>().CloseLoading();
		
		switch(errcode) {
		case "0":
			GameObject.Find("mainControl").GetComponent <Main_Control>().MsgBox(msystem.TextLoad(131),msystem.TextLoad(3),0,string.Empty);
			break;
		case "1":
			GameObject.Find("mainControl").GetComponent <Main_Control>().MsgBox(msystem.TextLoad(132),msystem.TextLoad(3),0,string.Empty);
			break;
		case "2":
			GameObject.Find("mainControl").GetComponent <Main_Control>().MsgBox(msystem.TextLoad(159),msystem.TextLoad(3),0,string.Empty);
			break;
		case "3":
			GameObject.Find("mainControl").GetComponent <Main_Control>().MsgBox(msystem.TextLoad(160),msystem.TextLoad(3),0,string.Empty);
			break;
		}
		
		// The window is then rebuilt from new recommendations, which resets the page to 1, hides
		// paging and replaces any search results.
		ShowFindFriend();
	}



	// 소셜 아이템 보여 주기.
	void GetAssetBundle_EquipItem() {
		// Recommendations are only requested from this bundle's callback, so the library is set
		// before any slot plays a badge.
		Asset_EquipItem_clip = null;
		
		GetComponent <AssetBundleLoader>().GetSingleAssetBundle("icon_badge.unity3d", GetComplete_EquilItem);		
	}
	
	void GetComplete_EquilItem(AssetBundle tmp_AssetBundle) {
		Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
		tmp_AssetBundle.Unload (false);
		LoadRecommand();
	}

	/// <summary>
	/// A badge id of "0" hides both badge and effect. Otherwise the item's clip_name from
	/// db_equip_item is played, plus its effect_clip unless that is "-".
	/// </summary>
	void ShowBadgeIcon(GameObject Slot, string badge_id) {
		
		if(badge_id == "0") {	
			
			Slot.transform.Find("user_badge").gameObject.SetActive(false);
			Slot.transform.Find("user_effect").gameObject.SetActive(false);
			
		}else {
			
			Dictionary<string, string> equip_row = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
			tk2dSpriteAnimator anim_badge = Slot.transform.Find("user_badge").GetComponent <tk2dSpriteAnimator>();
			
			
			anim_badge.gameObject.SetActive(true);
			anim_badge.Library = Asset_EquipItem_clip;
			
			anim_badge.Play(equip_row["clip_name"]);
			
			
			if(equip_row["effect_clip"] == "-") {
				
				Slot.transform.Find("user_effect").gameObject.SetActive(false);
				
			}else {
				tk2dSpriteAnimator anim_eff = Slot.transform.Find("user_effect").GetComponent <tk2dSpriteAnimator>();
				
				anim_eff.gameObject.SetActive(true);
				anim_eff.Library = Asset_EquipItem_clip;
				
				anim_eff.Play(equip_row["effect_clip"]);
				
				
			}
			
		}
		
	}

	/// <summary>
	/// Same pattern for the emoticon: "0" hides it, and any other id plays that item's clip_name
	/// from the shared library.
	/// </summary>
	void ShowBadgeEmoticon(GameObject Slot, string badge_id2) {
		
		if(badge_id2 == "0") {			
			Slot.transform.Find("user_emoticon").gameObject.SetActive(false);			
		}else {
			
			tk2dSpriteAnimator anim_emoticon = Slot.transform.Find("user_emoticon").GetComponent <tk2dSpriteAnimator>();
			
			anim_emoticon.gameObject.SetActive(true);
			anim_emoticon.Library = Asset_EquipItem_clip;
			
			Debug.Log (badge_id2);
			
			
			anim_emoticon.Play(OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0]["clip_name"]);
			
			
		}
		
	}
}
