/*
 * Fills and animates the pot info window: ShowWindow reads the pot's cool-time record, seed row
 * and grade, then loads an asset bundle whose callback fills the mandrake grid and opens the
 * window. Indexes 1 and 2 of the record are parsed as start and end times, index 3 selects the
 * seed data, and index 4 chooses between the two Sinsundo panels. While the timer runs, Update
 * redraws the countdown and the bar every frame until the end time passes. The loading overlay
 * shown in ShowWindow is closed at the end of GetAssetBundleMandrakeIcon.
 */
using UnityEngine;
using Syderex.CodeExtensions;
using System.Collections.Generic;
using System;
using HutongGames.PlayMaker;

public class Garden_Pot_info : MonoBehaviour {

    public GameObject Object_titleTxt;

    public GameObject Object_Sinsundo_nai;
    public GameObject Object_Sinsundo_aru;

    public GameObject Object_timebar; 
    public GameObject Object_timeTxt;
    public GameObject Object_timeState;

    public GameObject Object_Mand_Grid;

    public tk2dBaseSprite Object_SeedIcon;
    public tk2dBaseSprite Object_SeedGrade;

    UILabel _timeTxt;
    UILabel _timeState;
    tk2dSlicedSprite _timebar;

    public int Pot_id;
    string[] get_pot = new string[5];
    
    Dictionary<string, string> SeedDB = new Dictionary<string, string>();

    DateTime coolTime;
    TimeSpan cTime;
    /// <summary>
    /// Full planting duration, used as the denominator of the time bar.
    /// </summary>
    TimeSpan totalT;
    int totalTime;

    /// <summary>
    /// Set by ShowTimeValue when time remains and cleared once the end time passes, which stops the
    /// work in Update.
    /// </summary>
    bool UpdateTime;

