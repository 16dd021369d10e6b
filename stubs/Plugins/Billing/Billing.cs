// Stand-in for the phone's store billing, the Java side script_TStore reaches through the current activity: no payment here.
// InitializeTStore names the object and methods to answer; a payment request is answered by a Unity message to them:
// unpaid (the error method with "1", cancelled by the user) unless a test's own call set NextPurchasePaid, then paid
// (the purchase method with the receipt, which names the order and the product and carries the store's signature of
// them; the server stand-in checks it with the store's public key, as a game server checks a store's receipts).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Billing
{
	public static bool NextPurchasePaid;

	static string target;
	static string fn_purchase;
	static string fn_command;
	static string fn_error;
	static int order_count;

	// The store's signing key (P-256, PKCS#8); its public half is in the server stand-in (Shop.cs).
	const string SigningKey = "MIGHAgEAMBMGByqGSM49AgEGCCqGSM49AwEHBG0wawIBAQQgDGyXvSd8dTi+SQnogvAPvb4r3E3+EQZ1lLTi2yx7mQOhRANCAAT8b1bnymikdm1iID5RX6y1Ob2HcxyBa8ksu6zi3Tcl5fiyqNA+J4+FlgEfyYnv882Vjjd4TutOZYmpcAdHukrS";

	// The activity's billing methods, as the store plug-in's Java side offers them.
	public static void Install()
	{
		AndroidJavaObject.JavaMethods["InitializeTStore"] = args => { Initialize((string)args[0], (string)args[1], (string)args[2], (string)args[3]); return null; };
		AndroidJavaObject.JavaMethods["PaymentRequest"] = args => PaymentRequest((string)args[0], (string)args[1]);
	}

	static void Initialize(string target_name, string purchase_complete, string command_complete, string error)
	{
		target = target_name;
		fn_purchase = purchase_complete;
		fn_command = command_complete;
		fn_error = error;
		Debug.Log("[Billing] answers to " + target + " (" + fn_purchase + ", " + fn_command + ", " + fn_error + ")");
	}

	// 0 requested, -11 bad input, -14 nothing to answer to (as script_TStore lists the codes).
	static int PaymentRequest(string app_id, string product)
	{
		if (string.IsNullOrEmpty(app_id) || string.IsNullOrEmpty(product)) return -11;
		GameObject obj = target == null ? null : GameObject.Find(target);
		if (obj == null) return -14;

		if (!NextPurchasePaid)
		{
			Debug.Log("[Billing] " + product + " not paid");
			obj.SendMessage(fn_error, "1");
			return 0;
		}
		NextPurchasePaid = false;
		order_count++;
		string order_id = string.Format("GPA.STANDIN-{0}-{1}", product, order_count);
		string receipt = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"packageName\":\"{2}\",\"purchaseState\":0,\"signature\":\"{3}\"}}", order_id, product, app_id, Sign(order_id + " " + product));
		Debug.Log("[Billing] " + product + " paid: " + order_id);
		obj.SendMessage(fn_purchase, receipt);
		return 0;
	}

	static string Sign(string text)
	{
		using (ECDsa key = ECDsa.Create())
		{
			key.ImportPkcs8PrivateKey(Convert.FromBase64String(SigningKey), out _);
			return Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(text), HashAlgorithmName.SHA256));
		}
	}
}
