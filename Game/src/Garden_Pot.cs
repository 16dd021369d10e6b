/*
 * Drives one garden pot: it mirrors the pot's stored cool-time record into the sibling
 * Garden_Harvest_All component, sends touches to the harvest, info or shop windows, and buys a new
 * planting through the server. StartCheck must run before Update does anything, because it loads
 * the record and sets check_start; Start only caches the scene controllers, found by object name.
 * The record is a string array from msystem.LoadCoolTime, looked up through
 * Memory.Instance.pot_id[Pot_id]; index 2 is parsed as the end time and index 4 is a state flag
 * compared with "0" and "1". A purchase runs BuyNewPot, then SetPotCoolTime, then one of the two
 * server callbacks.
 */
using UnityEngine;
using Syderex;
using System.Collections.Generic;
using Syderex.CodeExtensions;


public class Garden_Pot : MonoBehaviour {

    /// <summary>
    /// Index into Memory.Instance.pot_id, also used in the pot image storage key; Garden_Pot_List
    /// finds this component through an object named Pot{id}.
    /// </summary>
    public int Pot_id;
    public string FxCollectionAssetName;

    /// <summary>
    /// Cool-time record cached by StartCheck and read only by Update while check_start is true.
    /// </summary>
    string[]get_potdata;
    System.TimeSpan calcTime;
    Garden_Harvest_All _garden_harvest_all;
    /// <summary>
    /// Gates the polling in Update: it is set by StartCheck when a record exists and cleared once a
    /// growing pot's time runs out, so pot_cooltime_end is raised only once.
    /// </summary>
    bool check_start;

    //control connect
    Main_Control _mainControl;
    sceneControl _sceneControl;
    System_Sound _soundControl;
    effectControl _effectControl;
    Menu_Top _main_top;

	// Use this for initialization
	void Start () {
        // The scene must contain objects with exactly these names, or the lookup fails here.
        _mainControl = GameObject.Find("mainControl").GetComponent<Main_Control>();
        _sceneControl = GameObject.Find("sceneControl").GetComponent<sceneControl>();
        _soundControl = GameObject.Find("soundControl").GetComponent<System_Sound>();
        _effectControl = GameObject.Find("effectControl").GetComponent<effectControl>();
        _main_top = GameObject.Find("main_top").GetComponent<Menu_Top>();
        
	}

