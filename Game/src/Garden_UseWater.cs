/*
 * Spends watering cans to shorten a flower's grow time. UseWaterItem reads the flower id and
 * needed can count from Garden_Flower_info, then either starts the server request or sends the
 * player to the shop. On success it updates local timers for each returned pod, deducts the cans,
 * reloads the flower and closes the window. If the request fails or reports no success, it resyncs
 * the flower first and then the can inventory, closing the window at the end. A failure during
 * resync shows an alert and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_UseWater : MonoBehaviour {
	public GameObject Object_flower;

	/// <summary>
	/// Flower_id and WaterNeedCount are copied in UseWaterItem and read by every later callback, so
	/// they must be set before any request starts.
	/// </summary>
	private int Flower_id;
	
	private int WaterNeedCount;
	
	private void UseWaterItem()
	{
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);

		Flower_id = this.GetComponent<Garden_Flower_info>().Flower_id;
		
		WaterNeedCount = this.GetComponent<Garden_Flower_info>().WaterNeedCount;
		
		// Loading is shown here and is closed by a later callback on every success and failure
		// path.
		if(msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID) >= WaterNeedCount)
		{
			GameObject.Find ("mainControl").GetComponent<Main_Control>().ShowLoading();

			UseWaterConfirm();
		}
		else
		{
			GameObject.Find ("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(78), msystem.TextLoad(3), Memory.Instance.WateringPotSlotID);
		}
	}
	
	
	private void UseWaterConfirm()
	{
		string set_server_url;
		set_server_url = Memory.Instance.serverUrl + "/ajax_ReduceTime_v2.aspx";
		
		Dictionary<string,string> set_data = new Dictionary<string,string>();

		set_data.Add("user_key", Memory.Instance.userkey);
		set_data.Add("uuid", Memory.Instance.uuid);
		// Seconds to cut are WateringTime minutes times 60 times cans, e.g. 30 minutes and 2 cans
		// give 3600.
		set_data.Add("reduce_time", (msystem.SettingLoad("WateringTime").ToInt() * 60 * WaterNeedCount).ToString());
		set_data.Add("type", "3");
		// Index 0 of the stored flower time is the pod key, which both this request and SyncFlower
		// send.
		set_data.Add("pod_key", msystem.LoadFlowerTime(Flower_id.ToString())[0]);
		set_data.Add("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
		set_data.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());
		set_data.Add("item_count", WaterNeedCount.ToString());
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult>(
			set_server_url, 
			set_data,
			WaterTimeAccept
			,Fail_Connect
			);
	}
	
	private void Fail_Connect(int result, string msg)
	{					
		//실패시 no connect가 뜨기 때문에 동기화를 시도한다.
		SyncFlower();
	}
	
	private void WaterTimeAccept(ReduceTimeResult reduce) {
		// Timers are applied for each returned flower even when is_success is false.
		for (int i = 0; i < reduce.flowerDatas.Count; i++) {
			string set_pod_key = reduce.flowerDatas[i].pod_key.ToString();
			string set_pod_id = reduce.flowerDatas[i].podid.ToString();
			int set_mandrake = reduce.flowerDatas[i].mandrakeid;
			int set_mandrake_rar = reduce.flowerDatas[i].rare;
			int set_seedtype = reduce.flowerDatas[i].seedtype;
			int set_endtime_scala = reduce.flowerDatas[i].endtime_scalar;
			string set_endtime_scala_origin = reduce.flowerDatas[i].endtime_scalar_origin.ToString();
			int rest_time = reduce.flowerDatas[i].resttime;
			// The start time is rebuilt as now minus resttime seconds, e.g. a resttime of 600
			// gives ten minutes ago.
			System.DateTime start_time = System.DateTime.Now.AddSeconds(rest_time*-1); 
			
			msystem.ChangeFlowerTime(set_pod_key, set_pod_id, start_time.ToString()
			                         ,set_endtime_scala
			                         ,set_mandrake
			                         ,set_mandrake_rar
			                         ,set_seedtype
			                         ,set_endtime_scala_origin);
		}

		if (reduce.is_success)
		{
			GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(6);
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

			// Cans are deducted locally only after the server reports success.
			msystem.ChangeItemCount(Memory.Instance.WateringPotSlotID, false, WaterNeedCount);
			
			Object_flower.GetComponent<Garden_Flower>().LoadFlower();
			this.GetComponent<Garden_Flower_info>().CloseWin();
			
			GameObject.Find("effectControl").GetComponent<effectControl>().Fx_WaterCanUse(Object_flower.transform,10);
		}
		else
		{
			//실패시 동기화
			SyncFlower();
		}
	}
	
	private void SyncFlower() {
		string set_server_url;
		set_server_url = Memory.Instance.serverUrl + "/ajax_GetFlowerValue.aspx";
		
		Dictionary<string,string> set_data = new Dictionary<string,string>();
		set_data.Add("user_key", Memory.Instance.userkey);
		set_data.Add("uuid", Memory.Instance.uuid);
		// Relies on Flower_id from UseWaterItem, so the resync covers only this one pod.
		set_data.Add("pod_key", msystem.LoadFlowerTime(Flower_id.ToString())[0]);
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetFlowersResult>(
			set_server_url, 
			set_data,
			this.SyncSuccesFlower
			, Fail_Connect_Sync
			);
	}
	
	private void SyncSuccesFlower(GetFlowersResult result) {
		string set_pod_key = result.flower.pod_key.ToString();
		string set_pod_id = result.flower.podid.ToString();
		int set_mandrake = result.flower.mandrakeid;
		int set_mandrake_rar = result.flower.rare;
		int set_seedtype = result.flower.seedtype;
		int set_endtime_scala = result.flower.endtime_scalar;
		string set_endtime_scala_origin = result.flower.endtime_scalar_origin.ToString();
		int rest_time = result.flower.resttime;
		System.DateTime start_time = System.DateTime.Now.AddSeconds(rest_time*-1); 
		
		msystem.ChangeFlowerTime(set_pod_key, set_pod_id, start_time.ToString()
		                         ,set_endtime_scala
		                         ,set_mandrake
		                         ,set_mandrake_rar
		                         ,set_seedtype
		                         ,set_endtime_scala_origin);
		Object_flower.GetComponent<Garden_Flower>().LoadFlower();
		
		// The inventory sync is chained after the flower sync, so loading stays up until both have
		// finished.
		SyncItemData();
	}
	
	private void SyncItemData() {
		string set_server_url;
		set_server_url = Memory.Instance.serverUrl + "/ajax_GetInventoryValue.aspx";
		
		Dictionary<string,string> set_data = new Dictionary<string,string>();
		set_data.Add("user_key", Memory.Instance.userkey);
		set_data.Add("uuid", Memory.Instance.uuid);
		set_data.Add("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
		set_data.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetInventoryResult>(
			set_server_url, 
			set_data,
			this.GetItemDataResult
			, Fail_Connect_Sync
			);
	}
	
	private void GetItemDataResult(GetInventoryResult result) {
		// Overwrites the local can count with the server's value, so no local deduction happens on
		// this path.
		msystem.SetInventory (result.item_id, result.item_count);
		GameObject.Find ("mainControl").GetComponent<Main_Control>().CloseLoading();
		this.GetComponent<Garden_Flower_info>().CloseWin();
	}
	
	
	/// <summary>
	/// Shared failure handler for both resync requests: it alerts, still reloads the flower from
	/// local data and closes the window.
	/// </summary>
	private void Fail_Connect_Sync(int result, string msg) {
		GameObject.Find ("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38),msystem.TextLoad(3),0,"");
		
		Object_flower.GetComponent<Garden_Flower>().LoadFlower();
		this.GetComponent<Garden_Flower_info>().CloseWin();
	}
}
