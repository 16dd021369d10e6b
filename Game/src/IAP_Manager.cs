using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchase wrapper of the shop. The products and their prices come from the game server's
/// shop list; a purchase goes to the store through script_TStore, which answers the store window
/// (PurchaseResult → PurchaseCompleted / Shop_Store_Main). The store here is the billing stand-in:
/// it answers "cancelled" unless a test sets its next purchase paid.
/// </summary>
public static class IAP_Manager
{
	//============================================================================
	// Declare
	//============================================================================
	public static Action<string, string> m_eventhandler_PurchaseOK;	// order id, receipt token
	public static Action<string> m_eventhandler_PurchaseFailed;		// result code
	public static Action<string> m_eventhandler_Retrieve;			// iap id of a restored purchase

	// The store answers the store window, whose PurchaseResult takes these messages.
	const string STORE_OBJECT = "Shop_Store(Clone)";

	static bool is_initialize;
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
				script_TStore.Initialize(STORE_OBJECT, "PurchasingEventHandler", "GetShopPrice", "PurchasingCancelHandler");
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
		int code = script_TStore.CallPaymentRequest(Application.identifier, product_id);
		if (code != 0)
		{
			Debug.Log("IAP_Manager Purchase not requested : " + product_id + " / " + code);
			if (m_eventhandler_PurchaseFailed != null)
				m_eventhandler_PurchaseFailed(code.ToString());
		}
	}

	/// <summary>
	/// The store's receipt of a paid purchase, handed on by PurchaseResult.
	/// </summary>
	public static void PurchaseCompleted(string receipt)
	{
		StoreReceipt info = JsonUtility.FromJson<StoreReceipt>(receipt);
		Debug.Log("IAP_Manager Purchase paid : " + info.orderId);
		if (m_eventhandler_PurchaseOK != null)
			m_eventhandler_PurchaseOK(info.orderId, receipt);
	}

	[Serializable]
	public class StoreReceipt
	{
		public string orderId;
		public string productId;
	}
}
