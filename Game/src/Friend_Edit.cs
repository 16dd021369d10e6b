/*
 * Edits the player's profile: a nickname change that costs currency, plus comment, avatar icon and
 * illustration. ShowWindow looks up the avatar row and loads the icon asset bundle for its group
 * asynchronously. LoadFriendsIcon then pulls the atlas and calls ViewMyInfo, which fills the
 * fields and shows the window. A nickname change runs ConfirmNickName, which checks the balance,
 * then a confirm dialog, ConfirmNickNameYes, and finally ConfirmChangeNick. Comment, avatar and
 * illustration changes all go through SetUserInfo. Both server replies update Memory and call
 * ShowWindow again to redraw.
 */
using UnityEngine;
using MiniJSON;
using Syderex.CodeExtensions;
using System.Collections.Generic;
using System.Xml;
using System.Text;

public class Friend_Edit : MonoBehaviour
{
	public UIInput input_nickname;
	public UIInput input_comment;
	public UILabel default_nickname;
	public UILabel default_comment;
	public tk2dBaseSprite price_icon;
	public tk2dTextMesh price_value;
	public tk2dBaseSprite avata_icon;
	public GameObject illust_friend;
	/// <summary>
	/// Avatar row for the user's current avatar id; ViewMyInfo reads its "icon" sprite name.
	/// </summary>
	Dictionary<string, string> getAvataDB = new Dictionary<string, string>();
	
	string get_nickname;
	string get_comment;
	string get_avata_id;
	string get_illust_id;
	
	/// <summary>
	/// Either "mix" or a mandrake group value; it builds both the bundle name and the atlas name.
	/// </summary>
	string my_group;
	
	tk2dSpriteCollectionData my_col;
	
