/*
 * Stores a target, method name and tutorial id, and TouchedFocus later forwards the id there and
 * destroys itself.
 */
using UnityEngine;

public class Tutorial_Focus : MonoBehaviour {
	private string get_send_tuto_id;
	private string get_send_msg;
	private GameObject get_send_obj;
	
	public void ShowFocus(GameObject send_obj, string send_msg,  string send_tuto_id)
	{
		get_send_msg = send_msg;
		get_send_obj = send_obj;
		get_send_tuto_id = send_tuto_id;
	}
	
	private void TouchedFocus()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// A target that lacks the method raises no error.
		get_send_obj.SendMessage(get_send_msg, get_send_tuto_id, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
