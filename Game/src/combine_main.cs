/*
 * Drives the material-combine screen: it fetches cooldown data from the server, loads the mix-icon
 * asset bundle, then shows either the locked panel or the main panel with ticket counts and gacha
 * prices. Rolls come in three kinds (free once the cooldown has passed, paid with currency, or
 * paid with a ticket item), and each one passes through a confirm dialog. PPOPKI_Material picks
 * the material on the client and stores it in set_result_mate_id and set_result_mate_count. The
 * request builders read those fields, so the pick must run first. Each success result updates
 * local data and plays an effect, and FX_Gacha_End then opens the result screen and reloads this
 * screen.
 */
using System;
using System.Collections.Generic;

using Syderex.CodeExtensions;

using OwlDataAssetComponent;

using UnityEngine;
using System.Xml;


public class combine_main : MonoBehaviour {

	public GameObject Panel_Main;
	public GameObject Panel_Unlock;

	public GameObject Category_menu_event;
	public GameObject Category_menu_special;

	public UILabel Label_gacha1_time;
	public tk2dBaseSprite Gacha1_Price_Icon;
	public tk2dTextMesh Gacha1_Price_Text;
	
	public tk2dBaseSprite Gacha2_Price_Icon;
	public tk2dTextMesh Gacha2_Price_Text;
	
	public GameObject Ticket_B_Icon;
	public tk2dTextMesh Ticket_B_Count;

	public GameObject Ticket_S_Icon;
	public tk2dTextMesh Ticket_S_Count;
	
	public tk2dSprite Ticket_B_Icon_Sprite;
	public tk2dSprite Ticket_S_Icon_Sprite;
	
	/// <summary>
	/// Turned on by ShowCombineCooltime while the cooldown is still running, and turned off once it
	/// has passed, so Update only ticks the countdown during that time.
	/// </summary>
	private bool update_cooltime = false;
	private System.DateTime coolTime;
	private System.TimeSpan cTime;	
	
	/// <summary>
	/// Seconds gathered since the countdown label was last redrawn, so the label is rebuilt about
	/// once a second instead of every frame.
	/// </summary>
	private float check_time;
	private string get_check_time_text;
	
	/// <summary>
	/// Set by PPOPKI_Material and read by every request builder and dialog path that follows it.
	/// </summary>
	private int set_result_mate_id;
	private int set_result_mate_count;
	
	/// <summary>
	/// Effect variant handed to Fx_GachaWaitShow, set to "1" or "2" when a roll is chosen and read
	/// once the server result comes back.
	/// </summary>
	private string fx_type;
	