	public void ShowWindow()
	{
		msystem.Font_Reset (gameObject);

		getAvataDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		
		// Only "mand" and "mix" types start a bundle load; for any other type, ViewMyInfo is not
		// reached and the window is not shown.
		if (getAvataDB["type"] == "mand")
		{
			my_group = msystem.GetMandrakeData(getAvataDB["m_type"],getAvataDB["m_id"])["group"];
			// For example, group "3" loads "icon_mand_group3.unity3d", and LoadFriendsIcon then
			// takes "atlas_icon_mand_group3" from it.
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", my_group), LoadFriendsIcon );
		}
		else if (getAvataDB["type"] == "mix")
		{
			my_group = "mix";
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon );
		}
	}
	
	void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
	{
		if (my_group == "mix")
		{
			my_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}
		else
		{
			my_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", my_group));
		}
		
		// Unload(false) releases the bundle but keeps the already loaded my_col usable for
		// SetSprite.
		tmp_AssetBundle.Unload(false);
		ViewMyInfo();
	}
	
	void ViewMyInfo()
	{
		// Nickname and comment are held URL-escaped in Memory, matching the EscapeURL used when
		// they are sent.
		input_nickname.value = WWW.UnEscapeURL(Memory.Instance.user_nick);
		input_comment.value = WWW.UnEscapeURL(Memory.Instance.user_comment);
		default_nickname.text = WWW.UnEscapeURL(Memory.Instance.user_nick);
		default_comment.text = WWW.UnEscapeURL(Memory.Instance.user_comment);
		
		price_icon.SetSprite(msystem.GetIconFromPriceType("2"));
		price_value.text = msystem.SettingLoad("friend_nick_change_price");
		
		avata_icon.SetSprite(my_col, getAvataDB["icon"]);
		
		illust_friend.GetComponent<Friend_Illust>().LoadTextureIllustFriend(Memory.Instance.user_illustid);
		
		// Seeds get_comment with the current comment, so an avatar or illustration change resends
		// the existing comment.
		TypeComment();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	// 닉네임 변경 처리 시작
	public void TypeNickName()
	{
		get_nickname = input_nickname.value;
	}
	
	void ConfirmNickName()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		
		if (!string.IsNullOrEmpty(get_nickname))
		{
			// Balance index 2 is the same entry ChangeNickComplete later overwrites through
			// ChangeUserData(2, ...). The price icon in ViewMyInfo also uses price type "2".
			if (msystem.LoadUserData()[2] >= msystem.SettingLoad("friend_nick_change_price").ToInt())
			{
				// Yes and No are resolved by method name on this GameObject.
				GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(313), msystem.TextLoad(3), gameObject, "ConfirmNickNameYes", "ConfirmNickNameNo"); 
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(32), msystem.TextLoad(3), 2);
			}
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(17), msystem.TextLoad(3), 0);
		}
	}
	
	void ConfirmNickNameNo()
	{
		
	}
	
	void ConfirmNickNameYes()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		// 닐네임 UPDATE
		ConfirmChangeNick();
	}

	void ConfirmChangeNick()
	{
		string url = Memory.Instance.serverUrl + "/ajax_ChangeNick.aspx";
		
		var get = new Dictionary<string, string>
		{
			{"user_key", Memory.Instance.userkey}, 
			{"uuid", Memory.Instance.uuid},
			{"use_star", msystem.SettingLoad("friend_nick_change_price")},
			{"nick", WWW.EscapeURL(get_nickname, Encoding.UTF8)}
		};
		
		// The reply is parsed into ChangeNickResult; transport failures go to Fail_Connect.
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeNickResult>(url, get, ChangeNickComplete, Fail_Connect);
	}
	
	void Fail_Connect(int result, string msg)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}

	void ChangeNickComplete(ChangeNickResult result)
	{
		if (result.result == 0)
		{

			// Stores the nickname and star count returned by the server, then refreshes the top
			// bar before reporting.
			Memory.Instance.user_nick = result.nick;
			msystem.ChangeUserData(2, result.use_star);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			// 변경 완료
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(171), msystem.TextLoad(3), 0);
			ShowWindow();
		}
		else if (result.result == 545)
		{	
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(173), msystem.TextLoad(3), 0);
			ShowWindow();
		}
		else if (result.result == 532)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(172), msystem.TextLoad(3), 0);
			ShowWindow();
		}
		else if (result.result == 205)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(598), msystem.TextLoad(3), 0);
			ShowWindow();
		}
		else
		{
			// Any other code is reported the same way as a connection failure.
			Fail_Connect(0, "error");
		}
	}



	// avata, illust, comment 변경 시작
	void SetUserInfo()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string url = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";
		
		var get = new Dictionary<string, string>
		{
			{"uuid", Memory.Instance.uuid},
			{"user_key", Memory.Instance.userkey}
		};

		// Only non-empty values are sent. get_avata_id and get_illust_id are never cleared, so
		// once set they are sent again on later calls.
		if(!string.IsNullOrEmpty(get_comment))
		{
			get.Add("Comment", WWW.EscapeURL(get_comment, Encoding.UTF8));
		}

		if(!string.IsNullOrEmpty(get_avata_id))
		{
			get.Add("Avata", get_avata_id);
		}

		if(!string.IsNullOrEmpty(get_illust_id))
		{
			get.Add("AvataIllust", get_illust_id);
		}
		
		GetComponent<HttpRequester>().Request_Form(url, get, ChangeOk, Fail_SetUserInfo);
	}
	
	void Fail_SetUserInfo()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}
	
	void ChangeOk(XmlDocument xmlData)
	{
		// Takes the first node of each element and replaces all four profile values in Memory with
		// the server's copy.
		Memory.Instance.user_nick =	xmlData.SelectNodes("//nickname").Item(0).InnerText; 
		Memory.Instance.user_comment = xmlData.SelectNodes("//comment").Item(0).InnerText;
		Memory.Instance.user_avataid = xmlData.SelectNodes("//avata").Item(0).InnerText;
		Memory.Instance.user_illustid = xmlData.SelectNodes("//avataillust").Item(0).InnerText;

		Debug.Log(Memory.Instance.user_illustid);
		
		// An avatar id of "0" is stored as "1" before ShowWindow looks the id up again.
		if (Memory.Instance.user_avataid == "0") Memory.Instance.user_avataid = "1";
		
		// The illustration id is also saved as an int under "TITLEILLUST".
		Save.SaveInt("TITLEILLUST", Memory.Instance.user_illustid.ToInt());
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(171), msystem.TextLoad(3), 0);
		
		ShowWindow();
	}

	void OpenAvataList()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		// The collection book calls SelectedAvataID by name with the picked id, which sends the
		// update at once.
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Mand("1", gameObject, "SelectedAvataID");
	}
	
	void SelectedAvataID(string select_id)
	{
		get_avata_id = select_id;
		SetUserInfo();
	}
	
	void OpenIllustList()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Illust(gameObject, "SelectedIllustID");
	}
	
	void SelectedIllustID(string select_id)
	{
		get_illust_id = select_id;
		SetUserInfo();
	}
	
	void ResetIllust()
	{
		// A positive garden background id is offset by 1000, so "5" becomes "1005". A value of "0"
		// or below is sent unchanged.
		get_illust_id = Memory.Instance.garden_bg_id;
		if (Memory.Instance.garden_bg_id.ToInt() > 0)
		{
			get_illust_id = string.Format("{0}",Memory.Instance.garden_bg_id.ToInt() + 1000);
		}
		
		SetUserInfo();
	}

	// comment 변경
	public void TypeComment()
	{
		get_comment = input_comment.value;
	}
	
	void ConfirmComment()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		
		// get_comment changes only through TypeComment, so an empty input is rejected here before
		// any request.
		if (!string.IsNullOrEmpty(get_comment))
		{
			
			SetUserInfo();

		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(17), msystem.TextLoad(3), 0);
		}
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		// Reopens the friend list on "Friend_List(Clone)" before this window's close event fires.
		GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowList();
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;	
	}
}
