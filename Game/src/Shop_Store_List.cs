/*
 * A store entry that plays a click sound and passes its shopItemId to the open store window's
 * BuyItem. It does nothing more when no store window is found.
 */
using UnityEngine;

public class Shop_Store_List : MonoBehaviour
{
	public string shopItemId;

	private void BuyItem()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		if (GameObject.Find("Shop_Store(Clone)") != null)
		{
			GameObject storeWindow = GameObject.Find("Shop_Store(Clone)");
			storeWindow.GetComponent<Shop_Store_Main>().BuyItem(shopItemId);
		}
	}
}
