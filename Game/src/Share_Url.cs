/*
 * Runs the share-link reward window. Start asks the server for the reward state. That reply either
 * re-sends an earlier acquire, opens the window with today's counts, or alerts and closes.
 * OnClick_GetReward checks the amount typed in CurrentAmount against the remaining daily allowance
 * and posts an acquire request. Its reply credits the amount, refreshes the counters and greys the
 * button once the daily limit is reached. The counters, Current_Key and the expiry timer are
 * shared by these callbacks, so the claim button only works correctly after the state reply has
 * filled them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Share_Url : MonoBehaviour
{
	public tk2dTextMesh CurrentAmount;
	public tk2dTextMesh ToDayAmount;

	public UILabel Label_Infomation;
	public UILabel Label_UserUrl;

	//button_item
	public GameObject Button_GetReward;

	/// <summary>
	/// Serial sent as current_share_link_reward_tr_serial with each acquire; taken from the state
	/// reply, then replaced by the success serial after every accepted acquire.
	/// </summary>
	private long Current_Key;
	/// <summary>
	/// Amount sent as acquire_count: parsed from CurrentAmount on click, or taken from the server's
	/// last acquire count when a saved transaction is re-sent.
	/// </summary>
	private int Current_Arcuire_Count;
	/// <summary>
	/// Amount already acquired today; together with the limit below it gives the remaining
	/// allowance, e.g. limit 10 and acquired 7 leave 3.
	/// </summary>
	private int Quantity_Arcuired_Count;
	private int Quantity_Limit_Count;
	/// <summary>
	/// Seconds until the daily limit expires; a non-zero value schedules Reset_ExpiredTime.
	/// </summary>
	private long Second_ExpireTime;

	/// <summary>
	/// Name of the locally saved long that is compared with the server's last serial; it is reset
	/// to 0 after a normal state check and after each credited acquire.
	/// </summary>
	private string Transaction_Key = "Trshdyek";


	//=============================
	public void Start()
	{
		msystem.Font_Reset(gameObject);

		//=================================
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        Request_ShareLinkReward_State();
    }

	

	//==================================================================
	// 리워드 지급 가능 상태 서버 체크
	private void Request_ShareLinkReward_State()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetShareLinkRewardState.aspx";
		var data = new Dictionary<string, string>()
        {
			{"uuid", Memory.Instance.uuid},
			{"user_key", Memory.Instance.userkey},
		};

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetShareLinkRewardStateReponse>(url, data, Response_ShareLinkReward_State, Response_Fail);
    }

    private void Response_ShareLinkReward_State(GetShareLinkRewardStateReponse result)
    {
		Debug.Log("Response_ShareLinkReward_State : result = " + result.result.ToString());

		// Only result 0 can open the window; any other code reaches the alert and CloseWin after
		// the switch.
		switch (result.result)
		{
			case 0:
				//===================================================
				// 아이템 지급이 가능한 상황
				if (result.last_share_link_reward_tr_serial != 0)
				{
	                long key_old = Load.LoadLong(Transaction_Key);

					if (key_old != 0)
					{
						// temp 저장되어 있는 Current_Arcuire_Count를 불러 온다
						Current_Arcuire_Count = result.last_share_link_reward_acquire_count;
						Debug.Log("Response_ShareLinkReward_State() : key_old is not null.Current_Arcuire_Count  = " + Current_Arcuire_Count.ToString());

						// The saved key equals the server's last serial, so the acquire is sent
						// again with the server's count; the window setup is skipped and the
						// acquire reply closes the loading overlay.
						if (result.last_share_link_reward_tr_serial == key_old)	
						{
							// 트랜잭션이 날라간 경우이다. 다시 시도하도록 한다.
							Debug.Log("Response_ShareLinkReward_State() : Last transaction was failed. So re-try transaction.");
	                        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().ShowLoading();
							Request_AcuiredShareLinkReward();
                            return;
						}
						else if (result.last_share_link_reward_tr_serial - 1 == key_old)
						{
							// 트랜잭션은 날라갔지만 재화 업데이트가 날라간 경우이다.
							Debug.Log("Response_ShareLinkReward_State() : Last consume was failed. So re-try consume.");
							return;
						}

						// Any other mismatch leaves the switch, so it ends in the same alert and
						// close as a non-zero result.
						break;
					}
				}


				// 트랜잭션이 정상적으로 처리되었으므로 key_old는 0으로 만든다.
	            Save.SaveLong(Transaction_Key, 0);


				//=======================================================
				Quantity_Arcuired_Count = result.share_link_reward_acquired_count;
				// The limit and acquired count feed both the button check below and the allowance
				// check in OnClick_GetReward.
				Quantity_Limit_Count = result.share_link_reward_daily_acquirable_limit_count;
				Second_ExpireTime = result.share_link_reward_limit_expire_left_second;

				// Zero means no timer; otherwise, e.g., 3600 makes Reset_ExpiredTime alert and
				// close the window an hour later unless CloseWin cancels it first.
				if (Second_ExpireTime != 0)
				{
					Invoke("Reset_ExpiredTime", (float)Second_ExpireTime);
				}

				// Current_Key는 항상 갱신되도록 한다.
				Current_Key = result.share_link_reward_tr_serial;

				//======================================================
                // 스텝 수 비교후 버튼 세팅 
                if (Quantity_Arcuired_Count >= Quantity_Limit_Count)
                {
                    // The button is greyed as soon as acquired reaches the limit, e.g. 10 of 10.
                    Reset_ButtonGetReward(false);
                }

				//=======================================================
				Debug.Log("Response_ShareLinkReward_State()"
							 + "Quaintity_Arcuired_Count  = " + Quantity_Arcuired_Count.ToString()
							 + "Quaintity_Limit_Count  = " + Quantity_Limit_Count.ToString()
							 + "Second_ExpireTime  = " + Second_ExpireTime.ToString()
							 + "Current_Key  = " + Current_Key.ToString()
							 );
				// The recommended count goes to the Recommend_Friend component on the same object.
				GetComponent<Recommend_Friend>().Set_RecommendCount(result.recommended_count);

				//===================================================================================
				Open_Window();
                // Returning here skips the failure alert that follows the switch.
                return;
				
			// Codes 2 and 502 fall through to default and end in the failure alert.
			case 2:
			case 502:
				//===================================================
				// 아이템 지급이 불가능한 상황

			default:
                break;
		}

        // Common exit for refused states: close the loading overlay, alert, close the window.
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(545), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }

	// 리워드 지급 상태 서버 체크
    //==================================================================


	//==================================================================
	//	지급
	private void Request_AcuiredShareLinkReward()
    {
        string url = Memory.Instance.serverUrl + "/ajax_AcquireShareLinkReward.aspx";
		// Posts the serial and count held in the fields, with the exchange rate fixed to "0".
		var data = new Dictionary<string, string>()
        {
			{"uuid", Memory.Instance.uuid},
			{"user_key", Memory.Instance.userkey},
			{"current_share_link_reward_tr_serial", Current_Key.ToString()},
			{"acquire_count", Current_Arcuire_Count.ToString()},
			{"exchange_money_rate_from_count", "0"}
		};

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AcquireShareLinkRewardResponse>(url, data, Response_AcuiredShareLinkReward, Response_Fail);
    }

    private void Response_AcuiredShareLinkReward(AcquireShareLinkRewardResponse result)
    {
        // The loading overlay is closed first, whatever the result code.
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();

		Debug.Log("Response_AcuiredShareLinkReward : result = " + result.result.ToString());

		// Codes 0, 651 and 653 all credit the server's success count. Every other code goes to
		// Response_Fail and returns before the counters below are touched.
		switch (result.result)
		{
			case 0:
				//=========================================================
				// 정상 처리
	            Transaction_Success(result.success_share_link_reward_acquire_count);
				GetComponent<Recommend_Friend>().Set_RecommendCount(result.recommended_count);
				break;

			case 651:
				// 이미 금일 웹링크 카운트 보상을 모두 받은 경우입니다.<br>최대 {0}회 이상 받을 수 없습니다
	            Transaction_Success(result.success_share_link_reward_acquire_count);
				break;

			case 653:
				// 지급 가능 합계를 넘긴 경우이다. 이 경우라도 다 채워주도록 한다.
	            Transaction_Success(result.success_share_link_reward_acquire_count);
			    break;
			    

            case 652:
            case 502:
            case 2:
            default:
                Response_Fail(0, null);
                return;
        }

		// The counters come from the reply, and the success serial becomes the key for the next
		// acquire.
		Quantity_Arcuired_Count = result.share_link_reward_acquired_count;
		Quantity_Limit_Count = result.share_link_reward_daily_acquirable_limit_count;
		Current_Key = result.success_share_link_reward_tr_serial;
		

						//======================================================
		// 스텝 수 비교후 버튼 세팅 
		if (Quantity_Arcuired_Count >= Quantity_Limit_Count)
		{
		    Reset_ButtonGetReward(false);
		}
    }

    //==================================================================
    //==================================================================
    // HTTP Request Failed
    private void Response_Fail(int result, string message)
    {
        // Shared failure path for network errors of both requests and refused acquire codes; it
        // always closes the window.
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(568), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }


	/// <summary>
	/// Credits the acquired amount to user data slot 1, refreshes the top menu, shows the new-item
	/// popup with that amount and resets the saved key.
	/// </summary>
	private void Transaction_Success(int Acuire_amount)
    {
        int ItemToken_amount = Acuire_amount;
        //=======================
        msystem.ChangeUserData(1, ItemToken_amount, true);
        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("1", "1", ItemToken_amount.ToString());

		// 트랜잭션 완료되었으므로 키를 지운다.
        Save.SaveLong(Transaction_Key, 0);
    }




	/// 리퀘스트 관련
    //================================================================================




	public void OnClick_ShareUrl()
	{
		//=====================================
		Debug.Log ("Remove SuperTree SDK : ShareUrl");
	}

	public void OnClick_GetReward()
	{
		// int.Parse throws on text that is not a whole number, empty text included.
		Current_Arcuire_Count = int.Parse (CurrentAmount.text);

		// Zero or a negative amount gets an alert and a greyed button, and no request is sent.
		if (Current_Arcuire_Count <= 0) 
        {
			GameObject.Find ("mainControl").gameObject.GetComponent<Main_Control> ().CloseLoading();
			GameObject.Find ("mainControl").gameObject.GetComponent<Main_Control> ().Alert (msystem.TextLoad(580), msystem.TextLoad(3), 0, string.Empty);
			Reset_ButtonGetReward (false);

			return;
		}
		
		Debug.Log ("OnClick_GetReward : Current_Arcuire_Count = " + Current_Arcuire_Count.ToString ());

		// The amount must fit the remaining allowance: with limit 10 and 7 acquired, 3 is sent,
		// while 4 gets the limit alert and a greyed button.
		if (Current_Arcuire_Count <= (Quantity_Limit_Count - Quantity_Arcuired_Count)) 
        {
	        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().ShowLoading();
			Request_AcuiredShareLinkReward ();
		} 
        else 
        {
	        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(string.Format(msystem.TextLoad(578), Quantity_Limit_Count.ToString()), msystem.TextLoad(3), 0, string.Empty);
			Reset_ButtonGetReward (false);
		}
    }



	/// <summary>
	/// Toggles the UIButtonMessage that delivers the click, and tints the sprite white when active
	/// or grey when inactive.
	/// </summary>
	public void Reset_ButtonGetReward(bool IsActive)
    {
        if (IsActive)
        {
		    Button_GetReward.GetComponent<UIButtonMessage>().enabled = true;
            Button_GetReward.GetComponent<tk2dSlicedSprite>().color = Color.white;
        }
        else
        {
            Button_GetReward.GetComponent<UIButtonMessage>().enabled = false;
            Button_GetReward.GetComponent<tk2dSlicedSprite>().color = Color.grey;
        }
    }

	/// <summary>
	/// Timer target scheduled by the state reply; when the limit period runs out it alerts and
	/// closes the window.
	/// </summary>
	private void Reset_ExpiredTime()
    {
		GameObject.Find ("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(579), msystem.TextLoad(3), 0, string.Empty);
		CloseWin();
	}



	private void Open_Window()
    {
	    // The info text is formatted with 0 and the daily limit.
	    Label_Infomation.text = string.Format(msystem.TextLoad(576), 0, Quantity_Limit_Count.ToString());

		GameObject.Find ("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
		// The PlayMakerFSM on this object performs the actual show on the "show_win" event.
		GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	public void CloseWin()
	{
		// Cancels a pending expiry timer so it cannot alert after the window has closed.
		CancelInvoke ("Reset_ExpiredTime");
		 
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID (1);
		GetComponent<PlayMakerFSM>().Fsm.Event ("close_win");
	}
	
	private void ResetBackbutton()
	{
		// Clears the shared back-button flag on Memory.
		Memory.Instance.BackButton = false;
	}
}
