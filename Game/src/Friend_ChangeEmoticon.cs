/*
 * Shows a paged grid of equip items whose type is "2" and whose "get" column is "1", and lets the
 * user equip one into slot 2, clear that slot, or open a purchase screen for an item they lack.
 * ShowList must run first. It stores the animation library, filters the rows into setList, works
 * out the page count from the number of grid children, and finds the friend panel. UpdateList then
 * fills each child slot. Each slot is renamed "have=id" or "none=id", and TouchedItem reads that
 * name back to pick its action. On server success the Memory slot fields are updated, the friend
 * panel refreshes, and the window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using MiniJSON;

public class Friend_ChangeEmoticon : MonoBehaviour
{
	public UIGrid obj_Grid;
	public GameObject m_btn_reset;
	public GameObject m_btn_buy;
	public UILabel lbl_Page;
	
	/// <summary>
	/// One-based page number; UpdateList turns it into a zero-based start index.
	/// </summary>
	private int NowPage = 1;
	private Friend_GetList m_friend_panel;
	private Object m_asset_clip;
	private int ListCount;
	private int MaxPage;
	/// <summary>
	/// Keys run 0, 1, 2… in the order the rows were filtered, so a page-relative index maps
	/// straight to a key in SlotUpdateHandler.
	/// </summary>
	private Dictionary<int, Dictionary<string,string>> setList = new Dictionary<int, Dictionary<string, string>>();
	
	public void ShowList(Object asset_clip)
	{
		msystem.Font_Reset(gameObject);
		m_asset_clip = asset_clip;
		
		// The buy button is hidden only when this setting is "0".
		if (msystem.SettingLoad("friend_moonbangoo_open_android") == "0")
		{
			m_btn_buy.SetActive(false);
		}
		
		m_friend_panel = FindObjectOfType<Friend_GetList>();
		
		// An emoticon id of "0" means slot 2 is empty, so there is nothing to reset.
		if (Memory.Instance.user_Equip_slot_2_emoti == "0")
		{
			m_btn_reset.SetActive(false);
		}

		Dictionary<int, Dictionary<string,string>> db_equip = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "2");

		int setCnt = 0;
		
		// Indexes db_equip by 0..Count-1, so this expects the FindData result to be keyed
		// contiguously from 0.
		for (int i=0;i<db_equip.Count;i++)
		{
			if (db_equip[i]["get"] == "1")
			{
				setList.Add(setCnt, db_equip[i]);
				setCnt++;
			}
		}
		
		//슬롯 개수
		ListCount = obj_Grid.transform.childCount;
		//총 페이지
		MaxPage = Mathf.CeilToInt((float)setList.Count / (float)ListCount);

		// With no matching items, CeilToInt(0 / n) is 0. Clamping to 1 keeps the label at "1/1"
		// and stops OnClick_PageNext from paging. For example, 7 items in 6 slots gives ceil(1.17)
		// = 2 pages.
		if (MaxPage <= 0)
			MaxPage = 1;

		UpdateList();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	//페이지
	void OnClick_PagePrev()
	{
		if (NowPage <= 1)
			return;
		
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID (2);
		NowPage--;
		UpdateList();
	}
	void OnClick_PageNext()
	{
		if (NowPage >= MaxPage)
			return;
		
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID (2);
		NowPage++;
		UpdateList();
	}
	
	//페이지 리로드
	void UpdateList()
	{
		// Page 2 with 6 slots covers set indexes 6..11, written into children 0..5. Indexes at or
		// past setList.Count hide their slot.
		int startIndex = (NowPage - 1) * ListCount;
		int endIndex = NowPage * ListCount;
		
		lbl_Page.text = string.Format("{0}/{1}", NowPage, MaxPage);

		int i = 0;
		for (int setIndex=startIndex; setIndex <endIndex; setIndex++)
		{
			SlotUpdateHandler(obj_Grid.transform.GetChild(i).gameObject, setIndex);
			i++;
		}
		obj_Grid.Reposition();
	}

	public void SlotUpdateHandler(GameObject itemSlot, int i)
	{
		if (i >= setList.Count)
		{
			itemSlot.SetActive(false);
			return;
		}
		
		itemSlot.SetActive(true);
		
		tk2dSpriteAnimator itemClip = itemSlot.transform.Find("item_clip").GetComponent<tk2dSpriteAnimator>();
		// The library must be set before Play, because the clip name is looked up in it.
		itemClip.Library = m_asset_clip as tk2dSpriteAnimation;
		
		itemClip.Play(setList[i]["clip_name"]);

		GameObject obj_checked = itemSlot.transform.Find("checked").gameObject;
		
		// Only the item matching the currently equipped id shows the check mark.
		if (setList[i]["item_id"] == Memory.Instance.user_Equip_slot_2_emoti )
		{
			obj_checked.SetActive(true);
		}
		else
		{
			obj_checked.SetActive(false);
		}
		
		//보유 사용가능 상태 체크
		if (msystem.CheckEquipItemState(setList[i]))
		{
			itemSlot.name = string.Format("have={0}", setList[i]["item_id"]);
			itemClip.Sprite.color = new Color(1,1,1,1);
		}
		else
		{
			itemSlot.name = string.Format("none={0}", setList[i]["item_id"]);
			itemClip.Sprite.color = new Color(1,1,1,0.4f);
		}
		
	}

	void ResetItem()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// Sends item id "0" for slot "2", which ResultChangeBadgeItem reports with the
		// cleared-slot message.
		SetBadgeItem("0", "2");
	}
	
	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	/// <summary>
	/// Invoked by name as the confirm callback from TouchedItem; it opens the shop with the stored
	/// animation library, then closes this window.
	/// </summary>
	void OpenMoonbangoo()
	{
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_ShopMoonBanGoo(1, m_asset_clip);
		CloseWin();
	}
	
	void TouchedItem(GameObject a_btn)
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		// The tapped button is a child of the slot, so the encoded name is read from its parent.
		string obj_name = a_btn.transform.parent.name;
		string[] names = obj_name.Split ('=');
		
		if (names[0] == "none")
		{
			string open_android = string.Empty;
			open_android = msystem.SettingLoad("friend_moonbangoo_open_android");
			
			// A purchase prompt appears only when the setting is "1"; otherwise tapping an unowned
			// item plays the sound and nothing else.
			if (open_android == "1")
			{
				// The item name column is chosen by toLocalizingExtension, and the first matching
				// row for that id supplies it.
				string item_name = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", names[1])[0][msystem.toLocalizingExtension("item_name")];
				GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(string.Format(msystem.TextLoad(525), item_name), msystem.TextLoad(3), gameObject, "OpenMoonbangoo", "CancelBuy");
			}
			return;
		}
		
		// Tapping the item that is already equipped only shows an alert and sends no request.
		if (names[1] == Memory.Instance.user_Equip_slot_2_emoti)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0);
			return;
		}
		
		SetBadgeItem(names[1], "2");
	}
	
	//setBadge item
	public void SetBadgeItem(string a_item_id, string a_slot_number)
	{		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		string url = Memory.Instance.serverUrl + "/ajax_ChangeBadge.aspx";

		var get = new Dictionary<string, string>
		{
			{"user_key", Memory.Instance.userkey}, 
			{"uuid", Memory.Instance.uuid},
			{"badge_id", a_item_id},
			{"badge_slot_number", a_slot_number}
		};
		
		// The response is parsed into ChangeBadgeResponse and routed to ResultChangeBadgeItem, or
		// to Fail_Connect if the request fails.
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(url, get, ResultChangeBadgeItem, Fail_Connect);
	}

	/// <summary>
	/// Also reached from ResultChangeBadgeItem for a non-zero result, so both paths close the
	/// loading overlay, alert, and close the window.
	/// </summary>
	void Fail_Connect(int result, string message)
	{
		Debug.Log(result.ToString () + "/" + message);

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
		CloseWin();
	}

	void ResultChangeBadgeItem(ChangeBadgeResponse result)
	{
		if(result.result == 0)
		{
			// Memory is updated from the slot number and id that the server returns, not from the
			// values that were sent.
			if(result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
			{
				Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
			}
			else if(result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
			{
				Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();
			}

			// m_friend_panel is found in ShowList, so the list refresh depends on ShowList having
			// run.
			m_friend_panel.ViewFriendList();
			CloseWin();
			
			// A returned id of 0 means the slot was cleared, which gets a different message from
			// an equip.
			if (result.badgeId.ToString() == "0")
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(530), msystem.TextLoad(3), 0);
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(531), msystem.TextLoad(3), 0);
			}
		}
		else
		{
			Fail_Connect(result.result, "result error");
		}
	}

	/// <summary>
	/// Empty cancel target named in the purchase Confirm dialog.
	/// </summary>
	void CancelBuy(){}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;	
	}
}
