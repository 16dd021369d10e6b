/*
 * Handles the buttons on one friend row. Each handler plays click sound 2, finds the currently
 * spawned panel by its clone name, and forwards this slot's friend_key or its other fields to it.
 * The public fields are filled in by whoever builds the row, and handlers read them only when
 * clicked, so they must be set before the row is interactive. Deletion takes two steps:
 * DeleteFriend opens a confirm dialog that calls back into ConfirmDeleteFriend or CancelConfirm on
 * this object.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Friend_Slot : MonoBehaviour {

	public string friend_key;
	public string friend_avata;
	public string reduce_time;
	public string friend_choochun;

	public  string friend_illust;

	void EditMyInfo(){
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FriendEdit_Panel();
	}

	void PresentSend(){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("Friend_List(Clone)").GetComponent<Friend_Present>().PresentSend(friend_key);
	}


	void PresentTake(){

		// Blocks taking a gift when one more watering pot would pass the friend limit. With a
		// limit of 10, holding 10 gives 11 > 10 and shows the alert, while holding 9 is allowed.
		// The alert path plays no click sound.
		if((msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID)+1) > msystem.SettingLoad("water_limit_from_friend").ToInt() ){
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(145),msystem.TextLoad(3),0,string.Empty);
		}
		else{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_Present>().PresentTake(friend_key);
		}
	}

	void DeleteFriend(){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		// The callback names are passed as strings together with this gameObject, so they must
		// match the method names below exactly.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(292),msystem.TextLoad(3),this.gameObject,"ConfirmDeleteFriend","CancelConfirm",0f);
	}

	void ConfirmDeleteFriend(){

		GameObject.Find("Friend_List(Clone)").GetComponent<Friend_Delete>().RemoveFriend(friend_key);
	}

	/// <summary>
	/// Left empty on purpose, because it is the cancel target named in DeleteFriend.
	/// </summary>
	void CancelConfirm(){

	}

	void FriendKudasai(){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("Friend_Find(Clone)").GetComponent<Friend_Find>().FriendKudasai(friend_key);
	}

	void RequestAccept(){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("Friend_Request(Clone)").GetComponent<Friend_Request>().ConfirmFriendYes(friend_key);
	}

	void RequestRemove(){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("Friend_Request(Clone)").GetComponent<Friend_Request>().AcceptFriend_CANCEL(friend_key);
	}

	void Select_Slot(GameObject check_value){
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		// A checked toggle adds the friend with avatar, reduce_time and friend_choochun, while
		// unchecking removes the friend by key only.
		if(check_value.GetComponent<UIToggle>().value==true){
			GameObject.Find("Select_Friend(Clone)").GetComponent<System_SelectFriend>().AddFriend(friend_key,friend_avata,reduce_time,friend_choochun);
		}
		else{
			
			GameObject.Find("Select_Friend(Clone)").GetComponent<System_SelectFriend>().RemoveFriend(friend_key);
		}
	}

	void ShowFriendAvataInfo(){
		GameObject.Find("mainControl").GetComponent<Main_Control>().FriendAvataInfo(friend_avata,"mand");
	}

	void ShowFriendIllustInfo(){
		GameObject.Find("mainControl").GetComponent<Main_Control>().FriendAvataInfo(friend_illust,"illust");
	}
}
