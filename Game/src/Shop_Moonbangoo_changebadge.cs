/// <summary>
/// Sends a badge change for one slot to the server and handles the answer through one of two
/// callbacks. Start must have run before any answer arrives, because both callbacks use the friend
/// panel and shop window it finds. A result of 0 records the new badge id for the matching slot in
/// Memory, redraws the friend list, closes the shop window and shows a notice. Any other result,
/// and any connection failure, goes to Fail_Connect: it logs the code, closes the loading
/// indicator, shows an alert and also closes the shop window.
/// </summary>
public class Shop_Moonbangoo_changebadge : UnityEngine.MonoBehaviour
{
	private Friend_GetList m_friend_panel;

	private Shop_Moonbangoo ShopMoonBanGoo;

	private string m_result_clip;

	private string m_result_text;

	private void Start()
	{
		m_friend_panel = UnityEngine.Object.FindObjectOfType<Friend_GetList>();
		ShopMoonBanGoo = GetComponent<Shop_Moonbangoo>();
	}

	public void SetBadgeItem(string a_item_id, string a_slot_number)
	{
		string url = Memory.Instance.serverUrl + "/ajax_ChangeBadge.aspx";
		System.Collections.Generic.Dictionary<string, string> parameter = new System.Collections.Generic.Dictionary<string, string>();
		parameter.Add("user_key", Memory.Instance.userkey);
		parameter.Add("uuid", Memory.Instance.uuid);
		parameter.Add("badge_id", a_item_id);
		parameter.Add("badge_slot_number", a_slot_number);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(url, parameter, ResultChangeBadgeItem, Fail_Connect);
	}

	private void Fail_Connect(int result, string message)
	{
		UnityEngine.Debug.Log(string.Format("{0}/{1}", result, message));
		UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

	private void ResultChangeBadgeItem(ChangeBadgeResponse result)
	{
		if (result.result == 0)
		{
			// Slot 2's badge id goes into user_Equip_slot_2_emoti. A slot number that matches
			// neither constant changes nothing in Memory, but the list is still redrawn and the
			// window still closed.
			if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
			{
				Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
			}
			else if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
			{
				Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();
			}
			m_friend_panel.ViewFriendList();
			ShopMoonBanGoo.CloseWin();
			UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(531), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// Sends the server's own result code through the failure path, so the log shows which
			// code came back.
			Fail_Connect(result.result, "result error");
		}
	}
}
