/*
 * Handles a tap on one condition slot of a collection row. Seed conditions (types 4 and 5) show
 * their prepared text in a message, and other types open the mandrake info view with their type,
 * id and owned-count text.
 */
using UnityEngine;

public class CollectionReward_Slot : MonoBehaviour {

	// ======================== 선언 ========================

	public string mand_type, mand_id, string_info1;
	
	private void ShowDetail(){
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		Debug.Log("CollectionReward_Slot.ShowDetail() : OnClick!");

		if(mand_type=="4" || mand_type=="5")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().ViewMsg( string_info1 ,msystem.TextLoad(3),0,string.Empty);
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().MandrakeInfo( mand_type , mand_id, string_info1);
		}
	}

}
