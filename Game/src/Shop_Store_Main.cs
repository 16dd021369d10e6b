/*
 * Runs an in-game shop window: it downloads the shop catalogue from the server, fills a fixed grid
 * of item rows for the selected category, and runs purchases either through store billing or
 * against the player's in-game balances. Listing goes ShowList, then billing initialisation if
 * needed, ShowList_2, ConnectDB, GetShopInfo and ShowShopList. A buy goes BuyItem, the confirm
 * dialog, ConfirmBuyItem, Purchase and EndIAP for billed items, then ProcessChangeMoney,
 * BuyItemComplete, CheckBlockUser and ResultBlockUser. getShopDB, Select_id and setIAPID are
 * shared across these callbacks, so a purchase relies on the catalogue from ConnectDB staying in
 * place until the server answers. Server failures fall back to SyncDataNow, which reloads
 * currencies and then the watering-pot count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Syderex;

using Syderex.CodeExtensions;

public class Shop_Store_Main : MonoBehaviour {
	
	/// <summary>
	/// Parent whose children are pre-built item rows; ShowShopList fills the first N children and
	/// hides the rest, so the grid's child count caps how many items can show.
	/// </summary>
	public GameObject ItemListGrid;
	/// <summary>
	/// Holds the category toggles named "Button_&lt;n&gt;" plus the Button_FreeStar and
	/// Button_PointPark entries that ShowList_2 may hide.
	/// </summary>
	public GameObject Categori_Group;
	
	/// <summary>
	/// Shows the watering-pot count; refreshed in ShowList_2 and after any purchase that moves
	/// watering cans.
	/// </summary>
	public  UILabel Object_Water_Count;
	
	
	/// <summary>
	/// Last catalogue returned by the server; BuyItem, ConfirmBuyItem, ProcessChangeMoney and
	/// ResultBlockUser all read it, so it must be loaded before any buy starts.
	/// </summary>
	private ShopList_v3 getShopDB;
	
	/// <summary>
	/// Selected category, 0 to 2; ShowShopList maps it to a server get_type.
	/// </summary>
	private int NowCategori;
	/// <summary>
	/// Zero-based index into getShopDB.shopInfos, set by BuyItem and read again in ConfirmBuyItem
	/// and ResultBlockUser after the server replies.
	/// </summary>
	private int Select_id;
	
	/// <summary>
	/// Order id from the billing callback; null for in-game-currency purchases, and replaced by
	/// "unknown" before Purchasing_API is called.
	/// </summary>
	private string setOrderID;
	/// <summary>
	/// Sent as IAPID in ProcessChangeMoney; set in ConfirmBuyItem and overwritten whenever the
	/// billing retrieve handler calls Set_Current_IAPID.
	/// </summary>
	private string setIAPID;
	private string setPRODUCTID;	// setIAPID는 google소스에서, setPRODUCTID는 apple에서
	
	private string tempPayvalue;
	
	private tk2dTextMesh _cointext; // 획득 스타
	private tk2dTextMesh _erutext; // 획득 스타
	private tk2dSpriteCollectionData col_wf;
	
	AssetBundle get_AssetBundle_WF=null;
	//--------------------------------------------------
	// IAP
	//--------------------------------------------------

	
	Dictionary<int, Dictionary<string, string>> ShopDataALL;
	/// <summary>
	/// ShopDataALL maps display position (0, 1, 2 and so on) to one row's string fields; ShopData
	/// is the row being built and is replaced on each loop pass.
	/// </summary>
	Dictionary<string, string> ShopData;
	/// <summary>
	/// Records the category and, only when the dev setting Store_Name is "G", wires the billing
	/// callbacks and either lists at once or initialises billing first with IsStoreInitialize as
	/// the continuation; for any other Store_Name nothing further happens here.
	/// </summary>
	public void ShowList(int categori) {
		
		msystem.Font_Reset(gameObject);
		NowCategori = categori;
		
		if(msystem.SettingDevLoad("Store_Name") == "G") {
			IAP_Manager.m_eventhandler_PurchaseFailed = CancelIAP;
			IAP_Manager.m_eventhandler_PurchaseOK = EndIAP;
			IAP_Manager.m_eventhandler_Retrieve = Set_Current_IAPID;
			
			if (IAP_Manager.IsInitialize()) {
				ShowList_2();
			}
			else {
				IAP_Manager.Initialize("db_dev_setting", IsStoreInitialize);
			}	
		}
	}
	
	/// <summary>
	/// Billing initialisation callback: success continues to ShowList_2, failure closes the window
	/// and shows an alert.
	/// </summary>
	private void IsStoreInitialize(bool IsSuccess) {
		
		if(IsSuccess) {
			ShowList_2();
		} else {
			CloseWin();
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(568), msystem.TextLoad(3), 0, string.Empty);
		}
	}
	
	/// <summary>
	/// Clears tempPayvalue, shows the loading indicator (closed later by ShowShopList or a failure
	/// handler), syncs the category toggle and requests the catalogue; the watering count and
	/// optional buttons are updated while the request is in flight.
	/// </summary>
	public void ShowList_2() {
		tempPayvalue = null;
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		
		// 왼쪽 Menu sync
		SetCategoriMenu(NowCategori);
		// 리스트 읽어오기
		ConnectDB();
		
		// 물뿌리개 항목 update
		Object_Water_Count.text = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID).ToString();
		// A setting of exactly "0" hides the button; any other value leaves it as it was.
		if(msystem.SettingLoad("adpopcorn_view_android") == "0") {
			Categori_Group.transform.Find("Button_FreeStar").gameObject.SetActive(false);
		}
		if(msystem.SettingLoad("pointpark_view_android") == "0") {
			Categori_Group.transform.Find("Button_PointPark").gameObject.SetActive(false);
		}
	}
	
	#region 인앱 구현부
	private void RegistProduct() {
	}
	#endregion
	#region 카테고리 나누기
	private void SetCategoriMenu(int cate)	{
		// Selects the toggle whose name ends with the category number, e.g. category 1 selects
		// "Button_1"; Transform.Find returns null for a missing name, so a category without a
		// button makes this line throw.
		Categori_Group.transform.Find(string.Format("Button_{0}",cate)).GetComponent<UIToggle>().value = true;
	}
	#endregion
	
	#region 윈도우 닫기
	/// <summary>
	/// Plays sound 1 and sends "close_win" to the PlayMaker state machine, which does the actual
	/// hide.
	/// </summary>
	private void CloseWin() {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	private void ResetBackbutton() {
		Memory.Instance.BackButton = false;
	}
	
	private void CloseFreeStarShop()	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_FreeStarShop");
	}
	#endregion
	#region 상점 획득하기 버튼
	private void OpenStarShop()	{
		// The offer wall opens only when the "tapjoy_view" setting is exactly "1"; otherwise the
		// button does nothing.
		if(msystem.SettingLoad("tapjoy_view") == "1")	{	// 앱팝콘 판매허용
			OpenAdPopcorn();
		} 
	}
	private void OpenPointPark()	{
		Application.OpenURL(msystem.SettingLoad("pointpark_url_android"));
	}
	#endregion
	//--------------------------------------------------
	//
	//--------------------------------------------------
	#region 리스트 DB Connect
	private void ConnectDB() {
		// Requests the catalogue for this user and market; success goes to GetShopInfo, which
		// stores it and builds the list, and failure goes to Fail_GetShopInfo, which closes the
		// window.
		string _url = Memory.Instance.serverUrl + "/ajax_GetShopInfo_v3.aspx";
		
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add("UserKey", Memory.Instance.userkey);
		// Market code from Store_Name: "G" gives "1", "T" gives "2", "N" gives "3", and anything
		// else stays "0".
		string _marketType = "0";
		if(msystem.SettingDevLoad("Store_Name") == "G") {
			_marketType = "1";
		} 
		else if(msystem.SettingDevLoad("Store_Name") == "T") {
			_marketType = "2";
		}
		else if(msystem.SettingDevLoad("Store_Name") == "N") {
			_marketType = "3";
		}
		
		dicParam.Add("market_type", _marketType);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured <ShopList_v3>(_url, dicParam, GetShopInfo, Fail_GetShopInfo);
	}

	/// <summary>
	/// Closes the window and the loading indicator before showing the error alert.
	/// </summary>
	private void Fail_GetShopInfo(int result, string msg) {
		CloseWin();
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(112), msystem.TextLoad(3), 0, string.Empty);
	}
	private void GetShopInfo(ShopList_v3 result) {
		
		UnityEngine.Debug.Log("====== GetShopInfo ======");
		// Stored before listing because later purchase steps index into this same object.
		getShopDB = result;
		ShowShopList();
	}
	#endregion
	
	#region 메뉴 전환
	/// <summary>
	/// The switch keys on the button's GameObject name; an unknown name keeps the previous category
	/// but still rebuilds the list.
	/// </summary>
	private void ViewCate(GameObject btn_name) {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		switch(btn_name.name)	{
		case "Button_0":
			NowCategori=0;	
			// Only opening category 0 is reported through UserRetention.
			IGAWorks_Manager.Instance.UserRetention("Shop_Open_Star");
			break;
		case "Button_1":
			NowCategori=1;	
			break;
		case "Button_2":
			NowCategori=2;	
			break;
		}
		ShowShopList();
	}
	#endregion
	
	#region 상점 목록 보여주기
	/// <summary>
	/// Rebuilds the visible list from getShopDB without a new request: it filters by get_type,
	/// copies each match into a string map, then binds the maps to grid rows in order.
	/// </summary>
	private void ShowShopList() {
			int type = 0;
			// Category 0 gives get_type 2, 1 gives 1, 2 gives 140; any other value leaves type 0,
			// matching only items whose get_type is 0.
			switch(NowCategori)	{
			case 0:	type = 2;			break;	// 인앱
			case 1:	type = 1;			break;	// 스타
			case 2:	type = 140;			break;
			}
			
			int listCount = 0;
			// Rebuilt on every call so positions restart at 0; listCount gives matches consecutive
			// keys even when non-matching entries sit between them.
			ShopDataALL = new Dictionary<int, Dictionary<string, string>>();
			for(int idx = 0; idx < getShopDB.shopInfos.Count; idx++)
			{
				ShopData = new Dictionary<string, string>();
				if(type == getShopDB.shopInfos[idx].get_type) {
					ShopData.Add("id", getShopDB.shopInfos[idx].id.ToString());
					ShopData.Add("icon", getShopDB.shopInfos[idx].icon);
					ShopData.Add("get_type", getShopDB.shopInfos[idx].get_type.ToString());
					ShopData.Add("get_value", getShopDB.shopInfos[idx].get_value.ToString());
					ShopData.Add("discript",getShopDB.shopInfos[idx].description);
					ShopData.Add("price_type", getShopDB.shopInfos[idx].price_type.ToString());
					// Category 0 takes its price text from IAP_Manager, the store's own price
					// string; the other categories show price_value as a number.
					if(NowCategori == 0) {
						ShopData.Add("price_value", IAP_Manager.GetPriceValue(getShopDB.shopInfos[idx].product_id));
					} else {
						ShopData.Add("price_value", getShopDB.shopInfos[idx].price_value.ToString());
					}
					ShopData.Add("dc", getShopDB.shopInfos[idx].dc.ToString());
					ShopData.Add("show_new", getShopDB.shopInfos[idx].show_new.ToString());
					ShopData.Add("iap_id", getShopDB.shopInfos[idx].iap_id);
					ShopData.Add("product_id", getShopDB.shopInfos[idx].product_id);
					
					ShopDataALL.Add(listCount, ShopData); listCount++;
				}
			}
			
			// Example: 3 matching items and 5 child rows fill rows 0 to 2 and hide rows 3 and 4;
			// with more matches than rows the extras are never shown.
			for(int idx = 0; idx < ItemListGrid.transform.childCount; idx++)		{
				GameObject ItemObj = ItemListGrid.transform.GetChild(idx).gameObject;
				
				if(idx < ShopDataALL.Count) {
					ItemObj.SetActive(true);
					
					tk2dBaseSprite getIcon = ItemObj.transform.Find("get_icon").GetComponent<tk2dBaseSprite>();
					getIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col,ShopDataALL[idx]["icon"]);
					
					ItemObj.transform.Find("get_count").GetComponent<tk2dTextMesh>().text =ShopDataALL[idx]["get_value"];
					// The server text marks line breaks with the literal two characters "/n",
					// which are replaced here by the platform newline.
					ItemObj.transform.Find("item_text").GetComponent<UILabel>().text =ShopDataALL[idx]["discript"].Replace("/n", System.Environment.NewLine);
					
					string priceType = msystem.GetIconFromPriceType(ShopDataALL[idx]["price_type"]);
					// When the price type maps to an icon name containing "UI_cash_icon", the
					// price icon renderer is switched off and only the price text shows; any other
					// name is drawn as the sprite.
					if(priceType.Contains("UI_cash_icon") == false) {
						tk2dBaseSprite priceIcon = ItemObj.transform.Find("price_icon").GetComponent<tk2dBaseSprite>();
						priceIcon.SetSprite(priceType);
						ItemObj.transform.Find("price_icon").GetComponent<MeshRenderer>().enabled = true;
					} else {
						ItemObj.transform.Find("price_icon").GetComponent<MeshRenderer>().enabled = false;
					}
					

					string priceText = ShopDataALL[idx]["price_value"];
					UnityEngine.Debug.Log("shop value : " +  priceText);
					ItemObj.transform.Find("price_value").GetComponent<UILabel>().text = priceText;
					
					// A discount of "0" hides the sale badge; any other value is shown as text on
					// it.
					if(ShopDataALL[idx]["dc"] == "0")	{
						ItemObj.transform.Find("sale").gameObject.SetActive(false);
					} else {
						ItemObj.transform.Find("sale").gameObject.SetActive(true);
						ItemObj.transform.Find("sale").GetComponent<tk2dTextMesh>().text =ShopDataALL[idx]["dc"];
					}
					
					// "0" hides the badge, and "1", "2" and "3" load the new, hot and best images;
					// any other value leaves the badge as an earlier fill of this reused row left
					// it.
					switch(ShopDataALL[idx]["show_new"]){
					case "0": ItemObj.transform.Find("hot_icon").gameObject.SetActive(false);		break;
					case "1": 
						ItemObj.transform.Find("hot_icon").gameObject.SetActive(true);
						ItemObj.transform.Find("hot_icon").GetComponent<LocalizingImage>().ResetLocalizingImage("UI_shop_new");
						break;
					case "2": 
						ItemObj.transform.Find("hot_icon").gameObject.SetActive(true);
						ItemObj.transform.Find("hot_icon").GetComponent<LocalizingImage>().ResetLocalizingImage("UI_shop_hot");
						break;
					case "3": 
						ItemObj.transform.Find("hot_icon").gameObject.SetActive(true);
						ItemObj.transform.Find("hot_icon").GetComponent<LocalizingImage>().ResetLocalizingImage("UI_shop_best");
						break;
					}
					
					
					// The row keeps the server item id as a string; BuyItem later receives it and
					// turns it back into an index.
					ItemObj.GetComponent<Shop_Store_List>().shopItemId = ShopDataALL[idx]["id"];
				}else{
					ItemObj.SetActive(false);
				}
			}
			// Asks the UIGrid to lay out again, since rows were just shown or hidden.
			ItemListGrid.GetComponent<UIGrid>().repositionNow = true;
			
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
			// Fires "show_win" only here, so the window appears once a list is ready.
			GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	#endregion
	
	//--------------------------------------------------
	// [액션 기능]
	#region 상점 아이템 구입 버튼 처리
	public void BuyItem(string shopItemid) {
		
		// Assumes item id N is at shopInfos index N-1, e.g. "5" selects index 4; ids that do not
		// follow catalogue order select another item or fall out of range.
		Select_id = shopItemid.ToInt() - 1;
		
		// The confirm dialog gets this GameObject and the method names "ConfirmBuyItem" and
		// "CancelBuyItem" as strings, so those methods must keep these names.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(
			string.Format(msystem.TextLoad(29), getShopDB.shopInfos[Select_id].description.Replace("/n", System.Environment.NewLine)), 
			msystem.TextLoad(3), gameObject,"ConfirmBuyItem", "CancelBuyItem", 0f);
	}
	
	private void CancelBuyItem()	{
	}
	
	/// <summary>
	/// price_type 0 goes through store billing; any other price_type is paid from the in-game
	/// balance at that index of LoadUserData.
	/// </summary>
	private void ConfirmBuyItem() {
		setIAPID = getShopDB.shopInfos[Select_id].iap_id;	// 인앱일때 iap_id 
		if(getShopDB.shopInfos[Select_id].price_type == 0) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			setPRODUCTID = getShopDB.shopInfos[Select_id].product_id.ToString();
			
			// tempPayvalue takes the iOS price on iPhone and the Android price on every other
			// platform.
			switch(Application.platform) {
			case RuntimePlatform.IPhonePlayer:
				tempPayvalue = getShopDB.shopInfos[Select_id].price_ios.ToString();
				break;
			case RuntimePlatform.Android:
				tempPayvalue = getShopDB.shopInfos[Select_id].price_android.ToString();
				break;
			default:
				tempPayvalue = getShopDB.shopInfos[Select_id].price_android.ToString();
				break;
			}
			
			// Purchase gets the product id on every platform; the outcome arrives later through
			// EndIAP or CancelIAP, which ShowList wired up.
			IAP_Manager.Purchase(setPRODUCTID);

		} else {	// 기타 아이템 구입시
			// The balance must cover price_value and also be above zero, so a free item with an
			// empty balance still goes to GoShop; e.g. balance 30 and price 50 goes to GoShop,
			// while balance 50 and price 50 buys.
			if(msystem.LoadUserData()[getShopDB.shopInfos[Select_id].price_type] >= getShopDB.shopInfos[Select_id].price_value && msystem.LoadUserData()[getShopDB.shopInfos[Select_id].price_type] > 0) {
				// 구입 여부 확인
				GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
				// A null order id and token mean no receipt fields are sent.
				ProcessChangeMoney(null, null);
			} else {
				// 상점으로 구입하러 가기... 
				GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().GoShop(msystem.TextLoad(32), msystem.TextLoad(3),0);
			}
		}
	}
	
	// 인앱 결제 후 서버와 구입 완료 여부 확인
	private void EndIAP(string orderID, string IAPToken) {
		UnityEngine.Debug.Log("======  EndIAP ======");		// IAP는 Show 후 처리..
		
		ProcessChangeMoney(orderID, IAPToken);
	}
	
	/// <summary>
	/// Closes the loading indicator opened in ConfirmBuyItem and shows the same purchase-failed
	/// alert for any result.
	/// </summary>
	private void CancelIAP(string result) {
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		if(result == "2")	{
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(114), msystem.TextLoad(3), 0, string.Empty);
		} else {
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(114), msystem.TextLoad(3), 0, string.Empty);
		}
	}
	#endregion
	//--------------------------------------------------
	
	private void ProcessChangeMoney(string orderID, string token = null) {
		// Posts the purchase with the locally stored balances at indices 2, 8 and 1 (sent as Star,
		// Heart and Money), the market type and catalogue version from getShopDB, and setIAPID.
		string _url = Memory.Instance.serverUrl + "/ajax_Purchase_v3.aspx";
		
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add("ID", Memory.Instance.userid);
		dicParam.Add("UUID", Memory.Instance.uuid);
		dicParam.Add("UserKey", Memory.Instance.userkey);
		dicParam.Add("Star", msystem.LoadUserData()[2].ToString());
		dicParam.Add("Heart", msystem.LoadUserData()[8].ToString());
		dicParam.Add("Money", msystem.LoadUserData()[1].ToString());
		dicParam.Add("MarketType", getShopDB.market_type.ToString());
		dicParam.Add("IAPID", setIAPID);
		dicParam.Add("ShopVersion", getShopDB.m_Version);
		
		setOrderID = orderID;
		// A token is URL-escaped and attached only on Android (with the order id) or iPhone (token
		// alone); on other platforms, or with no token, the request carries no receipt.
		if(!string.IsNullOrEmpty(token))	{
			token = WWW.EscapeURL(token);
			
			if(Application.platform == RuntimePlatform.Android) {
				dicParam.Add("ReceiptToken", token);
				dicParam.Add("OrderId", orderID);
			} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				dicParam.Add("ReceiptToken", token);
			}
		}
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured <PurchaseInfo>(_url, dicParam, BuyItemComplete, Fail_ProcessChangeMoney);
	}
	
	/// <summary>
	/// m_Result 0 is success: the payment is applied with the flag false and the merchandise with
	/// the flag true, watering cans through the item count and anything else through user data,
	/// then the account check runs; any other result shows an error and resyncs from the server.
	/// </summary>
	private void BuyItemComplete(PurchaseInfo result)	{
		UnityEngine.Debug.Log("======  BuyItemComplete ======");
		if(result.m_Result == 0) {
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().MsgBox(msystem.TextLoad(111), msystem.TextLoad(3), 0, string.Empty);
			
			if(result.m_PaymentType == ItemType.WATERINGCAN) {
				msystem.ChangeItemCount((int) result.m_PaymentType, false, result.m_PaymentAmount);
				Object_Water_Count.text = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID).ToString();
			} else if(result.m_PaymentType != ItemType.NONE)	{	// none이 아니면..
				msystem.ChangeUserData((int) result.m_PaymentType, result.m_PaymentAmount, false);
				GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			}
			
			if(result.m_MerchandiseType == ItemType.WATERINGCAN) {
				msystem.ChangeItemCount((int) result.m_MerchandiseType, true, result.m_MerchandiseAmount);
				Object_Water_Count.text = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID).ToString();
			} else {
				msystem.ChangeUserData((int) result.m_MerchandiseType, result.m_MerchandiseAmount, true);
				GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			}
			
			
			CheckBlockUser();
			
		} else {
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(112), msystem.TextLoad(3), 0, string.Empty);
			SyncDataNow();
		}
	}
	
	/// <summary>
	/// Asks the server whether the account is still valid; ResultBlockUser receives the answer and
	/// closes the loading indicator left open since the buy started.
	/// </summary>
	private void CheckBlockUser()	{
		string _url = Memory.Instance.serverUrl + "/ajax_CheckValidate.aspx";
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add("uuid", Memory.Instance.uuid);
		dicParam.Add("user_key", Memory.Instance.userkey);
		UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(_url, dicParam, ResultBlockUser);
	}
	
	private void ResultBlockUser(int result, string message) {
		// 201 clears the user key and loads the "1_update" scene instead of returning to the shop.
		if(result == 201) {		// block user
			Memory.Instance.userkey = null;
			Application.LoadLevelAsync("1_update");
		} else {
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			
			Debug.Log("ResultBlockUser Passed, Check Adbrix Purchase, OrderID : " + setOrderID);
			// Only billed items are reported; this relies on Select_id still holding the index
			// BuyItem set for this purchase.
			if(getShopDB.shopInfos[Select_id].price_type == 0) {	// 인앱 처리 끝남...
				double price_voice;
				// The reported price is the iOS price on iPhone, the Android price on Android, and
				// 0 elsewhere.
				switch(Application.platform) {
				case RuntimePlatform.IPhonePlayer:
					price_voice = getShopDB.shopInfos[Select_id].price_ios;
					break;
				case RuntimePlatform.Android:
					price_voice = getShopDB.shopInfos[Select_id].price_android;
					break;
				default:
					price_voice = 0;
					break;
				}
				// Line-break markers become underscores so the reported name stays on one line.
				string productName = getShopDB.shopInfos[Select_id].description.Replace("/n", "_");
				
				if(string.IsNullOrEmpty(setOrderID)) {
					setOrderID = "unknown";
				}
				
				IGAWorks_Manager.Instance.Purchasing_API(setOrderID,
					setIAPID,
					productName,
					price_voice,
					1);
			}
		}
	}
	
	/// <summary>
	/// Result 1 shows an alert and reloads the catalogue, whose listing then closes the loading
	/// indicator; any other failure resyncs balances and inventory.
	/// </summary>
	private void Fail_ProcessChangeMoney(int result, string msg)	{
		if(result == 1)	{	// 기기변경 회원 미스인증 - 메세지 확인 후 목록 다시 읽기
			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
			ConnectDB();	
		} else {
			SyncDataNow();
		}
	}
	
	private void Fail_Connection(int result, string msg)	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);	
	}
	
	/// <summary>
	/// First step of a two-request resync: currencies first, then GetUserDataResult chains
	/// GetItemData; a failure in either request ends in Fail_Connection.
	/// </summary>
	private void SyncDataNow() {	// 정보 갱신..
		string _url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add("user_key", Memory.Instance.userkey);
		dicParam.Add("uuid", Memory.Instance.uuid);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured <GetCurrencyResult>(_url, dicParam, GetUserDataResult, Fail_Connection);
	}

	private void GetUserDataResult(GetCurrencyResult result) {
		// Only the MONEY, STAR and HEART slots are overwritten; other slots keep their local
		// values when saved.
		int[] getTempDT = msystem.LoadUserData();
		getTempDT[(int)ItemType.MONEY] = result.money;
		getTempDT[(int)ItemType.STAR] = result.star;
		getTempDT[(int)ItemType.HEART] = result.heart;
		
		msystem.SaveUserData(getTempDT);
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		
		GetItemData();
	}
	
	private void GetItemData() {
		string _url = Memory.Instance.serverUrl + "/ajax_GetInventoryValue.aspx";
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add("user_key", Memory.Instance.userkey);
		dicParam.Add("uuid", Memory.Instance.uuid);
		// Asks only for the watering-pot slot, identified by its item table key and slot id.
		dicParam.Add("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
		dicParam.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured <GetInventoryResult>(_url, dicParam, GetItemDataResult, Fail_Connection);
	}

	private void GetItemDataResult(GetInventoryResult result) {
		msystem.SetInventory(result.item_id, result.item_count);
		// The resync ends by showing this alert and closing the loading indicator.
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(105),msystem.TextLoad(3), 0,string.Empty);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}
	
	
	/// <summary>
	/// 무료별 획득 페이지 이동
	/// </summary>
	//--------------------------------------------------
	// 앱팝콘 오퍼월
	private void OpenAdPopcorn() {	// 명칭은 Adpopcorn = app popcorn으로...
		// Shows the loading indicator, which OpenAdPopcorn_Result closes when the offer wall
		// reports back.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Open_Tapjoy_OfferWall();
	}
	
	/// <summary>
	/// Permission callback: a denial shows an alert, and a grant opens the offer wall.
	/// </summary>
	public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state) {
		if(!granted) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594),msystem.TextLoad(3), 0,string.Empty);
		}
		else {
			Open_Tapjoy_OfferWall();
		}
	}
	
	//--------------------------------------------------
	// 오퍼월 열기, 닫힌 후 결과 Callback
	
	public void Open_Tapjoy_OfferWall() {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		// OpenAdPopcorn_Result is told whether the wall opened.
		ADsManager.Instance.Show_OfferWall(OpenAdPopcorn_Result);
	}
	
	public void CloseOfferWall_SelectPopUp() {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		UnityEngine.Debug.Log("CloseOfferWall_SelectPopUp");	
	}
	
	void OpenAdPopcorn_Result(bool result) {
		// false shows an alert; the loading indicator is closed in both cases.
		if(!result ) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(545), msystem.TextLoad(3), 0, string.Empty);
		}
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}
	
	
	/// <summary>
	/// Called by the billing retrieve handler wired in ShowList; overwrites setIAPID, which
	/// ProcessChangeMoney sends as IAPID.
	/// </summary>
	public void Set_Current_IAPID(string id)
	{	
			setIAPID = id;
	}
}
