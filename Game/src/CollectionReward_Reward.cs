/*
 * Claims a collection reward from the server and applies it locally. GetReward plays a sound and
 * then either shows an alert (already claimed, or conditions not met) or loads the reward's
 * database row into getDB and starts the request. GetCollectionReward turns that row into request
 * fields, and the response lands in GetCollectionRewardResult or Fail_Connect. On success the
 * reward is added to the player's data, the slot is marked claimed in Memory, and m_DelResult is
 * called so the owning row can redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OwlDataAssetComponent;

public class CollectionReward_Reward : MonoBehaviour {

	// ======================== 선언 ========================

	public delegate void del_Result();

	/// <summary>
	/// Invoked with no null check after a successful claim. CollectionReward_SubStory.UpdateContent
	/// assigns itself here so the row redraws with its new state.
	/// </summary>
	public del_Result  m_DelResult = null;

	/// <summary>
	/// Set by CollectionReward_SubStory: collectionComplete means the reward was already claimed,
	/// and collectionTake means every condition is met.
	/// </summary>
	public bool collectionComplete, collectionTake;
	public string collectionRewardId;
	/// <summary>
	/// Row from db_collection_reward, filled by GetReward and read by GetCollectionReward, so
	/// GetReward must run before the request is built.
	/// </summary>
	private Dictionary<string, string> getDB;

	private void GetReward(){
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		// The claimed check comes before the condition check, so a claimed row shows the same
		// alert whether or not its conditions still hold.
		if( collectionComplete){
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(469), msystem.TextLoad(3), 0, string.Empty);
		}else if(!collectionTake){
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(471), msystem.TextLoad(3), 0, string.Empty);
		}else{
			// -------- DB ---------------
			getDB = OwlDataAssetManager.Instance.FindData("db_collection_reward", "save_slot", collectionRewardId )[0];

			GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().ShowLoading();
			GetCollectionReward();
		}
	}

	/// <summary>
	/// Maps the table's check_type codes to the server's condition types: 0, 1 and 2 become 3, 4
	/// and 5. Anything else, including the seed types 4 and 5, becomes 0.
	/// </summary>
	private string TransformMandType(string a_mand_type){
		switch (a_mand_type){
			case "0" :
				return "3";
			case "1" :
				return "4";
			case "2" :
				return "5";
			default:
				return "0";
		}
	}
	
	public void GetCollectionReward(){
		string url = Memory.Instance.serverUrl + "/ajax_CompleteCollectQuest.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{"uuid", Memory.Instance.uuid},
			{"user_key", Memory.Instance.userkey},
			{"collect_quest_id", getDB["save_slot"]},
		};
		// Always sends all three condition slots. A slot marked "-" is sent as type, id and count
		// 0, so the server always gets the same set of fields.
		for(int i = 1 ; i <= 3 ; ++i){
			if(getDB[ string.Format("check_type{0}", i) ] == "-"){
				param.Add( string.Format("condition_{0}_type", i) , "0" );
				param.Add( string.Format("condition_{0}_id", i) , "0" );
				param.Add( string.Format("condition_{0}_count", i) , "0" );
			}else{
				param.Add( string.Format("condition_{0}_type", i) , TransformMandType(getDB[ string.Format("check_type{0}", i) ]) );
				param.Add( string.Format("condition_{0}_id", i) , getDB[ string.Format("check_id{0}", i) ] );
				param.Add( string.Format("condition_{0}_count", i) , getDB[ string.Format("check_cnt{0}", i) ] );
			}
		}
		param.Add("reward_item_type", getDB["reward_type"] );
		param.Add("reward_item_id", getDB["reward_id"] );
		param.Add("reward_item_count", getDB["reward_value"] );
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestCompleteCollectQuestResponse> ( url , param , GetCollectionRewardResult , Fail_Connect );
	}
	
	/// <summary>
	/// Also runs when the server answers with a nonzero result. It closes the reward panel, found
	/// by its clone name.
	/// </summary>
	private void Fail_Connect(int result, string message){

		Debug.Log(result);
		Debug.Log(message);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		GameObject.Find("CollectionReward_Panel(Clone)").GetComponent<CollectionReward_Panel>().CloseWin();
	}
		
	private void GetCollectionRewardResult(RequestCompleteCollectQuestResponse result){	//멘드 컬렉션 보상 얻기 결과
		// Only result 0 counts as success; any other code goes to Fail_Connect.
		if(result.result==0){
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();		
			// Each reward type updates its own store and opens its own popup. Types 3 to 5 store
			// mandrake counts in groups 0 to 2, the reverse of TransformMandType. An unknown type
			// changes nothing but still marks the slot claimed.
			switch(result.rewardItemType)
			{
				case 0:
					GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(397),msystem.TextLoad(3),0,string.Empty);
					break;
				case 1:
					msystem.ChangeUserData(result.rewardItemID,result.rewardItemCount,true);
					GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("1" , result.rewardItemID.ToString() , result.rewardItemCount.ToString());
					break;
				case 2:
					msystem.ChangeItemCount(result.rewardItemID, true, result.rewardItemCount);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("2" , result.rewardItemID.ToString() , result.rewardItemCount.ToString());
					break;
				case 3:
					msystem.SaveMandrakeCount(0 , result.rewardItemID, result.rewardItemCount);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake" , result.rewardItemID.ToString() , "0");
					break;
				case 4:
					msystem.SaveMandrakeCount(1 , result.rewardItemID, result.rewardItemCount);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake" , result.rewardItemID.ToString() , "1");
					break;
				case 5:
					msystem.SaveMandrakeCount(2 , result.rewardItemID, result.rewardItemCount);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake" , result.rewardItemID.ToString() , "2");
					break;
				case 6:
					Memory.Instance.MaterialData.Inc(result.rewardItemID, result.rewardItemCount);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("material" , result.rewardItemID.ToString() , result.rewardItemCount.ToString());
					break;
				case 7:
					msystem.SaveTamhumData(result.rewardItemID);
					GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(106),msystem.TextLoad(3),0,string.Empty);
					break;
				case 8:
					GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(106),msystem.TextLoad(3),0,string.Empty);
					break;
				case 9:
					msystem.SaveSeedShopData(result.rewardItemID);
					GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("9" , result.rewardItemID.ToString() , result.rewardItemCount.ToString());
					break;
				default:
					break;
			}
			// Quest ids start at 1 and the array at 0, so quest 3 sets index 2.
			Memory.Instance.LoadCollectionReward[result.collectQuestID-1] = true;
			m_DelResult();
		}
		else{
			Fail_Connect(result.result, "isSuccess Fail");
		}
	}

}
