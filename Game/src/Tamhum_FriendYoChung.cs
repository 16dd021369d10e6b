/*
 * Plays the go sound effect, then passes this component's select_chara_no to main_panel's
 * RequestFriend.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Tamhum_FriendYoChung : MonoBehaviour {
	public Tamhum_Gogo main_panel;
	public string select_chara_no;

	void RequestFriend()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID((int)se_list.go);
		main_panel.RequestFriend(select_chara_no);
	}
}
