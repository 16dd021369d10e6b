/*
 * Shows the pot-skin picker: ShowWin filters the db_item_skins rows of type "1", fills one grid
 * child per listed skin and records which skins are unlocked. Each grid child is renamed to its
 * skin id, and TouchedItem uses that name to look the row up again and to read
 * m_unlock_slot_check. Unlocked skins are applied locally through ConfirmTouchedItem, which stores
 * the sprite name and refreshes the matching Garden_Pot. Locked skins with condition "5" are
 * bought through the server in ConfirmBuyItem. Each server reply either rebuilds the window,
 * resyncs currency or illust data, or goes to Fail_Connect, and each path closes the loading
 * overlay.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Syderex.CodeExtensions;
using System;
using OwlDataAssetComponent;

public class Garden_Pot_List : MonoBehaviour {

    public UIGrid m_grid;

    /// <summary>
    /// Skin id of the last touched grid child, read by ConfirmTouchedItem and ConfirmBuyItem after
    /// the dialog returns, and cleared on cancel.
    /// </summary>
    string m_set_btn_Name;
    /// <summary>
    /// Pot id kept as text so ResultBuySeedItem can reopen the window with the same arguments.
    /// </summary>
    string m_set_potID;
    /// <summary>
    /// Sprite currently on the pot; the row whose sprite matches gets the UI_seed_growing
    /// background.
    /// </summary>
    string m_set_SpriteName;

    /// <summary>
    /// Maps skin id to unlocked state; it is recreated on every ShowWin.
    /// </summary>
    Dictionary<string, bool> m_unlock_slot_check;
    
    public void ShowWin(string pot_id, string a_GetItemImage) {

        msystem.Font_Reset(this.gameObject);

        m_set_potID = pot_id;
        m_set_SpriteName = a_GetItemImage;
        m_unlock_slot_check = new Dictionary<string, bool>();
        var skinData = OwlDataAssetManager.Instance.FindData("db_item_skins", "type", "1");

        //검색조건에 따라서 다른 배열로 이전한다...
        var seedDB = new Dictionary<int, Dictionary<string, string>>();
        // forCount advances only on kept rows, so the seedDB keys run 0..n-1 without gaps, which
        // the grid loop needs for seedDB[i]. For example, rows with get values 1, 3, 2 (condition
        // met) and 1 give keys 0, 1 and 2 from rows 0, 2 and 3.
        int forCount = 0;
        for (int i = 0; i < skinData.Count; i++)
        {
            //항상 해금인 포트들
            if (skinData[i]["get"] == "1")
            {
                seedDB[forCount] = skinData[i];
                forCount++;
            }
            //만약 얻을수 있는 방식이 따로 존재하는 pot
            else if (skinData[i]["get"] == "2")
            {
                //획득조건 테스트
                if (msystem.CheckSlotUnLock(skinData[i]["condition"], skinData[i]["value"]))
                {
                    //획득 조건이 부합되었을때의 처리...
                    seedDB[forCount] = skinData[i];
                    forCount++;
                }
            }
        }

        // Grid children past seedDB.Count are hidden, and skins beyond the number of children are
        // not shown at all.
        for (int i = 0; i < m_grid.transform.childCount; i++)
        {
            tk2dSlicedSprite _spriteData = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
            if (i < seedDB.Count)
            {
                _spriteData.gameObject.SetActive(true);
                _spriteData.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedDB[i]["sprite"]);
                // Renaming the child to the skin id lets TouchedItem identify which skin was
                // pressed.
                _spriteData.name = seedDB[i]["id"];
                // The name column is chosen by locale extension, and the literal text "/n" in the
                // data becomes a real line break.
                _spriteData.transform.Find("item_name").GetComponent<UILabel>().text = seedDB[i][msystem.toLocalizingExtension("name")].Replace(@"/n", System.Environment.NewLine);


                // Unlock is checked again for every kept row, including get "1" rows that skipped
                // the check above, so an always-listed skin can still show its lock.
                bool IsUnlocked = msystem.CheckSlotUnLock(seedDB[i]["condition"], seedDB[i]["value"]);
                GameObject _lockParent = _spriteData.transform.Find("lock").gameObject;
                GameObject _buyProduct = _lockParent.transform.Find("buy_item").gameObject;
                GameObject _lockText = _lockParent.transform.Find("lock_text").gameObject;
                if (IsUnlocked)
                {
                    _lockParent.SetActive(false);
                }
                else {
                    // Condition "5" shows a price tag with a currency icon; any other locked
                    // condition shows the unlock requirement text instead.
                    if (seedDB[i]["condition"] == "5")
                    {
                        //현금으로 구입하는 방식
                        _buyProduct.SetActive(true);
                        _buyProduct.transform.Find("price_icon").GetComponent<tk2dSprite>().SetSprite(msystem.GetIconFromPriceType(seedDB[i]["price_type"]));
                        _buyProduct.transform.Find("price").GetComponent<tk2dTextMesh>().text = seedDB[i]["price"];
                        _lockText.SetActive(false);
                    }
                    else {
                        _buyProduct.SetActive(false);
                        _lockText.SetActive(true);
                        _lockText.GetComponent<UILabel>().text = msystem.SlotUnlockConditionString(seedDB[i]["condition"], seedDB[i]["value"]);
                    }
                }

                // Add throws on a repeated key, so skin ids among the kept rows must be unique.
                m_unlock_slot_check.Add(seedDB[i]["id"], IsUnlocked);

                string hot_icon_name = msystem.Hot_icon_name(seedDB[i]["state"]);
                // A "-" from Hot_icon_name means the row has no state badge.
                if (hot_icon_name == "-")
                {
                    //필요가 없음
                    _spriteData.transform.Find("state_icon").gameObject.SetActive(false);
                }
                else {
                    _spriteData.transform.Find("state_icon").gameObject.SetActive(true);
                    _spriteData.transform.Find("state_icon").GetComponent<LocalizingImage>().ResetLocalizingImage(hot_icon_name);
                }

                if (m_set_SpriteName == seedDB[i]["sprite"])
                {
                    _spriteData.SetSprite("UI_seed_growing");
                }
                else {
                    _spriteData.SetSprite("UI_seed_select");
                }
                
            }
            else {
                _spriteData.gameObject.SetActive(false);
            }
        }
    
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        // The window opens through the PlayMaker show_win event only after every child has been
        // filled.
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    private void CloseWin(){
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    public void TouchedItem(GameObject item_id){
        m_set_btn_Name = item_id.name;
        // [0] takes the first row with this id; the id is the grid child's name set in ShowWin.
        var getItemData = OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0];
        
        if (m_unlock_slot_check[item_id.name])
        {
            // The handler names are passed as strings, so renaming ConfirmTouchedItem or
            // CancelTouchedItem breaks this dialog.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(494), msystem.TextLoad(3), this.gameObject, "ConfirmTouchedItem", "CancelTouchedItem",0);
        }
        else {
            //해금 조건에 안맞음
            if (getItemData["condition"] == "5")
            {
                //적혀있는 가격만큼 현금을 빼고 구입시킴
                List<string> Set_productArray = new List<string>() { getItemData["price_type"], getItemData["price"] };
                // The list holds [price_type, price] and comes back as the a_price argument of
                // ConfirmBuyItem.
                GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(Set_productArray, msystem.TextLoad(498), msystem.TextLoad(3), this.gameObject, "ConfirmBuyItem", "CancelTouchedItem");
            }
            else {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(488), msystem.TextLoad(3), 0, string.Empty);
            }
        }
    }

    void ConfirmTouchedItem() {

        var getItemData = OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0];

        // Same key format as Garden_Pot.PotImageInit. m_set_potID is already text here, so it must
        // be the same decimal text as Garden_Pot.Pot_id for the keys to match.
        string potImageKey = new SimpleAES().Encrypt(string.Format("KEY-PotImage-{0}",m_set_potID));
        string setSpriteName = new SimpleAES().Encrypt(getItemData["sprite"]);
        
        Save.SaveString(potImageKey, setSpriteName);

        GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(492), m_set_potID),msystem.TextLoad(3),0, string.Empty);

        // The pot object is found by the name Pot{id}, and PotImageInit reloads the sprite that
        // was just saved.
        GameObject.Find(string.Format("Pot{0}", m_set_potID)).GetComponent<Garden_Pot>().PotImageInit();
        CloseWin();
    }

    private void CancelTouchedItem(){
        m_set_btn_Name = null;
    }

    void ConfirmBuyItem(List<string> a_price){

        // a_price[0] selects the currency slot in LoadUserData and a_price[1] is the cost; ["2",
        // "30"] needs at least 30 in slot 2.
        if (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt())
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

            string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";
            var parameters = new Dictionary<string, string>();

            parameters.Add("user_key", Memory.Instance.userkey);
            parameters.Add("uuid", Memory.Instance.uuid);
            // The client's current totals in slots 1 and 2 go with the request.
            parameters.Add("current_money", msystem.LoadUserData()[1].ToString());
            parameters.Add("current_star", msystem.LoadUserData()[2].ToString());
            // The illust id sent is the skin row's "value" column, not its id.
            parameters.Add("illust_id", OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0]["value"]);

            
            //돈 가격확인 ... 
            if (a_price[0] == "1")
            {
                //돈
                parameters.Add("money", a_price[1]);
                parameters.Add("star", "0");
            }
            else if (a_price[0] == "2") {
                //별
                parameters.Add("money", "0");
                parameters.Add("star", a_price[1]);
            }
            // Price types other than "1" and "2" add neither money nor star. The loading overlay
            // stays up until a result handler or Fail_Connect closes it.
            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, parameters, ResultBuySeedItem, Fail_Connect);
            
        }
        else {
            // Not enough currency leads to the shop for that currency type, using the same
            // TextLoad(type + 30) offset as Garden_Pot.BuyNewPot.
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(a_price[0].ToInt() + 30), msystem.TextLoad(3), a_price[0].ToInt());
        }
        
    }

    
    private void ResultBuySeedItem(BuyIllustResult result){

        // Code 0 is success. Codes 511 and 517 start a resync request and keep the loading overlay
        // up until it returns, and every other code goes to Fail_Connect.
        if (result.result == 0)
        {
            ////자 이런 식으로 결과 받은거 돌리고
            msystem.SaveSeedShopData(result.illust_id);
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            
            // Rebuilds the grid with the same pot and sprite so the lock overlays and
            // m_unlock_slot_check are recomputed; ShowWin also fires show_win again.
            ShowWin(m_set_potID, m_set_SpriteName);
        }
        else if (result.result == 511)
        {
            SyncDataNow();
        }
        else if (result.result == 517)
        {
            SyncIllustData();
        }
        else
        {
            Fail_Connect(0, "error");
        }

    }

    private void SyncDataNow(){
        string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
        var parameters = new Dictionary<string, string>();

        parameters.Add("user_key", Memory.Instance.userkey);
        parameters.Add("uuid", Memory.Instance.uuid);
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, parameters, GetUserDataResult, Fail_Connect);
    }

    private void SyncIllustData() {
        string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";
        var parameters = new Dictionary<string, string>();

        parameters.Add("user_key", Memory.Instance.userkey);
        parameters.Add("uuid", Memory.Instance.uuid);
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, parameters, this.GetIllustResult, Fail_Connect);
    }

    private void GetUserDataResult(GetCurrencyResult result){
        int[] userData = msystem.LoadUserData();

        // Only slots 1, 2 and 8 take the server's values; every other slot keeps its local value.
        userData[1] = result.money;
        userData[2] = result.star;
        userData[8] = result.heart;

        msystem.SaveUserData(userData);

        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }

    private void GetIllustResult(GetIllustResult result){
        ////이것도 저장하고
        Memory.Instance.LoadIllustData = result.illust;
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }

    /// <summary>
    /// Shared failure path for every request in this class and for unknown result codes: it closes
    /// the loading overlay, alerts and closes the window.
    /// </summary>
    private void Fail_Connect(int result, string message){
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }
}