	/// <summary>
	/// Returns false as soon as any material listed in db_combine_mate_list_v2 is held at or above
	/// the combine_getmate_limit setting, which blocks the roll. It reads rows by keys 0 to
	/// Count-1. The font reset only runs when the check passes.
	/// </summary>
	private bool Check_MateInven() {
		Dictionary<int,Dictionary<string,string>> db_combine_mate_list = OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2","get","1");
		for (int i = 0; i < db_combine_mate_list.Count; i++) {
			if (Memory.Instance.MaterialData.Get(db_combine_mate_list[i]["id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt()) {
				return false;
			} 
		}
		msystem.Font_Reset(gameObject);
		return true;
	}
	
	/// <summary>
	/// The old mix-icon bundle is unloaded with Unload(true) before the new one loads, so its
	/// loaded assets are released too. GetAssetBundleIconMix carries on once the load completes.
	/// </summary>
	public void ShowCombineMain() {
		
		Ticket_B_Icon_Sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_141");
		Ticket_S_Icon_Sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_142");
		
		if(Memory.Instance.get_AssetBundle_MixIcon != null) {
			Memory.Instance.get_AssetBundle_MixIcon.Unload(true);
		}
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", new AssetBundleLoader.dlg_LoadAB(GetAssetBundleIconMix));
	}
	
	private void GetAssetBundleIconMix(AssetBundle tmp_AssetBundle) {
		Memory.Instance.Asset_icon_mix_asset_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		Memory.Instance.get_AssetBundle_MixIcon = tmp_AssetBundle;
		
		
		// A null cooldown record for type 4 is treated as the feature not yet being unlocked, so
		// the unlock panel and its open-condition check are shown instead.
		if(msystem.LoadCoolTime(4) == null) {
			// The tutorial only fires while its saved flag is still 0. GetTutorialEnd sets the
			// flag to 1, so the tutorial is not shown again.
			if((int)Storage.Load("TUTO_ID_20",0) == 0) {
				//튜토리얼 발동
				GameObject.Find("mainControl").GetComponent<Main_Control>().Tutorial(20,gameObject,"GetTutorialEnd",30);				
			}			
			Panel_Main.SetActive(false);
			Panel_Unlock.SetActive(true);			
			GetComponent<combine_open>().CheckOpenCondition();
		} else {
			if((int)Storage.Load("TUTO_ID_21",0) == 0) {
				//튜토리얼 발동
				GameObject.Find("mainControl").GetComponent<Main_Control>().Tutorial(21,gameObject,"GetTutorialEnd",30);				
			}
			
			// Format string for the countdown, filled in by Update with hours, minutes and
			// seconds.
			get_check_time_text = msystem.TextLoad(359);			
			
			Panel_Unlock.SetActive(false);
			Panel_Main.SetActive(true);			
		
			if(msystem.SettingLoad("combine_menu_event_open") == "0") {
				Category_menu_event.SetActive(false);
			}
			if(msystem.SettingLoad("combine_menu_special_open") == "0") {
				Category_menu_special.SetActive(false);
			}
			
			// Hiding a category entry leaves a gap in its parent grid, so the grid is told to lay
			// out its children again.
			Category_menu_event.GetComponentInParent<UIGrid>().repositionNow = true;		
			
			//초대장 보유수 체크 포함
			int ticket_b_count = msystem.GetItemHaveCount(141);
			// A ticket icon is shown only when the player holds at least one ticket. A count of
			// zero hides it.
			if(ticket_b_count > 0) {
				Ticket_B_Icon.SetActive(true);
				Ticket_B_Count.text = ticket_b_count.ToString();
			} else {
				Ticket_B_Icon.SetActive(false);
			}	
			
			int ticket_s_count = msystem.GetItemHaveCount(142);
			if(ticket_s_count > 0) {
				Ticket_S_Icon.SetActive(true);
				Ticket_S_Count.text = ticket_s_count.ToString();
			} else {
				Ticket_S_Icon.SetActive(false);
			}		
			
			GetComponent<combine_list>().SetListCombineMand();
			
			ShowCombineCooltime();
		}
	}	
	
	/// <summary>
	/// Called back by name through the "GetTutorialEnd" string given to Tutorial, so the method
	/// name must match that string.
	/// </summary>
	private void GetTutorialEnd(int tuto_id) {
		Storage.Save("TUTO_ID_"+tuto_id,1);		
	}
	
	public void CheckCoolTime() {
		string get_Url = Memory.Instance.serverUrl+"/ajax_GetCooltimeData_v2.aspx";
		
		Dictionary<string,string> requestfields = new Dictionary<string,string>();
		requestfields.Add("UUID", Memory.Instance.uuid);
		requestfields.Add("user_key", Memory.Instance.userkey);
		
		// Fail_CooltimeData reissues this same request, so a failure leads straight to another
		// try.
		GetComponent<HttpRequester>().Request_Form(get_Url, requestfields, LoadCooltimeData, Fail_CooltimeData);		
	}
	private void Fail_CooltimeData() {
		CheckCoolTime();
	}
	
	private void LoadCooltimeData(XmlDocument xmldata) {
		//<row id="1" endtime="2014-04-28 19:02:01" endtime_scalar="2014-04-28 19:02:01" endtime_scalar_origin="2014-04-28 15:03:24" resttime_scalar="-206906.6855189"></row>
		
		XmlNodeList nodelist = xmldata.SelectNodes("//row");		
		
		// Each row's id is the cooldown type. endtime_scalar_origin, resttime_scalar and item_id
		// are handed to SaveCoolTimeFromServer. The loading overlay is closed only after every row
		// has been saved.
		for(int i=0;i < nodelist.Count;i++) {
			string typeid = nodelist.Item(i).Attributes.GetNamedItem("id").Value;			
			string endtime = nodelist.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
			string resttime = nodelist.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
			string item_id = nodelist.Item(i).Attributes.GetNamedItem("item_id").Value;
			
			msystem.SaveCoolTimeFromServer(typeid.ToInt(), resttime, endtime, item_id);
		}
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		ShowCombineMain();
	}
	
	void Update () {
		if(update_cooltime) {
			check_time += Time.deltaTime;
			
			// The remaining time is recalculated every frame against the wall clock, but the label
			// only changes once check_time reaches one second.
			cTime = coolTime - System.DateTime.Now;		
			
			if(cTime.TotalSeconds > 0) {
				if(check_time >= 1.0f) {
					Label_gacha1_time.text = String.Format(get_check_time_text, cTime.Hours, cTime.Minutes, cTime.Seconds);
					
					check_time = 0;
				}
			} else {
				
				//시간내 최초 가챠때는 무료로 가챠이고. 두번째부터 가챠 가격이 적용됨.		
				ShowCombineCooltime();
				
				update_cooltime = false;
			}
		}
	}
	
	/// <summary>
	/// Element 2 of the type-4 cooldown record is parsed as the end time. If that time has passed,
	/// the first gacha shows text 358 with a price of "0". Otherwise it shows the configured price,
	/// and Update starts the countdown. When there is no record, only the label is cleared.
	/// </summary>
	private void ShowCombineCooltime() {		
		string[] tmp_timeInfo = msystem.LoadCoolTime(4);	
		
		if(tmp_timeInfo == null) {
			Label_gacha1_time.text = String.Empty;
		} else {		
			coolTime = DateTime.Parse(tmp_timeInfo[2]);
			cTime = coolTime - System.DateTime.Now;		
		
			if(cTime.TotalSeconds <= 0) {
				Label_gacha1_time.text = msystem.TextLoad(358);
				Gacha1_Price_Text.text = "0";
				
				update_cooltime = false;
			} else {
				Gacha1_Price_Text.text = msystem.SettingLoad("combine_gacha1_price");
				
				update_cooltime = true;
			}
			
			Gacha1_Price_Icon.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad("combine_gacha1_type")));
			Gacha2_Price_Icon.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad("combine_gacha2_type")));
			
