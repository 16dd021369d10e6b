/*
 * Paged window for choosing the badge in slot 1. ShowList keeps only the type "1" equipment rows
 * that pass CheckEquipItemState. It sets the page size to the number of slots in the grid and
 * draws the first page. Tapping a badge, or reset, sends a change request to the server. If the
 * result is 0, the matching equip field in Memory is updated, the friend list is refreshed, the
 * window closes and a message is shown. Any failure shows an alert and closes the window.
 */
using System.Collections.Generic;
using OwlDataAssetComponent;
using UnityEngine;

public class Friend_ChangeBadge : MonoBehaviour
{
	public UIGrid obj_Grid;

	public GameObject m_btn_reset;

	public GameObject m_btn_buy;

	public UILabel lbl_Page;

	private Friend_GetList m_friend_panel;

	private Object m_asset_clip;

	/// <summary>
	/// Badges per page, equal to the number of child slots in the grid.
	/// </summary>
	private int ListCount;

	private int MaxPage;

	private int NowPage = 1;

	/// <summary>
	/// Kept badge rows, renumbered from 0 with no gaps so that pages can index them directly.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> setList = new Dictionary<int, Dictionary<string, string>>();

	public void ShowList(Object asset_clip)
	{
		msystem.Font_Reset(base.gameObject);
		m_asset_clip = asset_clip;
		m_friend_panel = Object.FindObjectOfType<Friend_GetList>();
		// The buy button is hidden when this setting is "0".
		if (msystem.SettingLoad("friend_moonbangoo_open_android") == "0")
		{
			m_btn_buy.SetActive(false);
		}
		// Reset is hidden when no badge is equipped ("0").
		if (Memory.Instance.user_Equip_slot_1_badge == "0")
		{
			m_btn_reset.SetActive(false);
		}
		Dictionary<int, Dictionary<string, string>> badgeItems = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
		int listIndex = 0;
		// Reads badgeItems[i] for i from 0 to Count-1, so it relies on the lookup's keys starting
		// at 0.
		for (int i = 0; i < badgeItems.Count; i++)
		{
			if (msystem.CheckEquipItemState(badgeItems[i]))
			{
				setList.Add(listIndex, badgeItems[i]);
				listIndex++;
			}
		}
		ListCount = obj_Grid.transform.childCount;
		// For example, 13 badges and 6 slots give ceil(2.17) = 3 pages. An empty list gives 0,
		// which is raised to 1.
		MaxPage = Mathf.CeilToInt((float)setList.Count / (float)ListCount);
		if (MaxPage <= 0)
		{
			MaxPage = 1;
		}
		UpdateList();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void OnClick_PagePrev()
	{
		if (NowPage <= 1)
		{
			return;
		}
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		NowPage--;
		UpdateList();
	}

	private void OnClick_PageNext()
	{
		if (NowPage >= MaxPage)
		{
			return;
		}
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		NowPage++;
		UpdateList();
	}

	private void UpdateList()
	{
		// Page 2 with 6 slots covers indexes 6 to 11, drawn into grid children 0 to 5.
		int firstIndex = (NowPage - 1) * ListCount;
		int endIndex = NowPage * ListCount;
		lbl_Page.text = $"{NowPage}/{MaxPage}";
		int slotIndex = 0;
		for (int i = firstIndex; i < endIndex; i++)
		{
			SlotUpdateHandler(obj_Grid.transform.GetChild(slotIndex).gameObject, i);
			slotIndex++;
		}
		obj_Grid.Reposition();
	}

	public void SlotUpdateHandler(GameObject itemSlot, int i)
	{
		// Indexes past the end hide their slot, so the last page may be only partly filled.
		if (i >= setList.Count)
		{
			itemSlot.SetActive(false);
			return;
		}
		itemSlot.SetActive(true);
		// The slot is named after the item id. TouchedItem reads it from the button's parent to
		// know which badge was chosen.
		itemSlot.name = setList[i]["item_id"];
		tk2dSpriteAnimator clipAnimator = itemSlot.transform.Find("item_clip").GetComponent<tk2dSpriteAnimator>();
		clipAnimator.Library = m_asset_clip as tk2dSpriteAnimation;
		clipAnimator.Play(setList[i]["clip_name"]);
		itemSlot.transform.Find("name").GetComponent<UILabel>().text = setList[i]["item_name"];
		UILabel skillLabel = itemSlot.transform.Find("skill").GetComponent<UILabel>();
		// A literal "/n" in the data text becomes a real line break.
		skillLabel.text = setList[i]["text"].Replace("/n", System.Environment.NewLine);
		tk2dSpriteAnimator effectAnimator = itemSlot.transform.Find("effect").GetComponent<tk2dSpriteAnimator>();
		// With no effect clip ("-"), the effect is hidden and the skill label widens from 260 to
		// 340.
		if (setList[i]["effect_clip"] == "-")
		{
			effectAnimator.gameObject.SetActive(false);
			skillLabel.width = 340;
		}
		else
		{
			effectAnimator.Library = m_asset_clip as tk2dSpriteAnimation;
			effectAnimator.Play(setList[i]["effect_clip"]);
			skillLabel.width = 260;
		}
		GameObject checkedMark = itemSlot.transform.Find("checked").gameObject;
		if (setList[i]["item_id"] == Memory.Instance.user_Equip_slot_1_badge)
		{
			checkedMark.SetActive(true);
		}
		else
		{
			checkedMark.SetActive(false);
		}
	}

	private void ResetItem()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// Reset asks the server to put badge "0" in slot "1".
		SetBadgeItem("0", "1");
	}

	private void OpenMoonbangoo()
	{
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_ShopMoonBanGoo(0, m_asset_clip);
		CloseWin();
	}

	private void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void TouchedItem(GameObject a_btn)
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		string itemId = a_btn.transform.parent.name;
		// Choosing the badge already equipped shows an alert and sends no request.
		if (itemId == Memory.Instance.user_Equip_slot_1_badge)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(528), msystem.TextLoad(3));
		}
		else
		{
			SetBadgeItem(itemId, "1");
		}
	}

	public void SetBadgeItem(string a_item_id, string a_slot_number)
	{
		// The loading overlay stays up until ResultChangeBadgeItem or Fail_Connect runs.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string url = Memory.Instance.serverUrl + "/ajax_ChangeBadge.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_key", Memory.Instance.userkey);
		parameters.Add("uuid", Memory.Instance.uuid);
		parameters.Add("badge_id", a_item_id);
		parameters.Add("badge_slot_number", a_slot_number);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(url, parameters, ResultChangeBadgeItem, Fail_Connect);
	}

	private void Fail_Connect(int result, string message)
	{
		Debug.Log($"{result}/{message}");
		// Closes the overlay, shows the connection alert, then closes the window.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
		CloseWin();
	}

	private void ResultChangeBadgeItem(ChangeBadgeResponse result)
	{
		if (result.result == 0)
		{
			// The server's reply decides which slot is updated: slot 1 stores the badge, slot 2
			// stores the emoticon field.
			if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
			{
				Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
			}
			else if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
			{
				Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();
			}
			// The friend list is redrawn so it shows the new badge.
			m_friend_panel.ViewFriendList();
			CloseWin();
			// Message 530 is shown after a badge is removed, and 531 after one is equipped.
			if (result.badgeId.ToString() == "0")
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(530), msystem.TextLoad(3));
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(531), msystem.TextLoad(3));
			}
		}
		else
		{
			// A non-zero result code takes the same path as a failed connection.
			Fail_Connect(result.result, "result error");
		}
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
