/*
 * One row of the mail list. It holds a mail's id and attached reward, which mail_main.SetMailList
 * fills in, and it claims that reward when its button is pressed. GetMailBtn ignores mails already
 * received, shows an alert for blank rows, and otherwise shows the loading screen and posts the
 * claim to the server. GetRewardMail applies the reward by the type and id in the server reply,
 * not the row's own fields, then asks the owning panel to reload the list. Any failure closes the
 * loading screen and shows an alert.
 */
using OwlDataAssetComponent;
using Syderex;
using System.Collections.Generic;
using UnityEngine;

public class mail_list : MonoBehaviour
{
	/// <summary>
	/// 0 marks a blank row; SetMailList sets it for rows beyond the number of mails.
	/// </summary>
	public int mailid;

	public int itemid;

	public int itemType;

	public int itemCount;

	/// <summary>
	/// When true, the row's button does nothing.
	/// </summary>
	public bool itemrecv;

	public GameObject mailPanel;

	private string get_item_msg;

	private string returnitemkey;

	private string returnitemid;

	private void GetMailBtn()
	{
		if (!itemrecv)
		{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
			if (mailid == 0)
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(98), msystem.TextLoad(3), 0, string.Empty);
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
				GetAttachItem();
			}
		}
	}

	private void GetAttachItem()
	{
		string newUrl = Memory.Instance.serverUrl + "/ajax_RecvMail.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_key", Memory.Instance.userkey);
		parameters.Add("uuid", Memory.Instance.uuid);
		parameters.Add("mail_key", mailid.ToString());
		parameters.Add("reward_item_type", itemType.ToString());
		parameters.Add("reward_item_id", itemid.ToString());
		parameters.Add("reward_item_count", itemCount.ToString());
		// GetRewardMail runs on a reply and Fail_Connection runs on a failed request.
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RecvMailResult>(newUrl, parameters, GetRewardMail, Fail_Connection);
	}

	private void GetRewardMail(RecvMailResult result)
	{
		// A nonzero result is handled like a connection failure: the loading screen closes, an
		// alert shows, and the list is not reloaded.
		if (result.result != 0)
		{
			Fail_Connection(0, "error");
			return;
		}
		long rewardType = result.reward_item_type;
		// A type outside 0–9 applies nothing, but the list below is still reloaded.
		if (rewardType >= 0 && rewardType <= 9)
		{
			switch (rewardType)
			{
			case 0L:
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(397), msystem.TextLoad(3), 0, string.Empty);
				break;
			case 1L:
				// A user-data reward also refreshes the top bar.
				msystem.ChangeUserData(result.reward_item_id, result.reward_item_count, true);
				GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("1", result.reward_item_id.ToString(), result.reward_item_count.ToString());
				break;
			case 2L:
				msystem.ChangeItemCount(result.reward_item_id, isIncrease: true, result.reward_item_count);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("2", result.reward_item_id.ToString(), result.reward_item_count.ToString());
				break;
			case 3L:
				// Types 3, 4 and 5 pass 0, 1 and 2 as the first argument of SaveMandrakeCount, and
				// send the same number as a string to Open_NewFindItem.
				msystem.SaveMandrakeCount(0, result.reward_item_id, result.reward_item_count);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "0");
				break;
			case 4L:
				msystem.SaveMandrakeCount(1, result.reward_item_id, result.reward_item_count);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "1");
				break;
			case 5L:
				msystem.SaveMandrakeCount(2, result.reward_item_id, result.reward_item_count);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "2");
				break;
			case 6L:
				Memory.Instance.MaterialData.Inc(result.reward_item_id, result.reward_item_count);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("material", result.reward_item_id.ToString(), result.reward_item_count.ToString());
				break;
			case 7L:
				msystem.SaveTamhumData(result.reward_item_id);
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0, string.Empty);
				break;
			case 8L:
				msystem.SaveEquipInven(result.reward_item_id.ToString());
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0, string.Empty);
				break;
			case 9L:
				msystem.SaveSeedShopData(result.reward_item_id);
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("9", result.reward_item_id.ToString(), result.reward_item_count.ToString());
				break;
			}
		}
		// Runs after every successful reply. ShowList shows the loading screen again, and it
		// closes once the new list arrives.
		mailPanel.GetComponent<mail_main>().ShowList();
	}

	private void Fail_Connection(int result, string msg)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}
}
