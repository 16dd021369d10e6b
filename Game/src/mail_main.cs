/*
 * Mail window that fetches the mail counts and one page of mails, then fills a fixed set of row
 * objects. ShowList shows the loading screen and updates the page label, then starts a chain of
 * requests: GetMailCount, then CheckMailCount, then GetMailList, then SetMailList, each callback
 * starting the next step. SetMailList closes the loading screen and opens the window with
 * "show_win". Any failed request closes the loading screen, shows an alert and closes the window.
 * Paging moves MailPage within 1..MailPage_Max and reloads.
 */
using Facebook.Unity;
using HutongGames.PlayMaker;
using OwlDataAssetComponent;
using OwlNetworkManager;
using Syderex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class mail_main : MonoBehaviour
{
	public GameObject listObj;

	public GameObject label_new_mail;

	public GameObject listPageObj;

	private int get_mail_count;

	private int get_mail_count_new;

	/// <summary>
	/// The page limit; PageNext stops at it and SetPageObject shows it as the page total.
	/// </summary>
	private const int MailPage_Max = 5;

	/// <summary>
	/// One-based page number, sent as the "page" parameter.
	/// </summary>
	private int MailPage = 1;

	private GameObject ShowConnectServer;

	/// <summary>
	/// If a Menu_Panel clone exists, this shows the loading screen and has that panel recheck mail;
	/// otherwise the top menu rechecks. The window closes in both cases.
	/// </summary>
	private void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		if ((bool)GameObject.Find("Menu_Panel(Clone)"))
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			GameObject.Find("Menu_Panel(Clone)").gameObject.GetComponent<Menu_Panel>().MainCheckMail();
		}
		else
		{
			GameObject.Find("main_top").gameObject.GetComponent<Menu_Top>().MainCheckMail();
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	public void ShowList()
	{
		msystem.Font_Reset(base.gameObject);
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().ShowLoading();
		SetPageObject();
		GetMailCount();
	}

	private void Fail_Connect(int result, string message)
	{
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void GetMailCount()
	{
		string newUrl = Memory.Instance.serverUrl + "/ajax_GetMailCount_v2.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("uuid", Memory.Instance.uuid);
		parameters.Add("user_key", Memory.Instance.userkey);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<MailInfo>(newUrl, parameters, CheckMailCount, Fail_Connect);
	}

	private void CheckMailCount(MailInfo mcount)
	{
		// Kept for the label that SetMailList writes.
		get_mail_count_new = mcount.item_not_recv_count;
		get_mail_count = mcount.count;
		GetMailList();
	}

	public void GetMailList()
	{
		string newUrl = Memory.Instance.serverUrl + "/ajax_GetMailList_v2.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("uuid", Memory.Instance.uuid);
		parameters.Add("user_key", Memory.Instance.userkey);
		parameters.Add("page", MailPage.ToString());
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<MailList>(newUrl, parameters, SetMailList, Fail_Connect);
	}

	/// <summary>
	/// Rows are the children of listObj, and row i shows mails[i]. Mails beyond the number of rows
	/// are not shown, and rows beyond the number of mails are blanked.
	/// </summary>
	private void SetMailList(MailList getMail)
	{
		List<Mail> mails = getMail.mails;
		int count = mails.Count;
		for (int i = 0; i < listObj.transform.childCount; i++)
		{
			GameObject row = listObj.transform.GetChild(i).gameObject;
			mail_list mailRow = row.GetComponent<mail_list>();
			GameObject emptyObj = row.transform.Find("false").gameObject;
			GameObject rewardObj = row.transform.Find("true").gameObject;
			GameObject noticeObj = row.transform.Find("notice").gameObject;
			// All three parts are switched on first to undo the last page's state; each branch
			// then hides the parts it does not use.
			rewardObj.SetActive(value: true);
			emptyObj.SetActive(value: true);
			noticeObj.SetActive(value: true);
			if (i < count)
			{
				emptyObj.SetActive(value: false);
				mailRow.mailid = mails[i].idx;
				mailRow.itemid = mails[i].item_id;
				mailRow.itemType = mails[i].item_type;
				mailRow.itemCount = mails[i].item_count;
				mailRow.mailPanel = base.gameObject;
				mailRow.itemrecv = mails[i].is_item_recv;
				int elapsed = 0;
				string timeFormat = msystem.TextLoad(102);
				// delta_time is read as minutes. For example, 45 gives 45 with format 102; 150
				// gives floor(2.5) = 2 with format 103; 3000 gives 50 hours, then floor(50/24) = 2
				// with format 104.
				float minutes = System.Convert.ToSingle(mails[i].delta_time);
				if (minutes >= 60f)
				{
					elapsed = Mathf.FloorToInt(minutes / 60f);
					if (elapsed >= 24)
					{
						elapsed = Mathf.FloorToInt((float)elapsed / 24f);
						timeFormat = msystem.TextLoad(104);
					}
					else
					{
						timeFormat = msystem.TextLoad(103);
					}
				}
				else
				{
					elapsed = Mathf.FloorToInt(minutes);
				}
				// Item type 0 uses the notice layout; any other type uses the reward layout.
				if (mails[i].item_type != 0)
				{
					noticeObj.SetActive(value: false);
					rewardObj.transform.Find("time").gameObject.GetComponent<UILabel>().text = string.Format(timeFormat, elapsed);
					rewardObj.transform.Find("title").gameObject.GetComponent<UILabel>().text = mails[i].mail_title;
					rewardObj.transform.Find("text").gameObject.GetComponent<UILabel>().text = mails[i].message;
					tk2dBaseSprite icon = rewardObj.transform.Find("icon").GetComponent<tk2dBaseSprite>();
					// The key joins item_type × 100 and item_id as text, so type 2 with id 15
					// gives "20015". The first matching row is used.
					Dictionary<string, string> iconRow = OwlDataAssetManager.Instance.FindData("db_mail_icon_setting", "new_fid", $"{mails[i].item_type * 100}{mails[i].item_id}")[0];
					// Types 3 and 4 look up the mandrake with "0" or "1" and show its group's seed
					// sprite at 0.7 scale. Type 6 shows the material icon. Type 9 and all other
					// types use the row's icon at full scale.
					switch (mails[i].item_type.ToString())
					{
					case "9":
						icon.transform.localScale = new Vector3(1f, 1f, 1f);
						icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, iconRow["icon"]);
						break;
					case "3":
						icon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
						icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, msystem.LoadSeedDataString(msystem.GetMandrakeData("0", iconRow["itemid"])["group"], "sprite"));
						break;
					case "4":
						icon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
						icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, msystem.LoadSeedDataString(msystem.GetMandrakeData("1", iconRow["itemid"])["group"], "sprite"));
						break;
					case "6":
						icon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
						icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", iconRow["itemid"])[0]["icon"]);
						break;
					default:
						icon.transform.localScale = new Vector3(1f, 1f, 1f);
						icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, iconRow["icon"]);
						break;
					}
					// A reward already received, or a count of zero or less, dims the icon to
					// alpha 0.4 and hides both the count and the button.
					if (mails[i].is_item_recv || mails[i].item_count <= 0)
					{
						icon.color = new Color(1f, 1f, 1f, 0.4f);
						rewardObj.transform.Find("count").gameObject.SetActive(value: false);
						rewardObj.transform.Find("Button").gameObject.SetActive(value: false);
					}
					else
					{
						icon.color = new Color(1f, 1f, 1f, 1f);
						rewardObj.transform.Find("count").gameObject.SetActive(value: true);
						rewardObj.transform.Find("count").gameObject.GetComponent<tk2dTextMesh>().text = mails[i].item_count.ToString();
						rewardObj.transform.Find("Button").gameObject.SetActive(value: true);
					}
				}
				else
				{
					rewardObj.SetActive(value: false);
					noticeObj.transform.Find("time").gameObject.GetComponent<UILabel>().text = string.Format(timeFormat, elapsed);
					noticeObj.transform.Find("title").gameObject.GetComponent<UILabel>().text = mails[i].mail_title;
					noticeObj.transform.Find("text").gameObject.GetComponent<UILabel>().text = mails[i].message;
					if (mails[i].is_item_recv)
					{
						noticeObj.transform.Find("Button").gameObject.SetActive(value: false);
					}
					else
					{
						noticeObj.transform.Find("Button").gameObject.SetActive(value: true);
					}
				}
			}
			else
			{
				// A mailid of 0 makes this row's button show the alert in mail_list.
				mailRow.mailid = 0;
				mailRow.mailPanel = base.gameObject;
				rewardObj.SetActive(value: false);
				noticeObj.SetActive(value: false);
			}
		}
		// The total count and the unreceived count fill format arguments 0 and 1.
		label_new_mail.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(101), get_mail_count, get_mail_count_new);
		// Asks the grid to lay out its rows again.
		listObj.GetComponent<UIGrid>().repositionNow = true;
		SetPageObject();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// The page changes only above 1. The scroll panel then springs to a fixed target while the new
	/// page loads.
	/// </summary>
	private void PagePrev()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		if (MailPage > 1)
		{
			MailPage--;
			ShowList();
			SpringPanel springPanel = listObj.transform.parent.gameObject.GetComponent<SpringPanel>();
			springPanel.target.x = -10f;
			springPanel.target.y = -26f;
			springPanel.target.z = -10f;
			springPanel.enabled = true;
		}
	}

	private void PageNext()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// The upper bound is the fixed limit of 5, whatever the real mail count, so a later page
		// can come back empty.
		if (MailPage < MailPage_Max)
		{
			MailPage++;
			ShowList();
			SpringPanel springPanel = listObj.transform.parent.gameObject.GetComponent<SpringPanel>();
			springPanel.target.x = -10f;
			springPanel.target.y = -26f;
			springPanel.target.z = -10f;
			springPanel.enabled = true;
		}
	}

	private void SetPageObject()
	{
		// For example, page 2 reads "2 / 5".
		listPageObj.transform.Find("friend_page").gameObject.GetComponent<UILabel>().text = MailPage + " / " + MailPage_Max;
	}
}
