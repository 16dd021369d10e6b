/*
 * Drives the rewarded-ad info window. It asks the server for today's ad state, shows a watch
 * button, a cooldown timer or a not-ready message, starts a Unity or TapJoy ad on click, and
 * claims the reward from the server. Both server replies copy the same five counters into fields
 * and then call UpdateInfoWindow, the one place that decides the button, timer and talk text.
 * Update ticks the cooldown once per second while the timer is shown. A failed request or a
 * nonzero result closes the loading indicator and the window through Fail_Connect.
 */
using UnityEngine;
using Syderex;
using System.Collections.Generic;
using OwlDataAssetComponent;

public class Garden_DorongInfo : MonoBehaviour {

	public UILabel m_lbl_DorongTalk;
    public GameObject m_btn_ShowAds;
    public UILabel m_lbl_Timer;

    /// <summary>
    /// These counters come from the server. PlayCount_Today also indexes the talk and reward rows
    /// when those are not random, and the cooldown is in seconds.
    /// </summary>
    private int UnityAds_PlayCount_Today;
	private int UnityAds_PlayCount_Left;
	private int UnityAds_PlayCount_Total;
	private int UnityAds_CoolTime_Left;
	private int UnityAds_TodayTime_Left;
	private string  Reward_Item_Type;
	private string Reward_Item_ID;
	private string Dorong_Talk;
	private bool m_isReady;
	private bool m_showTimer;
	/// <summary>
	/// Accumulates frame time so the cooldown label changes once per second rather than once per
	/// frame.
	/// </summary>
	private float wait_time = 1f;

	public void ShowDorongInfo(){
        msystem.Font_Reset(gameObject);
        // Loading stays up until the state reply arrives, and the window itself opens only on a
        // successful reply.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		CheckUnityAdsState();
    }

    private void Update()
    {
        if (m_showTimer)
        {
            wait_time -= Time.deltaTime;
            if(wait_time <= 0)
            {
                // Shows the seconds as mm:ss, so 125 becomes 02:05.
                m_lbl_Timer.text = string.Format("{0:D2}:{1:D2}", UnityAds_CoolTime_Left / 60, UnityAds_CoolTime_Left % 60);
                UnityAds_CoolTime_Left--;
                wait_time = 1f;

                // When the count drops below zero the window is recomputed. With the cooldown now
                // at -1 the timer hides, and the button shows if plays remain.
                if (UnityAds_CoolTime_Left < 0)
                {
                    UpdateInfoWindow();
                    m_showTimer = false;
                }
            }
        }
    }

	private void Fail_Connect(int result,string error){

		Debug.Log(result + " / " + error);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		this.CloseWin();
	}

	public void CheckUnityAdsState()
	{
		string url = Memory.Instance.serverUrl+"/ajax_GetUnityAdsRewardSystemState.aspx";
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("uuid",Memory.Instance.uuid);
		param.Add("user_key",Memory.Instance.userkey);

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<UnityAdsStateResponse>(url,param,ResultUnityAdsState,Fail_Connect);
	}

	void UpdateInfoWindow()
	{
		m_isReady = true;
		// No plays left means not ready, whatever the cooldown is.
		if (UnityAds_PlayCount_Left <= 0)
		{
			m_isReady = false;
		}

		m_btn_ShowAds.SetActive(m_isReady);

        m_showTimer = false;
        // Ready but still cooling down swaps the button for the timer. The button is therefore
        // visible only when plays are left and the cooldown is at or below zero.
        if (m_isReady && UnityAds_CoolTime_Left > 0)
        {
            m_showTimer = true;
            m_btn_ShowAds.SetActive(false);
        }

        m_lbl_Timer.gameObject.SetActive(m_showTimer);
        m_lbl_Timer.text = string.Format("{0:D2}:{1:D2}", UnityAds_CoolTime_Left / 60, UnityAds_CoolTime_Left % 60);

		if (m_isReady == false)
		{
			// DB text uses the two characters /n as a line break marker, which is replaced with
			// the platform newline.
			m_lbl_DorongTalk.text = msystem.GetUnityAdsDB("unity_talk_not_ready0").Replace("/n", System.Environment.NewLine);
		}
		else
		{
			Dictionary<int, Dictionary<string, string>> values = OwlDataAssetManager.Instance.FindData("db_unityads","key","talk");

			// 램덤돌리기
			if(msystem.GetUnityAdsDB("unity_talk_type")== "1"){
				
				// Random mode picks any talk row. Otherwise the row index is today's play count,
				// so the talk changes after each watched ad.
				m_lbl_DorongTalk.text = values[UnityEngine.Random.Range(0, values.Count)]["value".toLocalizingExtension()].Replace("/n", System.Environment.NewLine);

			}else{	
				m_lbl_DorongTalk.text = values[UnityAds_PlayCount_Today]["value".toLocalizingExtension()].Replace("/n", System.Environment.NewLine);

			}	
		}
	}

