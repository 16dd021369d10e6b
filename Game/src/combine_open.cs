/*
 * Unlocks the combine system. CheckOpenCondition shows the open button once enough illustrations
 * are collected and shows the configured unlock price. OpenCombineSystem asks Main_Control for
 * confirmation, naming the confirm and cancel handlers. After confirmation and a currency check,
 * SetCombineCooltime posts a cooltime entry to the server, and its success handler stores that
 * entry, updates the currencies and opens the combine main scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Syderex.CodeExtensions;

public class combine_open : MonoBehaviour {
    public GameObject Btn_OpenBtn;
    public tk2dBaseSprite Open_Price_Type;
    public tk2dTextMesh Open_Price_Value;

    public void CheckOpenCondition() {
        Open_Price_Type.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad("combine_open_price_type")));
        Open_Price_Value.text = msystem.SettingLoad("combine_open_price_value");

        int setCount = msystem.GetIllustHaveCount();
        // The button is shown only when the collected illustration count reaches the
        // combine_open_illust setting.
        if (setCount >= msystem.SettingLoad("combine_open_illust").ToInt()) {
            Btn_OpenBtn.SetActive(true);
        } else {
            Btn_OpenBtn.SetActive(false);
        }
    }

    void OpenCombineSystem() {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        // Entry [0] is the price type, used as an index into user data, and entry [1] is the
        // amount. Main_Control hands the same list back to ConfirmCombineSystemOpen.
        List<string> setPriceList = new List<string>();
        setPriceList.Add(msystem.SettingLoad("combine_open_price_type"));
        setPriceList.Add(msystem.SettingLoad("combine_open_price_value"));
        GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(setPriceList, msystem.TextLoad(353), msystem.TextLoad(3), this.gameObject, "ConfirmCombineSystemOpen", "CancelCombineSystemOpen");
    }
    void CancelCombineSystemOpen() {
        Debug.Log("Confirm Cancel...");
    }
    void ConfirmCombineSystemOpen(List<string> setPriceList) {
        Debug.Log("ConfirmCombineSystemOpen");
        int setPrice = msystem.LoadUserData()[setPriceList[0].ToInt()];
        if (setPrice >= setPriceList[1].ToInt()) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

            SetCombineCooltime();
        } else {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(setPriceList[0].ToInt() + 30), msystem.TextLoad(3), setPriceList[0].ToInt());
        }
    }

    void SetCombineCooltime() {
        string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("uuid", Memory.Instance.uuid);
        // Cooltime id 4 with item 0 and endtime 0 is the record the server is asked to add for the
        // unlock.
        parameter.Add("id", "4");
        parameter.Add("item_id", "0");
        // A price type of "1" is charged as money, and any other type is charged as stars.
        if (msystem.SettingLoad("combine_open_price_type") == "1") {
            parameter.Add("star", "0");
            parameter.Add("money", msystem.SettingLoad("combine_open_price_value"));
        } else {
            parameter.Add("star", msystem.SettingLoad("combine_open_price_value"));
            parameter.Add("money", "0");
        }
        parameter.Add("endtime", "0");
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, parameter, SetCombineCoolTimeAccept, Fail_SetCoolTime);
    }
    /// <summary>
    /// Failure is handled by asking the combine_main component on the same GameObject to recheck
    /// the cooltime, so that component must be present.
    /// </summary>
    void Fail_SetCoolTime(int result, string msg) {
        this.GetComponent<combine_main>().CheckCoolTime();
    }

    void SetCombineCoolTimeAccept(AddNewCoolTimeResult result) {
        if (result.is_success) {
            // The server's id and item_id are stored locally with both time values set to "0".
            msystem.SaveCoolTimeFromServer(result.id, "0", "0", result.item_id.ToString());
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(11);
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(354), msystem.TextLoad(3));
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Combine_Main();
        } else {
            Fail_SetCoolTime(0, "error");
        }
    }
}
