/*
 * Builds and drives a garden customisation window: one MonoBehaviour lists owned or unlockable
 * background (type "2") and table (type "3") skins, lets the player install, buy or preview them,
 * and talks to the server to settle purchases. Installing encrypts the chosen item id into saved
 * storage, reads it back into Memory, then loads the matching asset bundle and refreshes the
 * scene's background. A second MonoBehaviour shows a single preview by loading a bundle and
 * keeping it until the next preview or close. A third moves a house character randomly inside a
 * bounded area, driven by its PlayMaker FSM events and a per-frame clamp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;			// XML
using System;
using Syderex.CodeExtensions;

/// <summary>
/// Slot taps arrive through TouchedItem, which stores the tapped row id and item kind; the confirm
/// and cancel handlers named in its dialogs then read that stored state, so TouchedItem must run
/// first.
/// </summary>
public class GardenBG_List : MonoBehaviour
{
    public UIGrid m_grid_bg;
    public UIGrid m_grid_table;

    /// <summary>
    /// Points at whichever grid Generate_BG_List is filling, m_grid_bg for type "2" or m_grid_table
    /// otherwise.
    /// </summary>
    private UIGrid m_grid;
	/// <summary>
	/// Row id of the last tapped slot, taken from the slot's GameObject name; ConfirmTouchedItem,
	/// ConfirmBuyItem and ConfirmPrevViewItem look the row up again by it.
	/// </summary>
	private string m_set_btn_Name;
	private string m_installed_bg_id;
	private string m_installed_table_id;
	/// <summary>
	/// Maps each listed row id to whether its slot is unlocked; TouchedItem reads it to choose
	/// between the buy path and the install path.
	/// </summary>
	private Dictionary<string, bool> m_unlock_slot_check;
	/// <summary>
	/// True for a background, false for a table; set by TouchedItem and read by ConfirmTouchedItem
	/// to pick the save key and bundle.
	/// </summary>
	private bool m_item_type_bg;


	// 시작.
	public void ShowWin()
	{
		msystem.Font_Reset(this.gameObject);
		
		// 아이템 정보.
		m_unlock_slot_check = new Dictionary<string, bool>();
		
		// Each call also refreshes the installed id for its kind from Memory before comparing
		// slots against it.
		Generate_BG_List("2");
		Generate_BG_List("3");
		
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}


	// Bg 리스트 생성.
	void Generate_BG_List(string a_type)
	{
		// Any type other than "2" is handled as a table.
		if(a_type == "2")
		{
			m_installed_bg_id = Memory.Instance.garden_bg_id;
			m_grid = m_grid_bg;
		}
		else
		{
			m_installed_table_id = Memory.Instance.garden_table_id;
			m_grid = m_grid_table;
		}

		//------------------------
		// 구매한 아이템만 출력.
		//------------------------
		Dictionary<int,Dictionary<string,string>> db_seed_item = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","type",a_type);
		// Holds only the rows to show, re-keyed from 0 so slot index i matches key i.
		Dictionary<int,Dictionary<string,string>> db_seed_item_copy = new Dictionary<int, Dictionary<string, string>>();
		int cnt = 0;
		string a_value;
		bool check_unlock;
		// The lookup result is read as keys 0 to Count-1. Rows with "get" "1" are always kept;
		// "get" "2" rows only when CheckSlotUnLock passes. Example: rows with get
		// "1","0","2"(unlocked),"2"(locked) give copy keys 0 and 1 holding rows 0 and 2.
		for(int i=0;i<db_seed_item.Count;i++)
		{
			if(db_seed_item[i]["get"] == "1")
			{
				db_seed_item_copy[cnt] = db_seed_item[i];
				cnt++;
			}
			else if (db_seed_item[i]["get"] == "2")
			{
				a_value = db_seed_item[i]["value"];
				check_unlock = msystem.CheckSlotUnLock(db_seed_item[i]["condition"],a_value);
				if(check_unlock)
				{
					db_seed_item_copy[cnt] = db_seed_item[i];
					cnt++;
				}
			}
		}

		// 생성.
		for(int i=0;i<m_grid.transform.childCount;i++)
		{
			tk2dSlicedSprite tmp_Sprite = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
			// Grid children beyond the number of kept rows are hidden in the else branch, so a
			// grid with 6 children and 2 rows shows 2 slots.
			if(i < db_seed_item_copy.Count)
			{
				tmp_Sprite.gameObject.SetActive(true);
				
				// 씨앗이미지.
				tmp_Sprite.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,db_seed_item_copy[i]["sprite"]);
				
				// 이름.
				tmp_Sprite.transform.Find("item_name").GetComponent<UILabel>().text = db_seed_item_copy[i][msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine);
				
				// 버튼 이름.
				tmp_Sprite.name = db_seed_item_copy[i]["id"];
				
				// 잠금 컨트롤.
				bool check_enable = msystem.CheckSlotUnLock(db_seed_item_copy[i]["condition"],db_seed_item_copy[i]["value"]);
				GameObject a_lock = tmp_Sprite.transform.Find("lock").gameObject;
				
				GameObject buy = a_lock.transform.Find("buy_item").gameObject;
				GameObject lock_text = a_lock.transform.Find("lock_text").gameObject;
				
				// Unlocked slots hide the whole lock overlay; locked ones show either a price or
				// the unlock-condition text.
				if(check_enable)
				{
					a_lock.SetActive(false);
				}
				else
				{
					// 구매.
					if(db_seed_item_copy[i]["condition"] == "5")
					{
						buy.SetActive(true);
						buy.transform.Find("price_icon").GetComponent<tk2dSprite>().SetSprite(msystem.GetIconFromPriceType(db_seed_item_copy[i]["price_type"]));
						buy.transform.Find("price").GetComponent<tk2dTextMesh>().text = db_seed_item_copy[i]["price"];
						lock_text.SetActive(false);
					}
					else
					{
						buy.SetActive(false);
						lock_text.SetActive(true);
						lock_text.GetComponent<UILabel>().text = msystem.SlotUnlockConditionString(db_seed_item_copy[i]["condition"],db_seed_item_copy[i]["value"]);
					}
				}
				
				// 전역 리스트.
				m_unlock_slot_check.Add(db_seed_item_copy[i]["id"],check_enable);
				
				// 상태(일반,리미티드).
				string state_name = msystem.Hot_icon_name(db_seed_item_copy[i]["state"]);
				// "-" from Hot_icon_name means no state badge.
				if(state_name == "-")
				{
					tmp_Sprite.transform.Find("state_icon").gameObject.SetActive(false);
				}
				else
				{
					tmp_Sprite.transform.Find("state_icon").gameObject.SetActive(true);
					tmp_Sprite.transform.Find("state_icon").GetComponent<LocalizingImage>().ResetLocalizingImage(state_name);
				}
				
				// 슬롯 상태.
				if(a_type == "2")
				{
					// The installed match uses the row's item_id column, not its id, because
					// Memory stores item_id; the installed slot gets the "UI_seed_growing" frame,
					// every other one "UI_seed_select".
					if(m_installed_bg_id == db_seed_item_copy[i]["item_id"])
					{
						tmp_Sprite.SetSprite("UI_seed_growing");
					}
					else
					{
						tmp_Sprite.SetSprite("UI_seed_select");
					}
				}
				else
				{
					if(m_installed_table_id == db_seed_item_copy[i]["item_id"])
					{
						tmp_Sprite.SetSprite("UI_seed_growing");
					}
					else
					{
						tmp_Sprite.SetSprite("UI_seed_select");
					}
				}
			}
			else
			{
				tmp_Sprite.gameObject.SetActive(false);
			}
		}
	}
	// 닫기 버튼클릭.
	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    
    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
	



	#region 아이템 클릭.
	// 아이템 버튼클릭.
	public void TouchedItem(GameObject item_id)
	{
		// The button's name is the row id set in Generate_BG_List.
		m_set_btn_Name = item_id.name;
		
		// 데이터.
		Dictionary<string,string> a_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0];
		
		// Tapping the already installed item only plays sound 0 and returns; no dialog opens and
		// the stored id is not cleared.
		if(a_data["type"] == "2")
		{
			if(m_installed_bg_id == a_data["item_id"])
			{
				GameObject.Find( "soundControl" ).gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
				return;
			}
		}
		else
		{
			if(m_installed_table_id == a_data["item_id"])
			{
				GameObject.Find( "soundControl" ).gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
				return;
			}
		}

		string a_item_name = a_data[msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine);

		// 구매.
		if(m_unlock_slot_check[item_id.name] == false)
		{
			if(a_data["condition"] == "5")
			{
				// The list order [price_type, price] is what ConfirmBuyItem reads as a_price[0]
				// and a_price[1].
				List<string> buy_list = new List<string>{a_data["price_type"], a_data["price"]};
				GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(buy_list,string.Format(msystem.TextLoad(504),a_item_name),msystem.TextLoad(3),this.gameObject,"ConfirmBuyItem", "CancelTouchedItem");	
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(488), msystem.TextLoad(3));
			}
		}
		else
		{	
            // Text 503 and the background flag are the default; only type "3" switches to text 508
            // and the table path.
            int script_num = 503;
            m_item_type_bg = true;
            if (a_data["type"] == "3")
            {
                script_num = 508;
                m_item_type_bg = false;
            }
			
			// Three outcomes: install through ConfirmTouchedItem, preview through
			// ConfirmPrevViewItem, or cancel through CancelTouchedItem.
			GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmTypeTowBtn(string.Format(msystem.TextLoad(script_num),a_item_name),msystem.TextLoad(3),msystem.TextLoad(523),this.gameObject,"ConfirmTouchedItem", "ConfirmPrevViewItem","CancelTouchedItem");		
			
		}
	}

    /// <summary>
	/// 아이템 설치 확인.
    /// </summary>
    void ConfirmTouchedItem()
    {
    	SimpleAES simpleAES = new SimpleAES ();	

    	// Both the saved value and the storage key are passed through SimpleAES, so the loaders
    	// must encrypt the same key text to find the value.
    	string str_install_item_id = simpleAES.Encrypt(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0]["item_id"]);
    	
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(502), msystem.TextLoad(3));
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		#region 배경 설치.
		if(m_item_type_bg == true)
		{
			// The save happens before the loader, which reads the value back from storage rather
			// than taking it as an argument.
			Save.SaveString(simpleAES.Encrypt("KEY-GardenBG_ID"),str_install_item_id);
			GetAssetBundleGardenBG();
		}
		#endregion
		#region 테이블 설치.
		else
		{
			Save.SaveString(simpleAES.Encrypt("KEY-GardenTable_ID"),str_install_item_id);
			GetAssetBundleGardenTable();
		}
		#endregion
    }
	

	#region 배경 설치.
	// 배경 에셋번들 로드.
	void GetAssetBundleGardenBG()
	{
		SimpleAES simpleAES = new SimpleAES ();	
		
		// Reads back the encrypted id just saved; an empty or missing value falls back to "0", so
		// bundle "garden_bg_0.unity3d" is requested.
		Memory.Instance.garden_bg_id = Load.LoadString(simpleAES.Encrypt("KEY-GardenBG_ID"));

		if(string.IsNullOrEmpty(Memory.Instance.garden_bg_id) == false)
		{
			Memory.Instance.garden_bg_id = simpleAES.Decrypt(Memory.Instance.garden_bg_id);
		}
		else
		{
			Memory.Instance.garden_bg_id = "0";
		}

		// Passes the AssetBundle overload of the same name as the callback; it runs once the
		// bundle arrives.
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("garden_bg_" + Memory.Instance.garden_bg_id + ".unity3d", GetAssetBundleGardenBG);
	}

	void GetAssetBundleGardenBG(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_garden_bg_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_garden_bg_"+Memory.Instance.garden_bg_id);
		// Unload(false) frees the bundle but keeps the sprite collection already loaded from it,
		// which Memory still references.
		tmp_AssetBundle.Unload(false);
		GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().ChangeBackground();

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

		// Closing after install means the list is rebuilt the next time ShowWin runs.
		CloseWin();
	}
	#endregion

	#region 테이블 설치.
	// 테이블 에셋번들 로드.
	void GetAssetBundleGardenTable()
	{
		SimpleAES simpleAES = new SimpleAES ();
		
		Memory.Instance.garden_table_id = Load.LoadString(simpleAES.Encrypt("KEY-GardenTable_ID"));

		if(string.IsNullOrEmpty(Memory.Instance.garden_table_id) == false)
		{
			Memory.Instance.garden_table_id = simpleAES.Decrypt(Memory.Instance.garden_table_id);
		}
		else
		{
			Memory.Instance.garden_table_id = "0";
		}

		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("garden_table_" + Memory.Instance.garden_table_id + ".unity3d", GetAssetBundleGardenTable);
	}
	void GetAssetBundleGardenTable(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_garden_table_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_garden_table_"+Memory.Instance.garden_table_id);
		tmp_AssetBundle.Unload(false);
		GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().ChangeBackground();

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		CloseWin();
	}
	#endregion

	// 설치 싫어욤.
	void CancelTouchedItem()
	{
		// Clearing the stored id leaves m_item_type_bg unchanged; it is reassigned on the next
		// unlocked tap.
		m_set_btn_Name = null;
	}
	
	#endregion



	#region 배경 구매하기.
	// 구매 확인.
	void ConfirmBuyItem(List<string> a_price)
	{
		// 재화 현황.
		int[] data = msystem.LoadUserData();
		
		// 구매가능.
		if(data[a_price[0].ToInt()] >= a_price[1].ToInt())
		{
			// a_price[0] indexes the saved user data directly, matching the fields sent below: "1"
			// reads slot 1 (money) and "2" slot 2 (star). Example: price type "2", price "30",
			// slot 2 holding 50 passes; holding 20 goes to the shop branch.
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			
			string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("user_key",Memory.Instance.userkey);
			parameters.Add("uuid",Memory.Instance.uuid);
			parameters.Add("current_money",msystem.LoadUserData()[1].ToString());
			parameters.Add("current_star",msystem.LoadUserData()[2].ToString());
			// The purchase id sent is the row's value column, not its id or item_id.
			parameters.Add("illust_id",OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0]["value"]);
			
			// Only price types "1" and "2" add money and star fields; the unused currency is sent
			// as "0".
			if(a_price[0] == "1") {
				parameters.Add("money",a_price[1]);
				parameters.Add("star","0");
			}else if(a_price[0] == "2"){
				parameters.Add("money","0");
				parameters.Add("star",a_price[1]);
			}
			// The loading overlay opened above stays up until one of the result or failure
			// callbacks closes it.
			UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, parameters, ResultBuySeedItem, Fail_Connect);
		}
		else
		{
			// The shop text id is price type plus 30, so type 1 uses text 31 and type 2 uses text
			// 32.
			GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop( msystem.TextLoad(a_price[0].ToInt() + 30) , msystem.TextLoad(3), a_price[0].ToInt());
		}
	}
	
	// 구매결과.
	void ResultBuySeedItem(BuyIllustResult result)
	{
		// Result 0 is success, 511 triggers a currency resync, 517 a purchase-list resync; any
		// other code goes to Fail_Connect.
		switch(result.result)
		{
			// 구매성공.
		    case 0:
			{
				// 구매.
				msystem.SaveSeedShopData(result.illust_id);
				
				// 재화 갱신.
				msystem.ChangeUserData(1,result.money,false);
				// The balances are taken from the server result rather than computed by
				// subtracting the price locally.
				msystem.ChangeUserData(2,result.star,false);
				
				GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
				GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
				// Rebuilding through ShowWin relocks nothing stale: the bought item now passes its
				// unlock check and shows without the buy overlay.
				ShowWin();
				
				break;
			}
			// 재화 불일치.
		    case 511:
			{
				// Loading stays open here; GetUserDataResult or Fail_Connect closes it after the
				// second request.
				SyncDataNow();
				break;
			}
			// 이미 기입된 이력.
		    case 517:
			{
				// 배경 목록갱신.
				SyncIllustData();
				// Loading stays open here; GetIllustResult or Fail_Connect closes it.
				break;
			}
			default:
			{
				// Reuses the network-failure path with placeholder arguments, which Fail_Connect
				// ignores.
				Fail_Connect(0,"error");
				break;
			}
		}
	}
	
	// 재화 동기화.
	void SyncDataNow()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("user_key",Memory.Instance.userkey);
		parameters.Add("uuid",Memory.Instance.uuid);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, parameters, GetUserDataResult, Fail_Connect);
	}
	
	// 현황 갱신.
	void SyncIllustData()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("user_key",Memory.Instance.userkey);
		parameters.Add("uuid",Memory.Instance.uuid);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, parameters, this.GetIllustResult, Fail_Connect);
	}
	
	// 재화 갱신.
	void GetUserDataResult(GetCurrencyResult result)
	{
		int[] save_data = msystem.LoadUserData();
		// Only slots 1, 2 and 8 are overwritten; the rest of the saved user data is written back
		// unchanged.
		save_data[1] = result.money;
		save_data[2] = result.star;
		save_data[8] = result.heart;
		msystem.SaveUserData(save_data);
		
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(105), msystem.TextLoad(3));
		CloseWin();
	}
	
	// 구매 현황 갱신.
	void GetIllustResult(GetIllustResult result)
	{
		// Replaces the cached purchase list wholesale with the server's copy.
		Memory.Instance.LoadIllustData = result.illust;
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(105), msystem.TextLoad(3));
		CloseWin();
	}
	
	
	// 통신 연결실패.
	void Fail_Connect(int result, string message)
	{
		// Every request in this class ends here on failure, closing loading, alerting with text 38
		// and closing the window.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(38), msystem.TextLoad(3));
		CloseWin();
	}
	#endregion
#region 배경 미리보기.
	void ConfirmPrevViewItem()
	{
		Dictionary<string,string> a_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0];
		// Type "2" opens the preview in mode 0 and type "3" in mode 1; other types open nothing.
		if(a_data["type"] == "2")
		{
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GardenItem_Prev(a_data["item_id"],a_data[msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine),0);
		}
		else if(a_data["type"] == "3")
		{
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GardenItem_Prev(a_data["item_id"],a_data[msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine),1);
		}
	}
#endregion
#region 미리보기.
	void PrevViewBG(GameObject a_btn)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// The button sits two levels below the slot whose name is the row id, so changing the slot
		// prefab's nesting breaks this lookup.
		string btn_name = a_btn.transform.parent.transform.parent.name;
		Dictionary<string,string> a_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",btn_name)[0];
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GardenItem_Prev(a_data["item_id"],a_data[msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine),0);
	}
	void PrevViewTable(GameObject a_btn)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		string btn_name = a_btn.transform.parent.transform.parent.name;
		Dictionary<string,string> a_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins","id",btn_name)[0];
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GardenItem_Prev(a_data["item_id"],a_data[msystem.toLocalizingExtension("name")].Replace("/n",Environment.NewLine),1);
	}
#endregion
}

/// <summary>
/// 배경의 미리보기.
/// </summary>
public class GardenBG_Prev : MonoBehaviour
{
	public tk2dSprite m_Image_bg;
	public tk2dSprite m_Image_table;
	public UILabel m_item_name;

	/// <summary>
	/// Item id of the bundle being previewed, used to build both the bundle file name and the atlas
	/// name.
	/// </summary>
	private string m_item_id;

	// 시작.
	public void ShowPrevGardenBG(string a_item_id, string a_item_name)
	{
		msystem.Font_Reset(this.gameObject);
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		m_item_name.text = a_item_name;
		m_item_id = a_item_id;

		// Unload(true) also destroys assets loaded from the previous bundle, so the old preview
		// sprite collection goes away before the new one is requested.
		if(m_get_AssetBundle != null)
		{
			m_get_AssetBundle.Unload(true);
			m_get_AssetBundle = null;
		}
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("garden_bg_" + m_item_id + ".unity3d", GetAssetBundleGardenBG);
	}
	
	/// <summary>
	/// The bundle stays loaded while the preview is shown, unlike the install path, and is released
	/// on the next preview or in ResetBackbutton.
	/// </summary>
	private AssetBundle m_get_AssetBundle;
	void GetAssetBundleGardenBG(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData temp_Asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_garden_bg_"+m_item_id);
		m_get_AssetBundle = tmp_AssetBundle;
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		// Expects the atlas "atlas_garden_bg_<id>" to contain a sprite named "Garden_BG_0"; the
		// window opens only after the bundle has loaded.
		m_Image_bg.SetSprite(temp_Asset,"Garden_BG_0");
		m_Image_bg.gameObject.SetActive(true);

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	//----------------------------
	// 테이블.
	//---------------------------
	// 시작.
	public void ShowPrevGardenTable(string a_item_id, string a_item_name)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		m_item_name.text = a_item_name;
		m_item_id = a_item_id;
		
		if(m_get_AssetBundle != null)
		{
			m_get_AssetBundle.Unload(true);
			m_get_AssetBundle = null;
		}
		// Same flow as the background preview but with the table bundle, atlas and m_Image_table.
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("garden_table_" + m_item_id + ".unity3d", GetAssetBundleGardenTable);
	}

	void GetAssetBundleGardenTable(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData temp_Asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_garden_table_"+m_item_id);
		m_get_AssetBundle = tmp_AssetBundle;
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		// Expects the table atlas to contain a sprite named "Garden_BG_Table".
		m_Image_table.SetSprite(temp_Asset,"Garden_BG_Table");
		m_Image_table.gameObject.SetActive(true);
		
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}



	// 닫기 버튼클릭.
	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    
    void ResetBackbutton()
    {
        // Releases the held bundle and its loaded assets when the window is dismissed.
        if(m_get_AssetBundle != null)
        {
            m_get_AssetBundle.Unload(true);
        }
        Memory.Instance.BackButton = false;
    }
}
/// <summary>
/// Moves a character around a house area; the FSM sends "set_action" to choose a move, and Update
/// clamps the position while a move runs.
/// </summary>
public class House_Chara : MonoBehaviour
{
	public float house_size;
	public int mandrake_type;
	public string mandrake_id;
	public string mandrake_voice;
	
	private int chara_state;
	/// <summary>
	/// 0 stops, 1 moves left, 2 moves right; the value is consumed by the next SetActionState call
	/// and then rerolled.
	/// </summary>
	private int chara_move_direct;
	
	private tk2dAnimatedSprite _chr;
	private UIWidget _wg;
	private PlayMakerFSM _pm;
	
	private Vector3 chara_pos;
	/// <summary>
	/// True only while a left or right move is running; Update does nothing otherwise.
	/// </summary>
	private bool update_action = false;
	
	public void PlayAction()
	{
		update_action = false;

		// Components are fetched here, so Update and SetActionState rely on PlayAction having run
		// first.
		_chr = this.GetComponent<tk2dAnimatedSprite>();
		_pm = this.GetComponent<PlayMakerFSM>();
		_wg = this.GetComponent<UIWidget>();

		SetInitPos();
		_pm.Fsm.Event("set_action");
	}

	private void SetInitPos()
	{
		// Random.Range with ints excludes the upper bound, so this is a 50/50 choice between
		// facing as-is and mirrored on x.
		if(UnityEngine.Random.Range(0,2) == 0)
		{
			this.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			this.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		
		chara_pos = this.transform.localPosition;
		// Random y in 0 to 80; z is y times 0.1, and depth is 11 minus its ceiling. Example: y 45
		// gives z 4.5, ceiling 5, depth 6; y 0 gives depth 11, so characters nearer y 0 draw above
		// those higher up.
		chara_pos.y = UnityEngine.Random.Range(0f, 80f);
		chara_pos.z = chara_pos.y * 0.1f;
		_wg.depth = 11 - Mathf.CeilToInt(chara_pos.z);
		this.transform.localPosition = chara_pos;
	}

	private void SetActionState()
	{
		// Vertical drift between -10 and 10 and a wait between 1 and 8 are rolled each call,
		// though the drift is only applied for left or right moves.
		float set_ud = UnityEngine.Random.Range(-10f, 10f);
		_pm.Fsm.Variables.GetFsmFloat("wait_time").Value = UnityEngine.Random.Range(1f, 8f);

		// The first call after PlayAction sees the default 0 and stops.
		switch(chara_move_direct)
		{
			case 0:
				_pm.Fsm.Event("move_stop");
				update_action = false;
			break;

			case 1:
				_pm.Fsm.Variables.GetFsmFloat("UD_speed").Value = set_ud;
				_pm.Fsm.Event("move_left");
				update_action = true;
			break;

			case 2:
				_pm.Fsm.Variables.GetFsmFloat("UD_speed").Value = set_ud;
				_pm.Fsm.Event("move_right");
				update_action = true;
			break;
		}
	
		// Picks 0, 1 or 2 for the next call.
		chara_move_direct = UnityEngine.Random.Range(0, 3);
	}
	
	public void TouchedChara()
	{
		// The voice is skipped when it is "-" or when TownLowQuality is set; the touch animation
		// event is sent either way.
		if(mandrake_voice != "-" && !Memory.Instance.TownLowQuality)
		{
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_VoiceDot(mandrake_voice);
		}
		
		this.GetComponent<PlayMakerFSM>().Fsm.Event("touched_anime");
	}




	/// <summary>
	/// 갱신.
	/// 
	/// 4. 24 - 좌표값.
	/// </summary>
	private void Update()
	{
		// 모빌작용 - 유격 처리.
		if(update_action == true)
		{
			// Position is read each frame because the FSM moves the transform; this code only
			// adjusts depth and clamps.
			chara_pos = this.transform.localPosition;
			
			// 렌더링 깊이.
			chara_pos.z =  chara_pos.y * 0.1f;
			// Depth is derived from y before clamping, using the same rule as SetInitPos.
			_wg.depth = 11 - Mathf.CeilToInt(chara_pos.z);	
			
			// 좌우 및 상하 벽 막기.
			if(chara_pos.x <= 10f)
			{
				chara_pos.x = 10f;
				
				update_action = false;
				_pm.Fsm.Event("set_action");
			}
			// Right limit is house_size minus 20, so a house_size of 300 stops the character at x
			// 280; the left limit is fixed at 10.
			if(chara_pos.x >= (house_size - 20f))
			{
				chara_pos.x = (house_size - 20f);
				
				update_action = false;
				_pm.Fsm.Event("set_action");
			}
			// Each wall hit clamps the axis, ends the move and asks the FSM for a new action.
			if(chara_pos.y >= 80f)
			{
				chara_pos.y = 80f;

				update_action = false;
				_pm.Fsm.Event("set_action");
			}
			if(chara_pos.y <= 0f)
			{
				chara_pos.y = 0f;
				
				update_action = false;
				_pm.Fsm.Event("set_action");
			}
			this.transform.localPosition = chara_pos;
		}
	}

	public void StopAction()
	{
		update_action = false;
		// _pm is null until PlayAction has run, so StopAction is harmless before then.
		if(_pm != null)
		{
			_pm.Fsm.Stop();
		}
	}
}