	void ResultUnityAdsState(UnityAdsStateResponse result)
	{
		// A result of 0 means success; any other value is handled as a connection failure.
		if(result.result == 0)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			UnityAds_PlayCount_Today = result.playCount;
			UnityAds_PlayCount_Left = result.leftPlayCount;
			UnityAds_PlayCount_Total = result.totalPlayCount;
			UnityAds_CoolTime_Left = result.cooldownExpireLeftTime;
			UnityAds_TodayTime_Left = result.playCountResetLeftTime;

            Debug.Log("@@@@@ : " + UnityAds_PlayCount_Today.ToString() + " / " + UnityAds_PlayCount_Left.ToString() + " / " + UnityAds_PlayCount_Total.ToString()	
                             + " / " + UnityAds_CoolTime_Left.ToString() +" / " + UnityAds_TodayTime_Left.ToString());

            UpdateInfoWindow();

			GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		}
		else
		{			
			Fail_Connect(result.result,"error");
		}
	}

	string[] SetUnityReward(){
		Dictionary<int, Dictionary<string, string>> values = OwlDataAssetManager.Instance.FindData("db_unityads", "key", "reward");

		string[] reward = null;

		//램덤보상
		if(msystem.GetUnityAdsDB("unity_ads_reward_type")== "1"){

			// Reward rows hold the item ID and count joined by '=', so reward[0] is the ID and
			// reward[1] is the count sent in GetUnityAdsReward.
			reward = values[UnityEngine.Random.Range(0, values.Count)]["value".toLocalizingExtension()].Split('=');
		}
		else
		{	
			reward = values[UnityAds_PlayCount_Today]["value".toLocalizingExtension()].Split('=');
		}
        return reward;
	}


	// 유니티 광고 재생
	void OnClick_Ads(){

        Debug.Log("OnClick_Ads");

        // A setting of "0" leaves TapJoy out and always plays the Unity ad.
        if(msystem.GetUnityAdsDB("using_tapjoy_android")=="0"){
			Show_UnityAds();
			return;
		}

		// turn, only, random
		string tapjoy_type = string.Empty;
		tapjoy_type = msystem.GetUnityAdsDB("using_tapjoy_type_android");

		switch(tapjoy_type){
		case "turn" :
			
			Debug.Log(" -> turn");

			// Turn mode alternates using the saved Dororong flag. Show_UnityAds sets it true and a
			// successful TapJoy ad sets it false, so a failed TapJoy ad leads to TapJoy again next
			// time.
			if(Load.LoadBool("Dororong")==false){ //도롱이로 진입
				Show_UnityAds();
			}
			else{ //도롱이가 아닌 루트로 진입
				Show_TapJoyAds();
			}
			break;

        case "only" :
			
			Debug.Log(" -> only");

			Show_TapJoyAds();
			break;

		case "random" :

			Debug.Log(" -> random");

			// Random.Range with ints excludes 100, so the values 0 to 49, half of the 100
			// possible, pick Unity.
			int rand = Random.Range(0,100);
			if(rand < 50){ //유니티 광고 실행
				Show_UnityAds();
			}
			else{ //탭조이 광고 실행
				Show_TapJoyAds();
			}

			break;

		default:
			Debug.Log("'using_tapjoy_type' is invalid.");
			break;
		}
	}

	void Show_UnityAds(){
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		ADsManager.Instance.ShowRewardedAd();

		Save.SaveBool("Dororong", true);
	}

	void Show_TapJoyAds(){

		// TapJoy starts only after the phone-state permission check reports back through
		// Result_Check_Permission.
		AndroidNative_Manager.Instance.Check_Permission("android.permission.READ_PHONE_STATE", Result_Check_Permission);
	}

	public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state)
	{
		// A denied permission shows an alert and plays no ad; no loading indicator has been shown
		// yet on this path.
		if(granted == false)
		{
			// 권한 체크 실패
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594),msystem.TextLoad(3),0,string.Empty);
			return;
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		ADsManager.Instance.Show_TapJoy_Movie(Show_TapJoyAds_Result);
	}

	void Show_TapJoyAds_Result(bool result){

		if(result==false){
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(477),msystem.TextLoad(3),0,string.Empty);
		}
		else{
			// Only a successful TapJoy ad clears the flag, which lets turn mode pick Unity next.
			Save.SaveBool("Dororong", false);
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}

	public void CloseWin () {
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);

		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton(){
		Memory.Instance.BackButton = false;
	}

	public void GetUnityAdsReward()
	{
		string[] reward = SetUnityReward();

		string url = Memory.Instance.serverUrl+"/ajax_AcquireUnityAdsReward.aspx";
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("uuid",Memory.Instance.uuid);
		param.Add("user_key",Memory.Instance.userkey);
		// The item type is fixed at "1", the same type passed to Open_NewFindItem when the reply
		// arrives.
		param.Add("rewardItemType","1");
		param.Add("rewardItemID",reward[0]);
		param.Add("rewardItemCount", reward[1]);
		param.Add("cooldownInterval",msystem.GetUnityAdsDB("unity_ads_cooltime"));
		// The total play count is sent back as it was received in the last server reply.
		param.Add("currentTotalPlayCount",UnityAds_PlayCount_Total.ToString());

		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<UnityAdsRequestRewardResponse>(url,param,ResultUnityAdsReward,Fail_Connect);
	}

	void ResultUnityAdsReward(UnityAdsRequestRewardResponse result)
	{
		if(result.result == 0)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			UnityAds_PlayCount_Today = result.playCount;
			UnityAds_PlayCount_Left = result.leftPlayCount;
			UnityAds_PlayCount_Total = result.totalPlayCount;
			UnityAds_CoolTime_Left = result.cooldownExpireLeftTime;
			UnityAds_TodayTime_Left = result.playCountResetLeftTime;

			//보상지급
			msystem.ChangeUserData(result.rewardItemID,result.rewardItemCount,true);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("1",result.rewardItemID.ToString(),result.rewardItemCount.ToString());
			UpdateInfoWindow();
		}
		else
		{
			Fail_Connect(result.result,"error");
		}
	}

}
