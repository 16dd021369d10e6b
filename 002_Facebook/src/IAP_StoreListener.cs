using UnityEngine;

/// <summary>
/// On the store window beside Shop_Store_Main and PurchaseResult: takes the store's paid answer
/// that PurchaseResult hands on as "EndIAP" with the receipt, and gives it to IAP_Manager, whose
/// PurchaseOK callback is Shop_Store_Main.EndIAP(order id, receipt). The cancel answer ("CancelIAP"
/// with the result code) reaches Shop_Store_Main.CancelIAP itself.
/// </summary>
public class IAP_StoreListener : MonoBehaviour
{
	void EndIAP(object receipt)
	{
		IAP_Manager.PurchaseCompleted(receipt.ToString());
	}
}
