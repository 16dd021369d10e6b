/*
 * Shows the garden ad mascot through PlayMaker FSM events and, depending on the ads setting, hides
 * it again after a countdown. ShowDorong checks the platform switches and the display type, and
 * Dorong_Update counts down in one-second steps.
 */
using UnityEngine;
using System.Collections;

public class Garden_Dorong : MonoBehaviour {

	Vector3 show_pos = new Vector3(0f,0f,0f);
	Vector3 hide_pos = new Vector3(0f,0f,0f);

	bool check_Timer = false;

	float wait_time;

	Coroutine dorong_co;

	IEnumerator Dorong_Update(){

		// The countdown length is read again from the ads DB each time the coroutine starts, so
		// every ShowDorong restarts it in full.
		wait_time = System.Convert.ToSingle(msystem.GetUnityAdsDB("unity_dorong_cooltime"));

		while(true){

			
			wait_time--;
			
			// Once wait_time reaches zero, the close event is sent on this tick and on each later
			// one.
			if(wait_time<=0){
				GetComponent<PlayMakerFSM>().Fsm.Event("close_dorong");
			}

			yield return new WaitForSeconds(1f);
		}

	}


	public void ShowDorong(){

		if(Application.platform == RuntimePlatform.Android){
			// Only Android and iOS check an on/off switch; other platforms go straight to the type
			// check.
			if(msystem.GetUnityAdsDB("unity_ads_use_android")=="0") return;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer){
			if(msystem.GetUnityAdsDB("unity_ads_use_ios")=="0") return;
		}

		// 창에서만 등장
		if(msystem.GetUnityAdsDB("unity_ads_dorong_type") == "0")
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("show_dorong");
		}
		// 항상 재생
		else if(msystem.GetUnityAdsDB("unity_ads_dorong_type") == "1")
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("show_dorong");
		}
		// 재생 가능할 때만 등장
		else if(msystem.GetUnityAdsDB("unity_ads_dorong_type") == "2")
		{
			if(ADsManager.Instance.UnityAds_IsReady())
				GetComponent<PlayMakerFSM>().Fsm.Event("show_dorong");
		}
		
		// Type 1 stays up with no timer. Every other type restarts the countdown, stopping any
		// earlier one first so two never run at once.
		if(msystem.GetUnityAdsDB("unity_ads_dorong_type") != "1"){
			if(dorong_co != null) StopCoroutine(dorong_co);
			dorong_co = StartCoroutine(Dorong_Update());
		}
	}


	void OnClick_Dorong(){
		// Clicking runs ShowDorong again, which restarts the hide countdown before the info window
		// opens.
		ShowDorong();
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(18);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Garden_DorongInfo();
	}

}