    public void StartCheck() {
        //포트에 자리를 채워 넣음...
        PotImageInit();
            
        // The harvest component must sit on the same GameObject as this pot.
        _garden_harvest_all = this.GetComponent<Garden_Harvest_All>();

        if (msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]) != null)
        {
            get_potdata = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
            // The harvest component is marked changed only when a record is found; the empty
            // branch leaves it as it was.
            _garden_harvest_all.changed = true;
            check_start = true;
        }
        else {
            //빈 포트입니다.
            check_start = false;
        }
    }

	// Update is called once per frame
	void Update () {
        // For state "1" the end time is compared with the local clock each frame. For example, an
        // end time 90 seconds ahead keeps pot_cooltime_end false for 90 seconds, then sets it true
        // once and stops the polling.
        if (check_start) { 
            //현재 재배단계
            if (get_potdata[4] == "1")
            {
                //재배단계지만 시간이 다 됐으면 수확이다.
                calcTime = System.DateTime.Parse(get_potdata[2]) - System.DateTime.Now;
                if (calcTime.TotalSeconds <= 0)
                {
                    _garden_harvest_all.pot_cooltime_end = true;
                    check_start = false;
                }
                else
                {
                    _garden_harvest_all.pot_cooltime_end = false;
                }
            }
            else { 
                //현재 수확가능 단계
                _garden_harvest_all.pot_cooltime_end = false;
            }
        }
	}

    public void TouchedPot(){
        //정보 팝업을 띄운다. 만약 수확가능한 상태이면 수확 가능으로 아닐경우 에드 진행상태 팝업을 화면에 띄운다.

        //먼저 켜진 창들을 전부 정리한다.
        _sceneControl.CloseAllWin();
        
        //수확중인것들 조건들 모두체크
        string[] get_coolData = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
        // The record is read again at touch time instead of using the copy cached in StartCheck,
        // so a planting saved since then is seen. There are three cases: state "0", a running time
        // that is already over, or a time still running.
        if (get_coolData[4] == "0")
        {
            //포트에 아무것도 없다.
            if (this.GetComponent<Garden_Harvest_All>().CheckHarvest())
            {
                //먹을 수 있는 게 있다.
                _soundControl.PlaySE_ID(2);
                // Harvesting is handed to the PlayMaker state machine on this object through the
                // harvest_all event name.
                this.GetComponent<PlayMakerFSM>().Fsm.Event("harvest_all");
            }
            else { 
                //무언가 다른 이유에서 포트에 아무것도 없을경우... 상점 열(x) 애드 루틴으로 바로 감 
                _mainControl.ShowEventFocus(this.gameObject, this.transform.position, 0, 0, -50F);
                // The event focus set here is cleared by Garden_Pot_info.CloseWin or OpenSeedList
                // through CloseEventFocus.
                _sceneControl.Open_Garden_PotInfo(Pot_id);
                
            }
        }
        else if ((System.DateTime.Parse(get_coolData[2]) - System.DateTime.Now).TotalSeconds <= 0){
            //만두라이크가 진행중이지만 시간이 다 지난상태이다.
            _sceneControl.Open_Shop_PotList(Pot_id);
        }
        else
        {
            //아직 만두라이크가 진행중이다.
            if (this.GetComponent<Garden_Harvest_All>().CheckHarvest())
            {
                //근데 수확가능한게 있다... 이때는 수확으로 간다..
                _soundControl.PlaySE_ID(2);
                this.GetComponent<PlayMakerFSM>().Fsm.Event("harvest_all");
            }
            else
            {
                //달리 수확할 건 없다. 일반적인 만두라이크 재배중 ㅇㅇ
                _mainControl.ShowEventFocus(this.gameObject, this.transform.position, 0, 0, -50F);
                _sceneControl.Open_Garden_PotInfo(Pot_id);
            }
        }
    }


    public void TouchedPotBuy(){
        //구매하시겠습니까? 
        _soundControl.PlaySE_ID(2);
        // The method name BuyNewPot is passed as a string, so the purchase dialog calls back into
        // it by name with the chosen price dictionary.
        _mainControl.OpenPot(Pot_id.ToString(), this.gameObject, "BuyNewPot");
    }

    public void BuyNewPot(Dictionary<string,string> Set_Price){
        // The type value is both the slot index into the LoadUserData array and the offset in
        // TextLoad(type + 30); a type of 1 compares the price against LoadUserData()[1].
        int Type_Money = Set_Price["type"].ToInt();
        int Price_Money = Set_Price["price"].ToInt();        
        if (msystem.LoadUserData()[Type_Money] >= Price_Money)
        {
            //재화 차감 다 하고
            _mainControl.ShowLoading();
            // Loading stays up until SetPotCoolTimeAccept closes it; the failure path closes it
            // before showing an alert.
            SetPotCoolTime(Set_Price);

        }
        else
        {
            //부족합니다... 돈 주차(x) 상점이동
            _mainControl.GoShop(msystem.TextLoad(Type_Money + 30), msystem.TextLoad(3), Type_Money);
        }
    }

    private void SetPotCoolTime(Dictionary<string, string> Get_Price){

        string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        var parameters = new Dictionary<string, string>();
        parameters.Add("user_key", Memory.Instance.userkey);
        parameters.Add("uuid", Memory.Instance.uuid);
        parameters.Add("id", Memory.Instance.pot_id[Pot_id].ToString());
        parameters.Add("item_id", "1001");
        // The end time sent is read from the seed data through LoadSeedDataString, not computed
        // here.
        parameters.Add("endtime", msystem.LoadSeedDataString("0", "sinsundo"));

        // Type "1" sends the price as money with star 0; every other type sends the price as star
        // with money 0.
        if (Get_Price["type"] == "1")
        {
            parameters.Add("star", "0");
            parameters.Add("money", Get_Price["price"]);
        }
        else { 
            parameters.Add("star", Get_Price["price"]);
            parameters.Add("money", "0");
        }
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, parameters, SetPotCoolTimeAccept, Fail_SetCoolTime);
    }

    /// <summary>
    /// Serves both transport failures and replies with is_success false; it closes the loading
    /// overlay opened in BuyNewPot before alerting.
    /// </summary>
    private void Fail_SetCoolTime(int result, string msg)
    {
        _mainControl.CloseLoading();
        _mainControl.Alert(msystem.TextLoad(38), msystem.TextLoad(3),0,string.Empty);
    }

    private void SetPotCoolTimeAccept(AddNewCoolTimeResult result){
        if (result.is_success)
        {
            //시뮬레이트 세팅
            _mainControl.CloseLoading();
            _soundControl.PlaySE_ID(11);
            // The server's endtime is passed for both time arguments. Currency slots 1 and 2 are
            // then updated from the values in the reply, so this class makes no local deduction of
            // the price.
            msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(),result.item_id.ToString());
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            _sceneControl.Show_PotInfo();
            _main_top.ShowUserInfo();
            _effectControl.Fx_OpenNewPot();
        }
        else {
            Fail_SetCoolTime(0, "error");
        }
    }

    public void PotImageInit(){
        // The storage key and the stored value are both encrypted.
        // Garden_Pot_List.ConfirmTouchedItem writes with the same KEY-PotImage-{0} format, so the
        // format must stay identical on both sides for a chosen image to be found.
        string potImageKey = new SimpleAES().Encrypt(string.Format("KEY-PotImage-{0}", Pot_id));
        string spriteName = Load.LoadString(potImageKey);
        if (!string.IsNullOrEmpty(spriteName))
        {
            spriteName = new SimpleAES().Decrypt(spriteName);
        }
        else{
            // An empty or missing stored value falls back to the default pot sprite.
            spriteName = "pot_01_1";
        }
                
        this.GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, spriteName);
    }
}
