/*
 * Shows the combine window for one material and runs a combine through the server.
 * ShowMaterialCombine loads the material's row into getDB and works out the chance of the main
 * result. UpdateContent fills the possible results and the owned count. ConfirmCombineItem checks
 * materials and currency and picks the reward on the client. AcquireMaterialForMaterial sends the
 * whole exchange, and its completion handler applies the server's counts. Every later step reads
 * getDB, main_mate_prob_max and main_mate_try_count, so ShowMaterialCombine must run before the
 * other methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Syderex.CodeExtensions;

public class combine_mate_combine : MonoBehaviour {
    public tk2dBaseSprite Sprite_Icon;
    public tk2dBaseSprite Sprite_Price_Type;

    public UILabel Text_Info;
    public UILabel Text_Info2;
    public UILabel Text_Name;
    public tk2dTextMesh Text_Price;
    public tk2dTextMesh Text_Have_Count;

    public UIGrid Grid_Result;

    /// <summary>
    /// Row of db_combine_mate_list_v2 for the shown material, the first match for its id. It is
    /// read by every later step, including the server callback.
    /// </summary>
    public Dictionary<string, string> getDB;

	/// <summary>
	/// Chance of the main result, in thousandths of the percent value in the data. For example,
	/// 12.5 is stored as 12500. It is compared with a roll from 1 to 99999, so 12500 gives about a
	/// 12.5% chance.
	/// </summary>
	private int main_mate_prob_max = 0;
	private float main_mate_prob_view = 0;
	/// <summary>
	/// Number of stored earlier combines of this material that missed the main result. Each miss
	/// raises the chance, and the count is reset when the main result is won.
	/// </summary>
	private int main_mate_try_count = 0;
	
    public void ShowMaterialCombine(string material_id) {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", material_id)[0];

        Text_Name.text = getDB[msystem.toLocalizingExtension("name")];
        Sprite_Icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
        Sprite_Price_Type.SetSprite(msystem.GetIconFromPriceType(getDB["price_type"]));
        Text_Price.text = getDB["price_value"];
        Text_Info.text = string.Format(msystem.TextLoad(372), getDB["combine_cnt"]);
        // Without a localized result text or a main result item there is no chance to show, so the
        // line is hidden and main_mate_prob_max keeps its earlier value.
        if (getDB[msystem.toLocalizingExtension("result_text")] == "-" || getDB["main_result_item"] == "-") {
            Text_Info2.gameObject.SetActive(false);
        } else {
            main_mate_prob_max = (int)(getDB["main_result_prob"].ToSingle() * 1000);
            main_mate_try_count = msystem.LoadCombineMateTryCount(material_id.ToInt());
            // Each earlier miss adds the combine_mate_prob_up setting, scaled the same way. For
            // example, a base of 5 gives 5000, and with 3 tries and a setting of 2 it becomes 5000
            // + 3*2000 = 11000, shown as 11.
            main_mate_prob_max = main_mate_prob_max + (main_mate_try_count * (msystem.SettingLoad("combine_mate_prob_up").ToInt() * 1000));
			// The equipped badge in slot 1 can add a further bonus, in the same thousandths units,
			// for this material id.
			main_mate_prob_max += Equip_Skill.GetCombineMaterialID1Prob(getDB["id"], Memory.Instance.user_Equip_slot_1_badge);
            Text_Info2.text = string.Format(getDB[msystem.toLocalizingExtension("result_text")], (float)main_mate_prob_max / 1000f);
		}
        msystem.Font_Reset(gameObject);
        UpdateContent();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void CloseWin() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }
    void UpdateContent() {
        // Lists the possible random results for this material. Each grid slot up to the list
        // length shows one of them, and the slots beyond it are destroyed.
        Dictionary<int, Dictionary<string, string>> DB_mateList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_result", "key", getDB["result_random_key"]);
        int DB_count = 0;
        for(int i=0; i<Grid_Result.transform.childCount ; i++) {
            GameObject item = Grid_Result.transform.GetChild(i).gameObject;
            if(i < DB_mateList.Count)
            {
                item.transform.Find("count").GetComponent<tk2dTextMesh>().text = DB_mateList[i]["mate_count"];
                tk2dBaseSprite icon = item.transform.Find("icon").GetComponent<tk2dBaseSprite>();
                icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", DB_mateList[i]["mate_id"]));
                DB_count++;
            }
            else {
                Object.Destroy(item);
            }
        }
        // Shifts the grid left by 40 for every shown entry after the first. For example, 3 results
        // give -80.
        float pos_x = (DB_count - 1) * -40f;
        Grid_Result.transform.localPosition = new Vector3(pos_x, - 90f, -1f);
        Text_Have_Count.text = string.Format("{0} / {1}", Memory.Instance.MaterialData.Get(getDB["id"].ToInt()), getDB["combine_cnt"]);
        // The owned count is shown in red when it is below combine_cnt, the number of this
        // material one combine uses.
        if(Memory.Instance.MaterialData.Get(getDB["id"].ToInt()) < getDB["combine_cnt"].ToInt()) {
            Text_Have_Count.color = msystem.SetColor(255, 30, 35);
        }
        Text_Price.text = getDB["price_value"];
    }
    void ConfirmCombineItem() {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        // Owned materials are checked before the price, so a player short on both is told about
        // the materials first.
        if (Memory.Instance.MaterialData.Get(getDB["id"].ToInt()) < getDB["combine_cnt"].ToInt()) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(375), msystem.TextLoad(3));
        } else {
            // LoadUserData is indexed by price_type, which here chooses the currency that is
            // compared with price_value.
            int setPrice = msystem.LoadUserData()[getDB["price_type"].ToInt()];
            if (setPrice >= getDB["price_value"].ToInt()) {
                GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

                if (getDB["main_result_item"] != "-") {
                    // The roll runs from 1 to 99999, against main_mate_prob_max on the scale of
                    // 100000 = 100%.
                    int kan = UnityEngine.Random.Range(1, 100000);
                    Debug.Log(main_mate_prob_max);
                    if (kan <= main_mate_prob_max) {
                         setRewardMate[0] = getDB["main_result_item"];
                        setRewardMate[1] = getDB["main_result_count"];
                    } else {
                        GetRewardMaterial(getDB["result_random_key"]);
                    }
                } else {
                    GetRewardMaterial(getDB["result_random_key"]);
                }
                // The reward is already decided in setRewardMate here, and the server is only told
                // the chosen id and count.
                AcquireMaterialForMaterial();
            }
            else {
                GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(getDB["price_type"].ToInt() + 30), msystem.TextLoad(3), getDB["price_type"].ToInt());
            }
        }
    }

    /// <summary>
    /// Reward picked for the current combine: [0] is the material id and [1] is the count, both as
    /// strings from the data.
    /// </summary>
    public string[] setRewardMate = new string[2];
    /// <summary>
    /// Collects every db_combine_mate_result row with the given key and hands their ids and prob
    /// weights to ProbCalc2. The drawn row id is then used to look up the material id and count
    /// that go into setRewardMate.
    /// </summary>
    void GetRewardMaterial(string keyValue) {
        
        Dictionary<int, Dictionary<string, string>> DB_mateList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_result", "key", keyValue);
        string[] DB_key = new string[DB_mateList.Count];
        int[] DB_prob = new int[DB_mateList.Count];

        for(int i=0; i<DB_mateList.Count ; i++) {
            DB_key[i] = DB_mateList[i]["id"];
            DB_prob[i] = DB_mateList[i]["prob"].ToInt();
        }

        ProbCalc2 tmp_calc = new ProbCalc2(DB_key, DB_prob);
        string getResultID = tmp_calc.GetNext();

        setRewardMate[0] = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_result", "mate_id", getResultID);
        setRewardMate[1] = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_result", "mate_count", getResultID);
    }

    /// <summary>
    /// Used both for transport failures and for a non-zero server result. The arguments are
    /// ignored, and the loading screen is closed and a generic alert is shown.
    /// </summary>
    void Fail_Connect(int result, string message) {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
    }
    
    void AcquireMaterialForMaterial() {
        string url = Memory.Instance.serverUrl + "/ajax_AcquireMaterialForMaterial.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("uuid", Memory.Instance.uuid);
        // Sends the client's current count and table key of the consumed material, plus the
        // reward's table key, together with the ids and counts of both sides.
        parameter.Add("current_use_material_count", Memory.Instance.MaterialData.Get(getDB["id"].ToInt()).ToString());
        parameter.Add("use_material_table_key", Memory.Instance.MaterialData.GetTableKey(getDB["id"].ToInt()).ToString());
        parameter.Add("use_material_id", getDB["id"]);
        parameter.Add("use_material_count", getDB["combine_cnt"]);
        parameter.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(setRewardMate[0].ToInt()).ToString());
        parameter.Add("material_id", setRewardMate[0]);
        parameter.Add("material_count", setRewardMate[1]);
        parameter.Add("current_money", msystem.LoadUserData()[1].ToString());
        parameter.Add("current_star", msystem.LoadUserData()[2].ToString());
        // A price_type of "1" is charged as money, and any other type is charged as stars.
        if (getDB["price_type"] == "1") {
            parameter.Add("money", getDB["price_value"]);
            parameter.Add("star", "0");
        } else {
            parameter.Add("money", "0");
            parameter.Add("star", getDB["price_value"]);
        }
		
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForMaterialResult>(url, parameter, AcquireMaterialForMaterial_complete, Fail_Connect);
    }

    void AcquireMaterialForMaterial_complete (AcquireMaterialForMaterialResult result) {
        if (result.result == 0) {
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            // The consumed and gained materials are applied locally from the server's reply, not
            // from getDB or setRewardMate.
            Memory.Instance.MaterialData.Inc(result.use_material_id, result.use_material_count * -1);
            Memory.Instance.MaterialData.Inc(result.material_id, result.material_count);
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("material", result.material_id.ToString(), result.material_count.ToString());
            GameObject.Find("Combine_Inven(Clone)").GetComponent<combine_inven>().ShowMaterialInven();
            CloseWin();

            // Tracks misses on the main result. A different reward id adds one to the try count
            // read in ShowMaterialCombine, and winning the main item resets it to 0.
            if(getDB["main_result_item"] != "-")
            {
                int setItem_ID = getDB["main_result_item"].ToInt();
                if (setItem_ID != result.material_id) {
                    msystem.SaveCombineMateTryCount(getDB["id"].ToInt(), main_mate_try_count + 1);
                } else {
                    msystem.SaveCombineMateTryCount(getDB["id"].ToInt(), 0);
                }
            }

        } else {
            Fail_Connect(0, "0");
        }
    }
}
