/*
 * Drives the exploration map screen. ShowWindow asks the server for any running exploration; a
 * result of 0 opens that exploration, 548 builds the map, and anything else goes to an error
 * confirm. ShowMap places one marker per db_tamhum_map row, then shows the window, an optional
 * reset notice and, if the platform setting allows, the review check. The review requests and
 * their responses go through the shared HTTP requester, and a saved "IsResponseReview" flag stops
 * the review request from being sent again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Syderex.CodeExtensions;

public class Tamhum_Main : MonoBehaviour
{
    /// <summary>
    /// Parent whose children are the reusable area markers; ShowMap binds child i to map row i and
    /// hides children that have no row.
    /// </summary>
    public GameObject area_list;
    //----------------------------------------------------
    // AreaList Touch
    //----------------------------------------------------
    void TouchedArea(GameObject touch_area)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Tamhum_List(touch_area.name);

    }
    //----------------------------------------------------
    // GetRunningExploreState 서버 접속
    //----------------------------------------------------
    void complete_GetRunningExploreState(GetRunningExploreResult result)
    {
        // Only 0 and 548 are handled as success; any other code goes to the error path with 0 and
        // "error", which error_GetRunningExploreState does not read.
        if (result.result == 0)
        {
            // 제대로 불러집
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Tamhum_Gogo(result);
        }
        else if (result.result == 548)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            ShowMap();
        }
        else
            error_GetRunningExploreState(0, "error");
    }
    //----------------------------------------------------
    // GetRunningExploreState 서버 오류 
    //----------------------------------------------------
    void error_GetRunningExploreState(int result, string message)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        // Besides the texts, passes this gameObject and the names ShowWindow and ConfirmCancel,
        // both methods of this class.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(278), msystem.TextLoad(279), gameObject, "ShowWindow", "ConfirmCancel", 0f);
    }

    void ConfirmCancel()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(280), msystem.TextLoad(3), 3, "menu1");
    }
    //----------------------------------------------------
    // 서버 불러오기 실패
    //----------------------------------------------------
    void Fail_Connect(int result, string message)
    {
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    /// <summary>
    /// Shows the loading overlay before the request; each result path shown here closes it, except
    /// result 0, where the overlay is left for Open_Tamhum_Gogo.
    /// </summary>
    public void ShowWindow()
    {
        msystem.Font_Reset(gameObject);       
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        //Server Connect
        Veltalor.NetworksUtility.QueryToServer<GetRunningExploreResult>("ajax_GetRunningExploreState.aspx"
            , new HttpRequester_ForStructure.Response_Success_Function<GetRunningExploreResult>(complete_GetRunningExploreState)
            , new HttpRequester_ForStructure.Response_Error_Function(error_GetRunningExploreState)
            ,
            "uuid", Memory.Instance.uuid,
            "user_key", Memory.Instance.userkey
            );
    }
    //----------------------------------------------------
    void ShowMap()
    {
        // Uses row keys 0..Count-1 of the returned dictionary as an index, in step with the child
        // order of area_list.
        Dictionary<int, Dictionary<string, string>> AreaList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_map", "get", "1");
        for (int i = 0; i < area_list.transform.childCount; i++)
        {
            GameObject area_marker = area_list.transform.GetChild(i).gameObject;

            if (i < AreaList.Count)
            {
                area_marker.SetActive(true);
                area_marker.name = AreaList[i]["id"];
                // Table coordinates are doubled, and z is set to -10.
                area_marker.transform.localPosition = new Vector3(AreaList[i]["pos_x"].ToSingle() * 2.0f, AreaList[i]["pos_y"].ToSingle() * 2.0f, -10.0f);
				Dictionary<int, Dictionary<string, string>> TamhumList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "area_id", AreaList[i]["id"] );
                int count = 0;
                int ma_count = 0;
                Debug.Log("Area id : " + area_marker.name);
                Debug.Log("get_list count : " + ((TamhumList != null) ? TamhumList.Count.ToString() : "is Null"));
                // count always ends equal to TamhumList.Count; ma_count counts only entries with
                // get "1" that also pass CheckJoGun.
                for (int j = 0; j < TamhumList.Count; j++)
                {
                    if (TamhumList[j]["get"] == "1" && msystem.CheckJoGun(TamhumList[j]))
                    {
                        ma_count++;
                    }
                    count++;
                }
                // Example: an area with 3 entries, 2 of them marked get "1" and passing
                // CheckJoGun, shows "2" and a red point; with 0 such entries it shows "0" and a
                // gray point.
                area_marker.transform.Find("count").GetComponent<tk2dTextMesh>().text = ma_count.ToString();
                area_marker.transform.Find("Area_Name").transform.Find("Name").GetComponent<UILabel>().text = AreaList[i][msystem.toLocalizingExtension("area_name")];
                if (ma_count > 0)
                {
                    area_marker.GetComponent<tk2dBaseSprite>().SetSprite("UI_Point_Red");
                }
                else
                {
                    area_marker.GetComponent<tk2dBaseSprite>().SetSprite("UI_Point_Gray");
                }

				// An area whose event column is "1" is hidden when none of its entries count;
				// other areas stay visible with a gray point.
				if (ma_count <= 0)
                {
					if( AreaList[i]["event"] == "1")
					{
						area_marker.SetActive(false);
					}
                }
				// Areas with no db_tamhum_list entries at all are hidden, whatever their event
				// flag.
				if (count <= 0)
				{
					area_marker.SetActive(false);
				}
			}
            else
            {
                area_marker.SetActive(false);
            }

        }
        // The window is shown through the FSM only after every marker has been set.
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        //트레져 만드레이크 초기화 알림 체크
        if (Memory.Instance.ResetTreasureMandrake && msystem.SettingLoad("treasure_system_open") == "1")
            GameObject.Find("mainControl").GetComponent<Main_Control>().Notifi(msystem.TextLoad(447), 50.0f);

        string review_setting_key = "review_system_open_";
        // Platforms other than iPhone fall back to the android key, so the editor reads the
        // android setting.
        switch(Application.platform)
        {
            case RuntimePlatform.Android: review_setting_key += "android"; break;
            case RuntimePlatform.IPhonePlayer: review_setting_key += "ios"; break;
            default: review_setting_key += "android"; break;
        }
        if(msystem.SettingLoad(review_setting_key) == "1")
            Check_Review();
	}
    
    void Check_Review()
    {
        // Asks the server only if no review answer has been saved locally and the player holds at
        // least 20 mandrakes; otherwise nothing is sent.
        if (!Load.LoadBool("IsResponseReview") && msystem.GetAllMandrakeCount() >= 20)
        {
            // Step about rate, remind review
            String url = Memory.Instance.serverUrl + "/ajax_GetReviewState_V2.aspx";
            Dictionary<string, string> body_dict = new Dictionary<string, string>();
            body_dict.Add("user_key", Memory.Instance.userkey);
            body_dict.Add("uuid", Memory.Instance.uuid);

            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetReviewStateV2Response>(url, body_dict
            , new HttpRequester_ForStructure.Response_Success_Function<GetReviewStateV2Response>(ResponseUserRated)
            , new HttpRequester_ForStructure.Response_Error_Function(ResponseUserRated_Fail));
        }
    }
    
    /// <summary>
    /// Only logs the result code; codes other than 0, 2 and 502 log nothing, and nothing here
    /// changes state or opens a dialog.
    /// </summary>
    public void ResponseUserRated(GetReviewStateV2Response result)
    {
        switch (result.result)
        {
            case 0:
                Debug.Log("ResponseUserRated : GetReviewStateV2Response : Success");
                break;
            case 2:
                Debug.Log("ResponseUserRated : GetReviewStateV2Response : UnkownFailed");
                break;
            case 502:
                Debug.Log("ResponseUserRated : GetReviewStateV2Response : NotExistAccountFromUUID");
                break;
        }
        if (!result.IsUpdated)
        {
            Debug.Log("ResponseUserRated : GetReviewStateV2Response : result.IsUpdated (true)");
        }
    }
    /// <summary>
    /// Also serves as the error callback for the update request in Result_RequestReview.
    /// </summary>
    public void ResponseUserRated_Fail(int code, string message)
    {
        Debug.Log("Server response fail. Maybe network unstable, ");
    }

    /// <summary>
    /// Sends the player's choice: is_agree comes from IsRate and is_do_not_ask from IsRemind, each
    /// as "1" or "0".
    /// </summary>
    void Result_RequestReview(bool IsRate, bool IsRemind)
    {
        String url = Memory.Instance.serverUrl + "/ajax_UpdateReviewState_V2.aspx";
        Dictionary<string, string> body_dict = new Dictionary<string, string>();
        body_dict.Add("user_key", Memory.Instance.userkey);
        body_dict.Add("uuid", Memory.Instance.uuid);

        if (IsRate)
        {
            body_dict.Add("is_agree", "1");
        }
        else
        {
            body_dict.Add("is_agree", "0");
        }
        if (IsRemind)
        {
            body_dict.Add("is_do_not_ask", "1");
        }
        else
        {
            body_dict.Add("is_do_not_ask", "0");
        }
        
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<UpdateReviewStateV2Response>(url, body_dict
        , new HttpRequester_ForStructure.Response_Success_Function<UpdateReviewStateV2Response>(Result_UpdateReview)
        , new HttpRequester_ForStructure.Response_Error_Function(ResponseUserRated_Fail));

        // 다시 보여지지 않도록
        Save.SaveBool("IsResponseReview", true);
    }

    /// <summary>
    /// Only logs; the saved flag does not depend on this result.
    /// </summary>
    void Result_UpdateReview(UpdateReviewStateV2Response result)
    {
        switch (result.result)
        {
            case 0:
                Debug.Log("Result_UpdateReview : UpdateReviewStateV2Response : Success");
                break;
            case 2:
                Debug.Log("Result_UpdateReview : UpdateReviewStateV2Response : UnkownFailed");
                break;
            case 502:
                Debug.Log("Result_UpdateReview : UpdateReviewStateV2Response : NotExistAccountFromUUID");
                break;
        }
    }
}
