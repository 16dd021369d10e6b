/*
 * Presents an event seed in the shop detail view and plants it without charge. ShowInfo reuses the
 * base Seed setup, then switches the view to event mode with grade stars, hidden buy button and
 * price, and a formatted description. BuyItem and PlantSeed both send one server request whose
 * answer goes to complete_ChangeCoolTimeForEvent or fail_ChangeCoolTimeForEvent. On a successful
 * answer the cooldown and currencies are stored locally, the UI is refreshed and the event entry
 * is removed.
 */
using System.Collections.Generic;
using Veltalor;
using Syderex.CodeExtensions;
using UnityEngine;

public class EventSeed : Seed
{
	public EventSeed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event)
		: base(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
	{
	}

	public override void ShowInfo()
	{
		base.ShowInfo();
		// Set after base.ShowInfo, so whatever the base class assigned here is overwritten.
		UpdateTime = false;
		// A grade of "-" or "0" hides the star sprite; any other value names the sprite, so grade
		// "3" shows UI_grade_star_3.
		if (getDB["seed_grade"] == "-" || getDB["seed_grade"] == "0")
		{
			m_DetailView.seed_grade.gameObject.SetActive(false);
		}
		else
		{
			m_DetailView.seed_grade.gameObject.SetActive(true);
			m_DetailView.seed_grade.SetSprite($"UI_grade_star_{getDB["seed_grade"]}");
		}
		m_DetailView.buy_seed_btn.SetActive(false);
		m_DetailView.buying_Message.SetActive(true);
		m_DetailView.random_seeding_btn.SetActive(true);
		m_DetailView.have_label_1.SetActive(true);
		m_DetailView.have_label_2.SetActive(true);
		m_DetailView.random_seeding_price_icon.SetActive(false);
		m_DetailView.random_seeding_price_value.SetActive(false);
		m_DetailView.have_label_1.GetComponent<UILabel>().text = msystem.TextLoad(374);
		m_DetailView.have_label_2.GetComponent<UILabel>().text = msystem.TextLoad(374);
		// The database text stores line breaks as the two characters "/n"; they become real
		// newlines before being placed into the localized format string.
		_discript2.text = string.Format(msystem.TextLoad(408), getDB[msystem.toLocalizingExtension("discript_2")].Replace("/n", System.Environment.NewLine));
		Closing();
	}

	public override void BuyItem()
	{
		PlantSeed();
	}

	public override void PlantSeed()
	{
		// When random_set is "-" a seed is drawn from the range between get_min and get_max;
		// otherwise the fixed m_ItemID is planted.
		int seedItemID = 0;
		if (getDB["random_set"].Equals("-"))
		{
			Dictionary<string, string> randomSeedID = GetRandomSeedID(getDB["get_min"], getDB["get_max"]);
			seedItemID = randomSeedID["item_id"].ToInt();
		}
		else
		{
			seedItemID = m_ItemID;
		}
		// The cooldown item id is EVENT_SEED_PREFIX plus the seed id, and the completion handler
		// subtracts the same prefix to recover the seed id for its message. Money and star costs
		// are sent as zero, with current balances read from user data slots 1 and 2.
		NetworksUtility.QueryToServer<ChangeCoolTimeForEventResult>("ajax_ChangeCoolTimeForEvent.aspx", complete_ChangeCoolTimeForEvent, fail_ChangeCoolTimeForEvent, "user_key", Memory.Instance.userkey, "uuid", Memory.Instance.uuid, "event_key", UnDisposableObjectsManager.m_EventManager.GetEventKey_Seed(getDB["item_id"].ToInt()).ToString(), "cooltime_id", Memory.Instance.pot_id[pot_id].ToString(), "cooltime_item_id", (EVENT_SEED_PREFIX + seedItemID).ToString(), "cooltime_interval", getDB["sinsundo"], "use_money", "0", "use_star", "0", "current_money", msystem.LoadUserData()[1].ToString(), "current_star", msystem.LoadUserData()[2].ToString());
		// The request is asynchronous, so the loading indicator is shown while it is pending.
		ShowLoading(true);
	}

	private void complete_ChangeCoolTimeForEvent(ChangeCoolTimeForEventResult arg_Result)
	{
		DebuggingUtility.Log("complete_ChangeCoolTimeForEvent");
		// A result of 0 is success: the server's cooldown is stored, money and stars in slots 1
		// and 2 are updated from the returned amounts, the top bar and pot info are redrawn, and
		// the event entry is removed.
		if (arg_Result.result == 0)
		{
			msystem.SaveCoolTimeFromServer(arg_Result.cooltime_id, arg_Result.cooltime_interval.ToString(), arg_Result.cooltime_interval.ToString(), arg_Result.cooltime_item_id.ToString());
			msystem.ChangeUserData(1, arg_Result.use_money);
			msystem.ChangeUserData(2, arg_Result.use_star);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Show_PotInfo();
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(37), msystem.LoadSeedDataString((arg_Result.cooltime_item_id - EVENT_SEED_PREFIX).ToString(), msystem.toLocalizingExtension("name"))), msystem.TextLoad(3));
			UnDisposableObjectsManager.m_EventManager.RemoveEvent(EventManager.TYPE.Seed, arg_Result.event_key);
			GameObject.Find("sceneControl").GetComponent<assetbundleControl>().SetAssetBundleFx();
		}
		else
		{
			// On a non-zero result the cooldown data is requested again through SyncCooltimeData
			// instead of being stored.
			DebuggingUtility.Log("Result of ChangeCoolTimeForEvent is not a SUCCESS");
			Fail_Connect(0, "error");
			GameObject.Find("sceneControl").GetComponent<sceneControl>().SyncCooltimeData();
		}
		// Runs after both branches, so the shop window closes whether or not the server accepted
		// the request; the transport-failure handler below does not close it.
		m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main>().CloseWin();
	}

	private void fail_ChangeCoolTimeForEvent(int arg_Result, string arg_Msg)
	{
		DebuggingUtility.Log("fail_ChangeCoolTimeForEvent", arg_Result.ToString(), arg_Msg);
		Fail_Connect(arg_Result, arg_Msg);
	}
}
