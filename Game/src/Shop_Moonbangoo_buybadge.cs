/*
 * Buys a random badge for the shop window. GetBadgeItem picks one unowned, obtainable badge
 * weighted by its random_prob and posts the purchase. On success it records the badge in the
 * inventory, applies the spent money and stars, refreshes the badge list and shows the result.
 * Start caches the Shop_Moonbangoo on the same object, which the callbacks rely on.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class Shop_Moonbangoo_buybadge : MonoBehaviour
{
	private Shop_Moonbangoo ShopMoonBanGoo;

    private string m_result_clip;
    private string m_result_text;

	private void Start()
    {
		ShopMoonBanGoo = GetComponent<Shop_Moonbangoo>();
	}


	/// <summary>
	/// Builds labels "0" to "n-1" with weights from random_prob, e.g. probabilities 10 and 30 give
	/// labels "0" and "1" with weights 10 and 30. The label ProbCalc2 returns is parsed back into a
	/// key of setList.
	/// </summary>
	private int GetRandromID(Dictionary<int, Dictionary<string, string>> setList)
    {
		string[] items = new string[setList.Count];
		int[] odds = new int[setList.Count];

		for (int i = 0; i < setList.Count; i++)
        {
			items[i] = i.ToString();
			odds[i] = setList[i]["random_prob"].ToInt();
		}

		ProbCalc2 m_set_categori = new ProbCalc2(items, odds);

		return m_set_categori.GetNext().ToInt();
	}


	//***********************
	public void GetBadgeItem()
    {
        string m_price_type = msystem.SettingLoad("social_item_badge_price_type");
        string m_price_value = msystem.SettingLoad("social_item_badge_price_value");

        Dictionary<int, Dictionary<string, string>> list = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");


		Dictionary<int, Dictionary<string, string>> m_list = new Dictionary<int, Dictionary<string, string>>();

        Debug.Log(list.Count);

		int m_get_count = 0;
		for (int i = 0; i < list.Count; i++)
        {
			// Candidates need an id below 1000, get "1", a non-zero probability and no inventory
			// entry. They are re-keyed from 0 so GetRandromID's index matches.
			if (list[i]["item_id"].ToInt() < 1000 && list[i]["get"] == "1" && list[i]["random_prob"] != "0" && !msystem.LoadEquipInven(list[i]["item_id"]))
			{
				m_list.Add(m_get_count, list[i]);
				m_get_count++;
			}
		}

		Debug.Log(m_list.Count);

        // With no candidate left, only an alert is shown, before any sound, loading overlay or
        // request.
        if (m_get_count <= 0)
		{
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(527), msystem.TextLoad(3), 0, string.Empty);
			return;
		}

        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
        GameObject.Find("mainControl").GetComponent<Main_Control> ().ShowLoading();


		int m_get_index = GetRandromID(m_list);

        // The clip and message are captured now and used by ResultBuyBadgeItem.
        m_result_clip = m_list[m_get_index]["clip_name"];
        m_result_text = string.Format(msystem.TextLoad(524), m_list[m_get_index][msystem.toLocalizingExtension("item_name")]);

        string url = Memory.Instance.serverUrl + "/ajax_BuyBadge.aspx";

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("user_key", Memory.Instance.userkey);
		formData.Add("uuid", Memory.Instance.uuid);
		// Current balances of slots 1 and 2 are sent along with the chosen badge.
		formData.Add("current_money", msystem.LoadUserData() [1].ToString());
		formData.Add("current_star", msystem.LoadUserData() [2].ToString());
		formData.Add ("badge_id", m_list [m_get_index] ["item_id"]);

		// Type "1" charges use_money and type "2" charges use_star; any other type sends neither
		// field.
		if (m_price_type == "1")
        {
			formData.Add ("use_money", m_price_value);
			formData.Add ("use_star", "0");
		}
		else if (m_price_type == "2")
        {
			formData.Add ("use_money", "0");
			formData.Add ("use_star", m_price_value);
		}

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyBadgeResponse>(url, formData, ResultBuyBadgeItem, Fail_Connect);
	}

	/// <summary>
	/// Shared failure path for both network errors and non-zero results; it closes the shop window.
	/// </summary>
	private void Fail_Connect(int result, string message)
    {
		Debug.Log($"{result}/{message}");

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

	private void ResultBuyBadgeItem(BuyBadgeResponse result)
	{
		if (result.result == 0)
		{
            // The badge id and the use amounts come from the server reply, applied with the flag
            // false to slots 1 and 2.
            msystem.SaveEquipInven(result.badgeId.ToString());
            msystem.ChangeUserData(1, result.useMoney, false);
            msystem.ChangeUserData(2, result.useStar, false);

            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

			// The list is refreshed before the result window, so the new badge already appears in
			// it.
			ShopMoonBanGoo.ShowBadgeList();
			ShopMoonBanGoo.ShowResultWindow(m_result_clip, m_result_text);
			
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		}
		else
		{
			// A non-zero server result is treated like a connection failure.
			Fail_Connect(result.result, "result error");
		}
	}
}