			Gacha2_Price_Text.text = msystem.SettingLoad("combine_gacha2_price");
		}
	}
	
	//재료 인벤토리
	private void OpenMaterialInven() {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Combine_Inven();
	}
	
	//티켓->재료 진화
	private void GetMaterialItemTicket(GameObject arg_Btn) {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		// The inventory cap check comes before any ticket or currency check, so a full material
		// stack shows text 395 instead of a confirm dialog.
		if(!Check_MateInven()) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(395),msystem.TextLoad(3));
		} else {
			GetMaterialItemRunFromTicket(arg_Btn.name);			
		}
	}	
	
	
	
	/// <summary>
	/// The button name picks the ticket: Ticket_B uses item 141 and Ticket_S uses item 142. Holding
	/// none shows text 389. Any other name does nothing.
	/// </summary>
	private void GetMaterialItemRunFromTicket(string menu) {

		switch(menu) {
		case "Ticket_B":
			fx_type = "1";
			if(msystem.GetItemHaveCount(141) > 0) {
				GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(390),msystem.TextLoad(3),gameObject,"Confirm_Ticket_B","CancelCombineGacha");
			} else {				
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(389),msystem.TextLoad(3));
			}
			break;
		case "Ticket_S":
			fx_type = "2";
			if(msystem.GetItemHaveCount(142) > 0) {
				GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(391),msystem.TextLoad(3),gameObject,"Confirm_Ticket_S","CancelCombineGacha");
			} else {
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(389),msystem.TextLoad(3));
			}
			break;
		}
	}	
	
	/// <summary>
	/// Picks a material from table type "1", then spends one item 141 on it. The order matters
	/// because ConfirmGachaItem sends the picked id and count.
	/// </summary>
	private void Confirm_Ticket_B() {
		PPOPKI_Material("1");
		ConfirmGachaItem("141");
	}
	
	private void Confirm_Ticket_S() {
		PPOPKI_Material("2");
		ConfirmGachaItem("142");
	}
	

	//재료 진화
	private void GetMaterialItem(GameObject arg_Btn) {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		
		if(!Check_MateInven()) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(395),msystem.TextLoad(3));
		} else {
			GetMaterialItemRun(arg_Btn.name);			
		}
	}
	
	/// <summary>
	/// The confirm list is laid out as [currency type, price, pick type], and ConfirmGachaPrice
	/// reads it by those positions. The free path sends only [type, "0"] and goes to
	/// ConfirmGachaFree.
	/// </summary>
	private void GetMaterialItemRun(string menu) {	
		List<string> tmp_confirm = new List<string>();
		
		switch(menu) {
		case "Gacha_1":
			fx_type = "1";
			
			//시간내 최초 가챠때는 무료로 가챠이고. 두번째부터 가챠 가격이 적용됨.	
			cTime = coolTime - System.DateTime.Now;			
			
			if(cTime.TotalSeconds > 0) {
				// LoadUserData is indexed by the currency type from settings. For example, type 2
				// with price 50 needs element 2 to be at least 50, or else the shop opens.
				if(msystem.LoadUserData()[(msystem.SettingLoad("combine_gacha1_type").ToInt())] >= msystem.SettingLoad("combine_gacha1_price").ToInt()) {
					
					tmp_confirm.Add(msystem.SettingLoad("combine_gacha1_type"));
					tmp_confirm.Add(msystem.SettingLoad("combine_gacha1_price"));
					tmp_confirm.Add("1");
					
					GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(tmp_confirm, msystem.TextLoad(361),msystem.TextLoad(3),gameObject,"ConfirmGachaPrice","CancelCombineGacha");
					
				} else {
					// The shop prompt text id is the currency type plus 30, so type 1 shows text
					// 31 and type 2 shows text 32.
					GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(msystem.SettingLoad("combine_gacha1_type").ToInt()+30), msystem.TextLoad(3), msystem.SettingLoad("combine_gacha1_type").ToInt());
				}
			} else {
				tmp_confirm.Add(msystem.SettingLoad("combine_gacha1_type"));
				tmp_confirm.Add("0");				
				
				GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(tmp_confirm, msystem.TextLoad(360),msystem.TextLoad(3),gameObject,"ConfirmGachaFree","CancelCombineGacha");
				
			}
			break;
		case "Gacha_2":
			// fx_type is set only when the player can pay, so a trip to the shop leaves the
			// previous value in place.
			if(msystem.LoadUserData()[(msystem.SettingLoad("combine_gacha2_type").ToInt())] >= msystem.SettingLoad("combine_gacha2_price").ToInt()) {					
				
				fx_type = "2";
				
				tmp_confirm.Add(msystem.SettingLoad("combine_gacha2_type"));
				tmp_confirm.Add(msystem.SettingLoad("combine_gacha2_price"));
				tmp_confirm.Add("2");
				
				GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(tmp_confirm, msystem.TextLoad(362),msystem.TextLoad(3),gameObject,"ConfirmGachaPrice","CancelCombineGacha");				
			} else {
				GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(msystem.SettingLoad("combine_gacha2_type").ToInt()+30), msystem.TextLoad(3), msystem.SettingLoad("combine_gacha2_type").ToInt());
			}
			break;
		}
	}
	
	
	/// <summary>
	/// Passed by name as the cancel target of each confirm dialog. It does nothing, so cancelling
	/// leaves the screen as it was.
	/// </summary>
	private void CancelCombineGacha() {		
	}
	
	/// <summary>
	/// Builds parallel arrays of row ids and their mate_prob weights from the filtered rows, read
	/// by keys 0 to Count-1, and returns the id chosen by ProbCalc2.GetNext.
	/// </summary>
	private string GetProbId(Dictionary<int,Dictionary<string,string>> getGachaDB){					
		string [] getGachaProbId = new string[getGachaDB.Count];
		int [] getGachaProbPer = new int[getGachaDB.Count];
		
		for(int i=0;i<getGachaDB.Count;i++) {									
			getGachaProbId[i] = getGachaDB[i]["id"];
			getGachaProbPer[i] = getGachaDB[i]["mate_prob"].ToInt();
		}				
		ProbCalc2 getCalc = new ProbCalc2(getGachaProbId,getGachaProbPer);
		
		return getCalc.GetNext();
	}	
	
	
	/// <summary>
	/// Picks one db_combine_mate_ppopki row of the given type, then looks up that row's mate_id and
	/// mate_cnt. The request builders send these values to the server as the reward.
	/// </summary>
	private void PPOPKI_Material(string a_type) {
		string tmp_id = GetProbId(OwlDataAssetManager.Instance.FindData("db_combine_mate_ppopki","type",a_type));					

		set_result_mate_id = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_ppopki","mate_id",tmp_id).ToInt();
		set_result_mate_count = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_ppopki","mate_cnt",tmp_id).ToInt();
	}
	
	
	
	/// <summary>
	/// Shows the generic text-38 alert and ignores both arguments. The result handlers call it with
	/// dummy values when the server reports a nonzero result.
	/// </summary>
	private void Fail_Connect(int result, string message) {
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38),msystem.TextLoad(3));
	}
	
	//쿨타임 가챠
	private void ConfirmGachaFree(List<string> setPriceList) {
		// The free roll always picks from table type "1", whatever list the dialog passes in.
		PPOPKI_Material("1");
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();	
		string get_Url = Memory.Instance.serverUrl+"/ajax_GainMaterialForCooltime.aspx";
		Dictionary<string,string> requestfields = new Dictionary<string,string>();					
		requestfields.Add("user_key", Memory.Instance.userkey);
		requestfields.Add("uuid", Memory.Instance.uuid);
		requestfields.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		requestfields.Add("material_id", set_result_mate_id.ToString());
		requestfields.Add("material_count", set_result_mate_count.ToString());
		
		// The new cooldown length comes from the combine_gacha_cooltime setting together with the
		// badge in equip slot 1, and is sent as endtime.
		int get_time = Equip_Skill.GetMaterialGachaTime(msystem.SettingLoad("combine_gacha_cooltime").ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		
		requestfields.Add("endtime", get_time.ToString());
	
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GainMaterialForCoolTimeResult>(get_Url, requestfields, ConfirmGachaFreeResult, Fail_Connect);		
	}
	
	//유료 가챠
	private void ConfirmGachaPrice(List<string> setPriceList) {
		PPOPKI_Material(setPriceList[2]);
		
		string get_Url = Memory.Instance.serverUrl+"/ajax_AcquireMaterialForCurrency.aspx";
		
		Dictionary<string,string> requestfields = new Dictionary<string,string>();					
		requestfields.Add("user_key", Memory.Instance.userkey);
		requestfields.Add("uuid", Memory.Instance.uuid);		
		requestfields.Add("current_star", msystem.LoadUserData()[2].ToString());
		requestfields.Add("current_money", msystem.LoadUserData()[1].ToString());	
		
		// Currency type "1" charges money and "2" charges star. Any other type adds neither field.
		if(setPriceList[0] == "1") {
			requestfields.Add("star", "0");
			requestfields.Add("money", setPriceList[1]);
		} else if(setPriceList[0] == "2") {
			requestfields.Add("star", setPriceList[1]);
			requestfields.Add("money", "0");
		}		
		
		requestfields.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		requestfields.Add("material_id", set_result_mate_id.ToString());
		requestfields.Add("material_count", set_result_mate_count.ToString());
		
		int get_time = Equip_Skill.GetMaterialGachaTime(msystem.SettingLoad("combine_gacha_cooltime").ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		requestfields.Add("endtime", get_time.ToString());
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForCurrencyResult>(get_Url, requestfields, ConfirmGachaPaidResult, Fail_Connect);
	}	
	
	//아이템 사용 진화
	private void ConfirmGachaItem(string USE_ITEM_ID) {		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();	
		string get_Url = Memory.Instance.serverUrl+"/ajax_AcquireMaterialForItem.aspx";
		
		Dictionary<string,string> requestfields = new Dictionary<string,string>();					
		requestfields.Add("user_key", Memory.Instance.userkey);
		requestfields.Add("uuid", Memory.Instance.uuid);		
		// The current held count and the table key are sent along with the item id, and item_count
		// fixes the cost at one ticket per roll.
		requestfields.Add("current_item_count", msystem.GetItemHaveCount(USE_ITEM_ID.ToInt()).ToString());
		requestfields.Add("item_table_key", msystem.GetItemKey(USE_ITEM_ID.ToInt()).ToString());
		requestfields.Add("item_id", USE_ITEM_ID);
		requestfields.Add("item_count", "1");
		
		requestfields.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		requestfields.Add("material_id", set_result_mate_id.ToString());
		requestfields.Add("material_count", set_result_mate_count.ToString());			
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForItemResult>(get_Url, requestfields, ConfirmGachaItemResult, Fail_Connect);		
	}		
	
	private void ConfirmGachaFreeResult(GainMaterialForCoolTimeResult result) {
		// A result of 0 means success. Convert.ToUInt16 throws if the material count is negative
		// or above 65535.
		if(result.result == 0) {	
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			// The server's endtime is saved as both the rest-time and end-time strings of cooldown
			// type 4, with item "0". The screen reload after the effect then reads it.
			msystem.SaveCoolTimeFromServer(4, result.endtime.ToString(),result.endtime.ToString(),"0");
			
			List<string> fx_get_item = new List<string>();
			fx_get_item.Add(result.material_id.ToString());
			fx_get_item.Add(result.material_count.ToString());
			GameObject.Find("effectControl").GetComponent<effectControl>().Fx_GachaWaitShow(fx_type, gameObject, fx_get_item, "FX_Gacha_End");			
		} else {
			Fail_Connect(0,"0");
		}			
	}	
	
	private void ConfirmGachaPaidResult(AcquireMaterialForCurrencyResult result) {
		if(result.result == 0) {			
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			// Money (index 1) and star (index 2) are updated from the balances the server returns,
			// not by subtracting the price locally.
			msystem.ChangeUserData(1,result.money,false);
			msystem.ChangeUserData(2,result.star,false);
			
			List<string> fx_get_item = new List<string>();
			fx_get_item.Add(result.material_id.ToString());
			fx_get_item.Add(result.material_count.ToString());
			GameObject.Find("effectControl").GetComponent<effectControl>().Fx_GachaWaitShow(fx_type, gameObject, fx_get_item, "FX_Gacha_End");
		} else{
			Fail_Connect(0,"0");			
		}
	}	
	
	private void ConfirmGachaItemResult(AcquireMaterialForItemResult result) {
		if(result.result == 0) {			
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			// The item count is changed using the item id and count from the server result.
			msystem.ChangeItemCount(result.item_id, false, result.item_count);
			
			List<string> fx_get_item = new List<string>();
			fx_get_item.Add(result.material_id.ToString());
			fx_get_item.Add(result.material_count.ToString());
			GameObject.Find("effectControl").GetComponent<effectControl>().Fx_GachaWaitShow(fx_type, gameObject, fx_get_item, "FX_Gacha_End");
		} else {
			Fail_Connect(0,"0");
		}	
	}
	
	
	//###이펙트가 끝나면. 메인을 리로드 하고 결과화면으로.
	private void FX_Gacha_End(List<string> a_arg) {		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();	
		
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("material",a_arg[0],a_arg[1]);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Combine_Main();
	}
	
}