    public void ShowWindow(int a_id) {
        //시뮬레이트 데이터에서 가져온다.
        msystem.Font_Reset(this.gameObject);
        android_backkey.Set_Layer(this.gameObject);
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        
        Pot_id = a_id;

        get_pot = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
        coolTime = DateTime.Parse(get_pot[2]);
        // Start 10:00 and end 12:00 give a totalT of 7200 seconds.
        totalT = coolTime - DateTime.Parse(get_pot[1]);

        _timeTxt = Object_timeTxt.GetComponent<UILabel>();
        _timeState = Object_timeState.GetComponent<UILabel>();
        _timebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
        
        SeedDB = msystem.LoadSeedDataTypeDictionary(get_pot[3]);

        Object_titleTxt.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(83), SeedDB[msystem.toLocalizingExtension("name")]);

        Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, SeedDB["sprite"]);

        // A grade of "0" or "-" hides the star; any other value becomes part of the UI_grade_star
        // sprite name.
        if (SeedDB["seed_grade"] == "0" || SeedDB["seed_grade"] == "-")
        {
            Object_SeedGrade.gameObject.SetActive(false);
        }
        else
        {
            Object_SeedGrade.gameObject.SetActive(true);
            Object_SeedGrade.SetSprite(string.Format("UI_grade_star_{0}",SeedDB["seed_grade"]));
        }

        this.GetComponent<Garden_Pot_rare>().SettingSeedInfo(SeedDB, get_pot[4]);

        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        // The bundle name and the atlas name in the callback are both built from item_id, so they
        // must match the bundle's contents.
        this.GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",SeedDB["item_id"]), GetAssetBundleMandrakeIcon);
        
    }

    private void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle){
        tk2dSpriteCollectionData _atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}",SeedDB["item_id"]));
        // Unload(false) releases the bundle but keeps the already loaded atlas usable for the
        // sprites below.
        tmp_AssetBundle.Unload(false);

        Dictionary<int,Dictionary<string,string>> mandData = msystem.MandrakeListCreate(get_pot[3]);

        for (int i = 0; i < Object_Mand_Grid.transform.childCount; i++)
        {
            GameObject _icon_parent = Object_Mand_Grid.transform.GetChild(i).gameObject;
            if (i < mandData.Count)
            {
                tk2dBaseSprite _iconSprite = _icon_parent.GetComponent<tk2dBaseSprite>();
                // Mandrakes with a count above zero get their real sprite and touch data; the rest
                // show an empty placeholder chosen by type.
                int getMandCount = msystem.GetMandCount(mandData[i]["type"].ToInt(), mandData[i]["id"].ToInt());
                if (getMandCount>0)
                {
                    //멤쓰가 1개가 넘어가면...
                    _iconSprite.SetSprite(_atlas, msystem.LoadMandrakeSpriteName(mandData[i]["type"].ToInt(), mandData[i]["id"].ToInt()));
                    //상세정보 넣기..
                    _icon_parent.GetComponent<CollectionBook_Icon>().item_id = mandData[i]["id"].ToInt();
                    // item_id and mandrake_id both take the row's id.
                    _icon_parent.GetComponent<CollectionBook_Icon>().mandrake_id = mandData[i]["id"].ToInt();
                    _icon_parent.GetComponent<CollectionBook_Icon>().mandrake_type = mandData[i]["type"].ToInt();
                    _icon_parent.GetComponent<CollectionBook_Icon>().item_type = "mand";
                    _icon_parent.GetComponent<CollectionBook_Icon>().touched = true;
                }
                else {
                    //만두라이크가 없지만 존재하는 녀석...
                    if (mandData[i]["type"] == "0")
                    {
                        //N
                        _iconSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                    }
                    else {
                        //R
                        _iconSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                        
                    }
                }
            }
            else {
                _icon_parent.SetActive(false);
            }
            
        }

        // The grid repositions after the unused children are hidden.
        Object_Mand_Grid.GetComponent<UIGrid>().repositionNow = true;

        // State "0" shows the nai panel and starts no timer; any other state shows the aru panel
        // and the countdown.
        if (get_pot[4] == "0")
        {
            Object_Sinsundo_aru.SetActive(false);
            Object_Sinsundo_nai.SetActive(true);
        }
        else {
            Object_Sinsundo_aru.SetActive(true);
            Object_Sinsundo_nai.SetActive(false);
            ShowTimeValue();
        }

        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        
    }

    private void ShowTimeValue(){
        cTime = coolTime - DateTime.Now;

        if (cTime.TotalSeconds <= 0)
        {
            UpdateTime = false;
            Object_timebar.SetActive(false);
            Object_timeTxt.SetActive(false);
            _timeState.text = msystem.TextLoad(82);
        }
        else {
            _timeTxt.text = string.Format("{0:D2}:{1:D2}:{2:D2}", cTime.Hours, cTime.Minutes, cTime.Seconds);
            // Bar width is the remaining share of the full duration times 450, floored, with a
            // minimum of 20. With 7200 seconds in total, 1800 left gives 0.25 × 450 = 112, and 60
            // left gives 3, raised to 20.
            totalTime = Mathf.FloorToInt(Convert.ToSingle(cTime.TotalSeconds / totalT.TotalSeconds) * 450);
            if (totalTime <= 20)
            {
                totalTime = 20;
            }

            _timeState.text = msystem.TextLoad(80);
            _timebar.dimensions = new Vector2(totalTime, 20);
            UpdateTime = true;
        }
    }

    void Update () {
        
        if (UpdateTime)
        {
            // Repeats the ShowTimeValue calculation each frame against the same coolTime and
            // totalT.
            cTime = coolTime - DateTime.Now;
            
            ////시간이 다 된경우....
            if (cTime.TotalSeconds <= 0)
            {
                Object_timebar.SetActive(false);
                Object_timeTxt.SetActive(false);
                _timeState.text = msystem.TextLoad(82);
                UpdateTime = false;
            }
            else
            {
                //timer
                _timeTxt.text = string.Format("{0:D2}:{1:D2}:{2:D2}", cTime.Hours, cTime.Minutes, cTime.Seconds);

                //timebar
                totalTime = Mathf.FloorToInt(Convert.ToSingle(cTime.TotalSeconds / totalT.TotalSeconds) * 450);
                if (totalTime <= 20)
                {
                    totalTime = 20;
                }
                _timeState.text = msystem.TextLoad(80);
                _timebar.dimensions = new Vector2(totalTime, 20);
            }
        }
	}

    public void CloseWin(){
        // Clears the event focus set by Garden_Pot.TouchedPot before the window closes.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseEventFocus();
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton(){
        Memory.Instance.BackButton = false;
    }

    public void OpenSeedList(){
        // Opens the shop list for this pot, then closes the window without the close sound that
        // CloseWin plays.
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Shop_PotList(Pot_id);
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseEventFocus();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    
}
