/*
 * Shows the sell window for one material and sells a chosen quantity through the server.
 * ShowMaterialSell loads the material row and resets the chosen quantity to 0. ITEM_SELL_ADD and
 * ITEM_SELL_REMOVE then step that quantity between 0 and the owned count, with UpdateContent
 * refreshing the labels after each change. ConfirmSellItem sends the sale only when the quantity
 * is above 0, and the completion handler applies the server's result and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Syderex.CodeExtensions;

public class combine_mate_sell : MonoBehaviour {
    public tk2dBaseSprite Sprite_Icon;

    public UILabel Text_Name;
    public tk2dTextMesh Text_Price;
    public tk2dTextMesh Text_Have_Count;

    private string set_mate_id;
    /// <summary>
    /// Quantity chosen for sale. It is reset on each show and kept between 0 and the owned count by
    /// the buttons.
    /// </summary>
    private int set_sell_count;
    private Dictionary<string, string> getDB;

    public void ShowMaterialSell(string material_id) {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", material_id)[0];
        set_sell_count = 0;

        Text_Name.text = getDB[msystem.toLocalizingExtension("name")];
        Sprite_Icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
        UpdateContent();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        msystem.Font_Reset(gameObject);
    }

    void CloseWin() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }
    void ITEM_SELL_ADD() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        set_sell_count = set_sell_count + 1;
        // Caps the quantity at the owned count. With 0 owned, one press still leaves the quantity
        // at 0.
        if (set_sell_count >= Memory.Instance.MaterialData.Get(getDB["id"].ToInt())) {
            set_sell_count = Memory.Instance.MaterialData.Get(getDB["id"].ToInt());
        }
        UpdateContent();
    }
    void ITEM_SELL_REMOVE() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        set_sell_count = set_sell_count - 1;
        if (set_sell_count < 0) {
            set_sell_count = 0;
        }
        UpdateContent();
    }
    void UpdateContent() {
        Text_Have_Count.text = string.Format("{0} / {1}", set_sell_count, Memory.Instance.MaterialData.Get(getDB["id"].ToInt()));
        // The price is the quantity times the material's sell_price. For example, 3 units at 50
        // show 150.
        Text_Price.text = (set_sell_count * getDB["sell_price"].ToInt()).ToString();
    }
    void ConfirmSellItem() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        // A quantity of 0 never reaches the server and shows an alert instead.
        if (set_sell_count > 0) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            SellMaterialConnect();
        } else {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(370), msystem.TextLoad(3));
        }
    }

    void Fail_Connect(int result, string message) {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
    }

    void SellMaterialConnect() {
        string url = Memory.Instance.serverUrl + "/ajax_SellMaterial.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("uuid", Memory.Instance.uuid);
        parameter.Add("current_use_material_count", Memory.Instance.MaterialData.Get(getDB["id"].ToInt()).ToString());
        parameter.Add("use_material_table_key", Memory.Instance.MaterialData.GetTableKey(getDB["id"].ToInt()).ToString());
        parameter.Add("use_material_id", getDB["id"]);
        parameter.Add("use_material_count", set_sell_count.ToString());
        // The total sent is worked out on the client in the same way as the label in
        // UpdateContent.
        parameter.Add("money", (set_sell_count * getDB["sell_price"].ToInt()).ToString());
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SellMaterialResult>(url, parameter, SellMaterialConnect_complete, Fail_Connect);
    }

    void SellMaterialConnect_complete(SellMaterialResult result) {
        if (result.result == 0) {
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            // The stock is reduced by the count the server reports sold, and that same count is
            // used in the confirmation message.
            Memory.Instance.MaterialData.Inc(result.material_id, result.material_count * -1);
            // The money from the reply goes to user data slot 1 with the flag true, where the
            // combine window passes false.
            msystem.ChangeUserData(1, result.money, true);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(373), result.material_count), msystem.TextLoad(3));
            
            GameObject.Find("Combine_Inven(Clone)").GetComponent<combine_inven>().ShowMaterialInven();
            CloseWin();

        } else {
            Fail_Connect(0, "0");
        }
    }
}
