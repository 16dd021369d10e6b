/*
 * Shows the daily login reward window and claims the current day's reward. StartWindow fills one
 * grid slot per reward day, marks the days already passed and closes the window when the list is
 * empty. Every lookup of the current day uses the DDayCount - 1 index into the list. GetRewardItem
 * blocks material rewards once the player holds the limit, and otherwise triggers the "get" state
 * on that day's slot. SetDailyReward sends the current day's entry to the server, and
 * DailyResultComplete applies the returned reward by type and builds the message.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Syderex.CodeExtensions;

public class daily_reward_main : MonoBehaviour {
    public GameObject grid;
    public GameObject msg;
    public GameObject ok_btn;

    /// <summary>
    /// Reward list keyed by day index starting at 0, replaced by the list given to StartWindow.
    /// </summary>
    Dictionary<int, Dictionary<string, string>> DRewardList = new Dictionary<int, Dictionary<string, string>>();

    public void StartWindow(Dictionary<int, Dictionary<string,string>> getList) {
        // A null or empty list closes the window without showing anything.
        if (getList == null || getList.Count <= 0) {
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Close_DailyReward();
        } else {
            msystem.Font_Reset(gameObject);
            android_backkey.Set_Layer(gameObject);

            DRewardList = getList;
            // The "/d" placeholder in the message is replaced with the current login day count.
            msg.GetComponent<UILabel>().text = msystem.TextLoad(84).Replace("/d", Memory.Instance.DDayCount.ToString());

            GameObject item = null;
            for (int i = 0; i < grid.transform.childCount; i++) {
                item = grid.transform.GetChild(i).gameObject;
                if (i < getList.Count) {
                    item.SetActive(true);
                    item.transform.Find("day").GetComponent<UILabel>().text = string.Format("{0} Day", (i + 1).ToString());
                    item.transform.Find("item_count").GetComponent<tk2dTextMesh>().text = DRewardList[i]["item_count"];
                    tk2dBaseSprite icon = item.transform.Find("item_icon").GetComponent<tk2dBaseSprite>();
                    // Sets the icon collection and a coin sprite as the default. The cases below
                    // replace it by name, and any unmatched id of type 1 or 2 keeps the coin.
                    icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_01");
                    switch (DRewardList[i]["item_type"]) {
                        case "1":
                            switch (DRewardList[i]["item_id"]) {
                                case "1":
                                    icon.SetSprite("icon_coin_04");
                                    break;
                                case "2":
                                    icon.SetSprite("icon_star_04");
                                    break;
                            }
                            break;
                        case "2":
                            switch (DRewardList[i]["item_id"]) {
                                case "140":
                                    icon.SetSprite("icon_water_01");
                                    break;
                                case "141":
                                    icon.SetSprite("icon_ticket_141");
                                    break;
                                case "142":
                                    icon.SetSprite("icon_ticket_142");
                                    break;
                            }
                            break;
                        case "6":
                            // Material rewards use the icon from that material's row in
                            // db_combine_mate_list_v2.
                            icon.SetSprite(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", DRewardList[i]["item_id"])[0]["icon"]);
                            break;
                        default:
                            icon.SetSprite("UI_present_icon");
                            break;
                    }
                    // Days before the current one get the "aready" state. For example, with
                    // DDayCount 3, slots 0 and 1 are marked.
                    if (i < (Memory.Instance.DDayCount - 1)) {
                        item.transform.Find("check").GetComponent<PlayMakerFSM>().Fsm.Event("aready");
                    }
                } else {
                    item.SetActive(false);
                }
            }
        }
    }
    public void CloseWin() {
        GetRewardItem();
    }

    void GetRewardItem() {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        // A material reward of type 6 is refused when the player already holds at least
        // combine_getmate_limit of it. An alert is shown and the window closes without claiming.
        if (DRewardList[Memory.Instance.DDayCount - 1]["item_type"] == "6" && Memory.Instance.MaterialData.Get(DRewardList[Memory.Instance.DDayCount - 1]["item_id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt()) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(474), msystem.TextLoad(3));
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Close_DailyReward();
        } else {
            // The current day's slot is switched to "get" and the OK button is hidden so the claim
            // cannot be repeated from it.
            GameObject item = grid.transform.GetChild(Memory.Instance.DDayCount - 1).gameObject;
            item.transform.Find("check").GetComponent<PlayMakerFSM>().Fsm.Event("get");
            ok_btn.SetActive(false);
            Memory.Instance.BackButton = false;
        }
	}
    
    void SetDailyReward() {
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        string url = Memory.Instance.serverUrl + "/ajax_AcquireLoginReward.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("uuid", Memory.Instance.uuid);
        // Sends the login day and the matching list entry's id, type and count, all taken from
        // index DDayCount - 1.
        parameter.Add("rewardLoginDay", Memory.Instance.DDayCount.ToString());
        parameter.Add("rewardItemID", DRewardList[Memory.Instance.DDayCount - 1]["item_id"]);
        parameter.Add("rewardItemType", DRewardList[Memory.Instance.DDayCount - 1]["item_type"]);
        parameter.Add("rewardItemCount", DRewardList[Memory.Instance.DDayCount - 1]["item_count"]);
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<LoginRewardAcquireResponse>(url, parameter, DailyResultComplete, Fail_connect);
    }

    void Fail_connect(int result, string message) {
        Debug.Log(result + " / " + message);
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Close_DailyReward();
    }

    void DailyResultComplete(LoginRewardAcquireResponse result) {
        if (result.result == 0) {
            string reward_msg = msystem.TextLoad(85).Replace("/d", result.rewardLoginDay.ToString());
            string item_msg = string.Empty;
            // Applies the reward by type. Type 1 is a currency in user data slot 1 or 2, type 2 is
            // an item count, types 3 to 5 are mandrake kinds 0 to 2, and type 6 is a material. Any
            // other type changes nothing and leaves the item name empty.
            switch (result.rewardItemType.ToString()) {
                case "1":
                    switch (result.rewardItemID.ToString()) {
                        case "1":
                            item_msg = msystem.TextLoad(87);
                            break;
                        case "2":
                            item_msg = msystem.TextLoad(88);
                            break;
                    }
                    msystem.ChangeUserData(result.rewardItemID, result.rewardItemCount, true);
                    break;

                case "2":
                    switch (result.rewardItemID.ToString()) {
                        case "140":
                            item_msg = msystem.TextLoad(90);
                            break;
                        case "141":
                            item_msg = msystem.TextLoad(345);
                            break;
                        case "142":
                            item_msg = msystem.TextLoad(346);
                            break;
                    }
                    msystem.ChangeItemCount(result.rewardItemID, true, result.rewardItemCount);
                    break;

                case "3":
                    msystem.SaveMandrakeCount(0, result.rewardItemID, result.rewardItemCount);
                    Dictionary<string, string> tmpURData_0 = msystem.GetMandrakeData("0", result.rewardItemID.ToString());
                    item_msg = string.Format("{0} {1}", tmpURData_0[msystem.toLocalizingExtension("character_title")], tmpURData_0[msystem.toLocalizingExtension("character_name")]);
                    break;

                case "4":
                    msystem.SaveMandrakeCount(1, result.rewardItemID, result.rewardItemCount);
                    Dictionary<string, string> tmpURData_1 = msystem.GetMandrakeData("1", result.rewardItemID.ToString());
                    item_msg = string.Format("{0} {1}", tmpURData_1[msystem.toLocalizingExtension("character_title")], tmpURData_1[msystem.toLocalizingExtension("character_name")]);
                    break;

                case "5":
                    msystem.SaveMandrakeCount(2, result.rewardItemID, result.rewardItemCount);
                    Dictionary<string, string> tmpURData_2 = msystem.GetMandrakeData("2", result.rewardItemID.ToString());
                    item_msg = string.Format("{0} {1}", tmpURData_2[msystem.toLocalizingExtension("character_title")], tmpURData_2[msystem.toLocalizingExtension("character_name")]);
                    break;
                case "6":
                    Memory.Instance.MaterialData.Inc(result.rewardItemID, result.rewardItemCount);
                    item_msg = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", result.rewardItemID.ToString())[0][msystem.toLocalizingExtension("name")];
                    break;
            }
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            // Fills the "/t" placeholder with the item name and "/c" with the count, after "/d"
            // has been set from the server's day.
            reward_msg = reward_msg.Replace("/t", item_msg);
            reward_msg = reward_msg.Replace("/c", result.rewardItemCount.ToString());

            // Records that today's reward has been received before the message is shown and the
            // window closes.
            Memory.Instance.DRewardRecv = 1;
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(reward_msg, msystem.TextLoad(3));
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Close_DailyReward();
        } else {
            // Passes the server's result code on to the shared failure path, which also closes the
            // window.
            Fail_connect(result.result, "Result.Failed!");
        }
    }
}
