using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchase wrapper of the shop. BILLING STAND-IN: there is no store here. The products
/// and their prices come from the game server's shop list, and a purchase answers "cancelled"
/// unless a test sets StandIn_NextPurchasePaid for its next purchase.
/// </summary>
public static class IAP_Manager
{
	//============================================================================
	// Declare
	//============================================================================
	public static Action<string, string> m_eventhandler_PurchaseOK;	// order id, receipt token
	public static Action<string> m_eventhandler_PurchaseFailed;		// result code
	public static Action<string> m_eventhandler_Retrieve;			// iap id of a restored purchase

	// Set only by tests: the next purchase is paid.
	public static bool StandIn_NextPurchasePaid;

	const string RESULT_USER_CANCELLED = "1";

	static bool is_initialize;
	static int order_count;
	static Dictionary<string, string> price_list = new Dictionary<string, string>();

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
	/// Loads the product list (the server's shop list) and reports whether the store is ready.
	/// setting_name names the settings table of the real store setup.
	/// </summary>
	public static void Initialize(string setting_name, Action<bool> result)
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetShopInfo_v3.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("UserKey", Memory.Instance.userkey);
		param.Add("market_type", "1");

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ShopList_v3>(url, param,
			(ShopList_v3 shop) => {
				price_list.Clear();
				foreach (ShopInfo info in shop.shopInfos)
				{
					if (!string.IsNullOrEmpty(info.product_id))
						price_list[info.product_id] = string.Format("{0:N0}", info.price_android);
				}
				is_initialize = true;
				result(true);
			},
			(int code, string message) => {
				Debug.Log("IAP_Manager Initialize failed : " + code + " / " + message);
				result(false);
			});
	}

	public static bool IsInitialize()
	{
		return is_initialize;
	}

	public static string GetPriceValue(string product_id)
	{
		string price;
		if (product_id != null && price_list.TryGetValue(product_id, out price))
			return price;
		return string.Empty;
	}

	public static void Purchase(string product_id)
	{
		if (!StandIn_NextPurchasePaid)
		{
			Debug.Log("IAP_Manager Purchase cancelled : " + product_id);
			if (m_eventhandler_PurchaseFailed != null)
				m_eventhandler_PurchaseFailed(RESULT_USER_CANCELLED);
			return;
		}

		StandIn_NextPurchasePaid = false;
		order_count++;
		string order_id = string.Format("GPA.STANDIN-{0}-{1}", product_id, order_count);
		string receipt = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseState\":0}}", order_id, product_id);
		Debug.Log("IAP_Manager Purchase paid : " + order_id);
		if (m_eventhandler_PurchaseOK != null)
			m_eventhandler_PurchaseOK(order_id, receipt);
	}
}
