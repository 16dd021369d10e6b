/*
 * Buys the emoticon the player confirmed in Shop_Moonbangoo. It uses the same endpoint and reply
 * type as the badge purchase, with the price taken from the item's own row. On success it records
 * the item, applies the spent money and stars and refreshes the emoticon list. The Shop_Moonbangoo
 * cached in Start receives the refresh and result calls.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;

public class Shop_Moonbangoo_buyemoticon : MonoBehaviour
{
	private Shop_Moonbangoo ShopMoonBanGoo;

    private string m_result_clip;
    private string m_result_text;

	private void Start()
    {
		ShopMoonBanGoo = GetComponent<Shop_Moonbangoo>();
    }

	/// <summary>
	/// The row is the one stored by BuyEmotionItem; its clip and localized name are kept for the
	/// result window.
	/// </summary>
	public void GetEmoticonItem(Dictionary<string, string> a_buy_emoticon)
	{
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
        GameObject.Find("mainControl").GetComponent<Main_Control> ().ShowLoading();

        m_result_clip = a_buy_emoticon["clip_name"];
        m_result_text = string.Format(msystem.TextLoad(524), a_buy_emoticon[msystem.toLocalizingExtension("item_name")]);  // Localized String

        // The emoticon id is posted in the badge_id field of the badge purchase endpoint.
        string url = Memory.Instance.serverUrl + "/ajax_BuyBadge.aspx";

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("user_key", Memory.Instance.userkey);
		formData.Add("uuid", Memory.Instance.uuid);
		formData.Add("current_money", msystem.LoadUserData() [1].ToString());
		formData.Add("current_star", msystem.LoadUserData() [2].ToString());
		formData.Add ("badge_id", a_buy_emoticon["item_id"]);

		// Price type "1" charges money and "2" charges stars; other types send no use field.
		if (a_buy_emoticon["price_type"] == "1")
        {
			formData.Add ("use_money", a_buy_emoticon["price"]);
			formData.Add ("use_star", "0");
		}
        else if (a_buy_emoticon["price_type"] == "2")
        {
			formData.Add ("use_money", "0");
			formData.Add ("use_star", a_buy_emoticon["price"]);
		}

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyBadgeResponse>(url, formData, ResultBuyEmoticonItem, Fail_Connect);
	}

	/// <summary>
	/// Closes the loading overlay, alerts and closes the shop window.
	/// </summary>
	void Fail_Connect(int result, string message)
    {
		Debug.Log($"{result}/{message}");

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

	private void ResultBuyEmoticonItem(BuyBadgeResponse result)
	{
		if (result.result == 0)
		{
            // Inventory and balances follow the server's reply values, not the row's price.
            msystem.SaveEquipInven(result.badgeId.ToString());
            msystem.ChangeUserData(1, result.useMoney, false);
            msystem.ChangeUserData(2, result.useStar, false);

            GameObject.Find("main_top").GetComponent<Menu_Top> ().ShowUserInfo ();

			// The refreshed emoticon list is drawn before the result window opens.
			ShopMoonBanGoo.ShowEmoticonList();
			ShopMoonBanGoo.ShowResultWindow(m_result_clip, m_result_text);
			
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		}
        else
        {
			// A non-zero result takes the same path as a network failure.
			Fail_Connect (result.result, "result error");
		}
	}
}
