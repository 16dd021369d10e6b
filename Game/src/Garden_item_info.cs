/*
 * Shows the info window for a garden item and lets the user either upgrade it or shorten its cool
 * time for a price. ShowWindow loads the item row, picks which button and price to show, and
 * stores that price in reduce_price_type and reduce_price, which both purchase paths then use.
 * Update redraws the remaining-time label and bar, and it closes the window when the cool time
 * runs out. Each purchase runs Confirm, then a funds check, then a server request. The reply
 * updates currencies, stores the cool time, and makes the item object reload before the window
 * closes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class Garden_item_info : MonoBehaviour {

    public GameObject btn_upgrade;
    public GameObject btn_use_eru;
    public GameObject btn_upgrade_price_icon;
    public GameObject btn_upgrade_price_value;

    public GameObject btn_use_eru_price_icon;
    public GameObject btn_use_eru_price_value;

    public GameObject Object_info_win;
    public GameObject Object_complete;

    public GameObject Object_name;
    public GameObject Object_discript;

    public GameObject Object_discript_prev;
    public GameObject Object_discript_next;

    public GameObject Object_timeText;
    public GameObject Object_timebar;

    /// <summary>
    /// Start and end of the item's cool time, set by LoadCoolTimeData. When no record is found,
    /// they keep their earlier values.
    /// </summary>
    private DateTime coolTimeStart;
    private DateTime coolTime;
    private TimeSpan cTime;

    private Dictionary<int, Dictionary<string, string>> getIniItemDB = new Dictionary<int, Dictionary<string, string>>();
    private Dictionary<int, Dictionary<string, string>> nextIniItem = new Dictionary<int, Dictionary<string, string>>();

    private int totalTime;

    private tk2dSlicedSprite _timebar;

    private int now_totalTime;
    /// <summary>
    /// Whole seconds remaining at the last redraw. The label and bar change only when this number
    /// changes, not on every frame.
    /// </summary>
    private int prev_totalTime;

    /// <summary>
    /// Price currency and amount of whichever button ShowWindow showed. The currency type also
    /// indexes LoadUserData and offsets the TextLoad id passed to GoShop.
    /// </summary>
    private int reduce_price_type;
    private int reduce_price;

    /// <summary>
    /// Object passed to ShowWindow. ShowCompleteFx sends it LoadGardenItem, so ShowWindow must run
    /// before any purchase completes.
    /// </summary>
    private GameObject get_garden_item_obj;

    public void CloseWin()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    public void ShowWindow(GameObject get_obj, int ini_id)
    {
        msystem.Font_Reset(gameObject);
        get_garden_item_obj = get_obj;
        btn_upgrade.SetActive(false);
        btn_use_eru.SetActive(false);
        getIniItemDB = OwlDataAssetManager.Instance.FindData("db_garden_items", "id", ini_id.ToString());
        // _timebar must be set before LoadCoolTimeData, which may call ShowTimeValue at once.
        _timebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
        LoadCoolTimeData();

        Object_name.GetComponent<UILabel>().text = getIniItemDB[0][msystem.toLocalizingExtension("name")];
        Object_discript.GetComponent<UILabel>().text = getIniItemDB[0][msystem.toLocalizingExtension("discript")].Replace("/n", Environment.NewLine);

        Object_discript_prev.GetComponent<UILabel>().text = getIniItemDB[0][msystem.toLocalizingExtension("discript")].Replace("/n", Environment.NewLine);

        // With garden_item_info_open set to "0", only the cool-time reduction is offered, the
        // window is resized to 720x620 and Group2 is hidden. Otherwise the upgrade column decides
        // between reduction and upgrade.
        if (msystem.SettingLoad("garden_item_info_open") == "0")
        {
            Object_info_win.SetActive(false);

            btn_use_eru.SetActive(true);
            reduce_price_type = getIniItemDB[0]["reduce_price_type"].ToInt();
            reduce_price = getIniItemDB[0]["reduce_price"].ToInt();
            btn_use_eru_price_value.GetComponent<tk2dTextMesh>().text = getIniItemDB[0]["reduce_price"];
            tk2dBaseSprite tmpBtn = btn_use_eru_price_icon.GetComponent<tk2dBaseSprite>();
            tmpBtn.SetSprite(msystem.GetIconFromPriceType(getIniItemDB[0]["reduce_price_type"]));

            //크키 변경 코드
            transform.Find("panel").Find("Window").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(720, 620);
            transform.Find("panel").Find("Group2").gameObject.SetActive(false);
            Object_complete.SetActive(false);
        }
        else
        {

            // An upgrade value of "0" leaves no further level, so the reduce button and its price
            // are shown. Otherwise the upgrade prices go into the same reduce_price fields.
            if (getIniItemDB[0]["upgrade"] == "0")
            { //업그레이드 할 정보가 없을 경우 
                Object_complete.SetActive(getIniItemDB[0]["id"] != "1"); // 물뿌리기 도구는 최대 구입시 누끼 이미지가 노출되지 않음 

                Object_info_win.SetActive(false);

                btn_use_eru.SetActive(true);
                reduce_price_type = getIniItemDB[0]["reduce_price_type"].ToInt();
                reduce_price = getIniItemDB[0]["reduce_price"].ToInt();
                btn_use_eru_price_value.GetComponent<tk2dTextMesh>().text = getIniItemDB[0]["reduce_price"];
                tk2dBaseSprite tmpBtn = btn_use_eru_price_icon.GetComponent<tk2dBaseSprite>();
                tmpBtn.SetSprite(msystem.GetIconFromPriceType(getIniItemDB[0]["reduce_price_type"]));

            }
            else
            {
                Object_discript.gameObject.SetActive(false);
                Object_complete.SetActive(false);
                btn_upgrade.SetActive(true);
                var desc = OwlDataAssetManager.Instance.GetDataById("db_garden_items", msystem.toLocalizingExtension("discript"), getIniItemDB[0]["upgrade"]);
                Object_discript_next.GetComponent<UILabel>().text = desc.Replace("/n", Environment.NewLine);
                reduce_price_type = getIniItemDB[0]["up_price_type"].ToInt();
                reduce_price = getIniItemDB[0]["up_price"].ToInt();
                btn_upgrade_price_value.GetComponent<tk2dTextMesh>().text = getIniItemDB[0]["up_price"];
                tk2dBaseSprite tmpBtn = btn_upgrade_price_icon.GetComponent<tk2dBaseSprite>();
                tmpBtn.SetSprite(msystem.GetIconFromPriceType(getIniItemDB[0]["up_price_type"]));
            }
            // Receives whether the completed marker is visible, so this call must follow the
            // SetActive calls above.
            GetComponent<Garden_item_skin>().ShowSkinList(Object_complete.activeSelf);
        }
        
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
	
	private void LoadCoolTimeData() {
		string[] tmpCoolTime = msystem.LoadCoolTime(getIniItemDB[0]["cooltimeid"].ToInt());
		if (tmpCoolTime != null) {
			coolTimeStart = DateTime.Parse(tmpCoolTime[1]);
			coolTime = DateTime.Parse(tmpCoolTime[2]);
			ShowTimeValue();
		}
	}
 
	
	void Update() {
		ShowTimeValue();
		
	}
	
	private void ShowTimeValue() {
	
		// The span turns negative once the cool time has passed, and the window then closes on the
		// next change of whole seconds.
		cTime = coolTime - DateTime.Now;
	
		//시간이 바뀌었을 때만 출력 
		if (prev_totalTime != (int)cTime.TotalSeconds) {
			if (cTime.TotalSeconds <= 0)
			{
				CloseWin();
			}
			else
			{
				TimeSpan total = coolTime - coolTimeStart;
				now_totalTime = Convert.ToInt32(total.TotalSeconds);
				Object_timeText.GetComponent<UILabel>().text = string.Format("{0:D2}:{1:D2}:{2:D2}", cTime.Hours, cTime.Minutes, cTime.Seconds);
				// The bar width is the elapsed share of the cool time scaled to 426, plus a base
				// of 24, so it runs from 24 at the start to 450 at the end. For example, 3600 s
				// total with 1800 s left gives floor(0.5*426)+24 = 237.
				totalTime = Mathf.FloorToInt(Convert.ToSingle(total.TotalSeconds - cTime.TotalSeconds) / Convert.ToSingle(total.TotalSeconds) * 426) + 24;
	
		
				//예외처리 
				if (totalTime > 450) { totalTime = 450; }
			
				
					_timebar.dimensions = new Vector2(totalTime, 24);
				
			}
			prev_totalTime = (int)cTime.TotalSeconds;
		}
		
		
	}

    private void TouchedUpgradeBtn()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
	    // Confirm calls back by method name on this object, so UseUpgrade and CancelItem must keep
	    // their names.
	    GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(53), msystem.TextLoad(30), gameObject, "UseUpgrade","CancelItem", 0f);
    }


    private void UseUpgrade()
    {
        
        int[] tmpUserData = msystem.LoadUserData();

        // The price type indexes the loaded user data array. With too little of that currency,
        // GoShop opens instead of the request.
        int have_money = tmpUserData[reduce_price_type];
        
        if (have_money >= reduce_price)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            SetUpgradeSaveUser();
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(reduce_price_type + 30), msystem.TextLoad(3), reduce_price_type);
        }

    }


    //서버에 업그레이드를 요청합니다 
    private void SetUpgradeSaveUser() {

        // The next level's row supplies the cool-time id and item id that are sent, and
        // SetUpgradeItem reuses it when the reply arrives.
        nextIniItem = OwlDataAssetManager.Instance.FindData("db_garden_items", "id", getIniItemDB[0]["upgrade"]);

        string Change_Url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
        Dictionary<string, string> Change_Param = new Dictionary<string, string>();

        Change_Param.Add("user_key", Memory.Instance.userkey);
        Change_Param.Add("uuid", Memory.Instance.uuid);

        Change_Param.Add("id", nextIniItem[0]["cooltimeid"]);

        Change_Param.Add("item_id", nextIniItem[0]["id"]);
        Change_Param.Add("key_category", 1.ToString());

        // Only price types "1" and "2" add money and star; any other type sends neither.
        if (getIniItemDB[0]["up_price_type"] == "1")
        {
            Change_Param.Add("money", getIniItemDB[0]["up_price"]);
            Change_Param.Add("star", 0.ToString());
        }
        else if (getIniItemDB[0]["up_price_type"] == "2")
        {
            Change_Param.Add("money", 0.ToString());
            Change_Param.Add("star", getIniItemDB[0]["up_price"]);
        }

        Change_Param.Add("endtime", 0.ToString());

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult>(Change_Url, Change_Param,
           SetUpgradeItem, Fail_Connect);

    }

    private void SetUpgradeItem(ChangeCoolTimeInfoResult result) 
    {
        if (result.is_success)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            // Both currencies are overwritten from the server reply before the cool time is saved
            // under the new item id and the top bar is refreshed.
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            msystem.SaveCoolTimeFromServer(result.id, 0.ToString(), 0.ToString(), nextIniItem[0]["id"]);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            ShowCompleteFx();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    private void TouchedReduceCooltimeBtn()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        // Same Confirm pattern as the upgrade, calling back UseReduceCoolTime by name.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(54), msystem.TextLoad(30), gameObject, "UseReduceCoolTime","CancelItem", 0f);
    }

    private void UseReduceCoolTime()
    {
        int[] tmpUserData = msystem.LoadUserData();
        int have_money = tmpUserData[reduce_price_type];
        if (have_money >= reduce_price)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            ChangeCoolTimeData();
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(reduce_price_type + 30), msystem.TextLoad(3), reduce_price_type);
        }
    }

    //서버에 쿨타임 변경을 요청합니다 
    private void ChangeCoolTimeData()
    {
        string Change_Url = Memory.Instance.serverUrl + "/ajax_ReduceCoolTime.aspx";
        Dictionary<string, string> Change_Param = new Dictionary<string, string>();
        Change_Param.Add("user_key", Memory.Instance.userkey);
        Change_Param.Add("uuid", Memory.Instance.uuid);
        Change_Param.Add("id", getIniItemDB[0]["cooltimeid"]);

        Change_Param.Add("item_id", getIniItemDB[0]["id"]);
        // Here type 1 pays with money, and any other type pays with star.
        if (reduce_price_type == 1)
        {
            Change_Param.Add("money", reduce_price.ToString());
            Change_Param.Add("star", 0.ToString());
        }
        else
        {
            Change_Param.Add("money", 0.ToString());
            Change_Param.Add("star", reduce_price.ToString());
        }
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ReduceCoolTimeResult>(Change_Url, Change_Param,
           ChangeCoolTimeDataComplete, Fail_Connect);

    }

    private void ChangeCoolTimeDataComplete(ReduceCoolTimeResult result)
    {
        if (result.is_success)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            // SetCoolTime takes both the id and the item id from the reply rather than from the
            // local row.
            msystem.SetCoolTime(result.id, result.item_id.ToString());
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            ShowCompleteFx();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    private void ShowCompleteFx()
    {
        get_garden_item_obj.SendMessage("LoadGardenItem");//상점 즉시 새로고침 시킴 
	    CloseWin();
    }

    /// <summary>
    /// Cancel target named in both Confirm calls; declining leaves everything unchanged.
    /// </summary>
    public void CancelItem()
    {
    }

    private void Fail_Connect(int result, string msg)
    {
        // Closes the loading screen opened by the purchase paths and shows an alert, while the
        // window stays open.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }


}
