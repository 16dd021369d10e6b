/*
 * A collection-book slot. When its touched flag is set, it plays a sound and then either sends its
 * item id to a caller and closes the window, or opens a detail panel chosen by item_type. The list
 * that owns the slots fills in its fields for each row.
 */
using UnityEngine;
using OwlDataManager = OwlDataAssetComponent.OwlDataAssetManager; 

public class CollectionBook_Icon : MonoBehaviour {
	 
	//============================================================================
	// Declare
	//============================================================================
	public int item_id;
	public int mandrake_id;
	public int mandrake_type;
	public string item_type;
	public bool touched;
	
	public GameObject return_object;
	public string return_sendmsg;
	public GameObject close_win;
	
	
	//============================================================================
	// Functions
	//============================================================================
    void Awake()
    {
        // UIButtonMessage 의 대상을 이 오브젝트로 지정한다.
        UIButtonMessage buttonMessage = this.GetComponent<UIButtonMessage>();
		// Makes button messages go to this slot object so its own methods receive them. If there
		// is no UIButtonMessage, nothing changes.
		if (null != buttonMessage) buttonMessage.target = this.gameObject;
    }

	private void ShowDetail(){
		if(touched){
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);
			// A caller-supplied target and message name put the slot into picker mode. That mode
			// takes priority over opening a detail panel.
			if(return_object!=null && return_sendmsg!=null){
				Confirm();
			}else{
				// An item_type matching none of these cases does nothing beyond the sound already
				// played.
				switch(item_type){
					case "mand":
							GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_DetailMandrakePanel(mandrake_type,mandrake_id);
						break;
					case "illust":
							GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_DetailIllustPanel(item_id.ToString(),false);
						break;
					case "story":
							GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_StoryPanel(item_id,0,false);
						break;
				}
			}
		}
	}
	
	private void Confirm(){
		// The id is sent as a string, and DontRequireReceiver avoids an error if the target has no
		// such method.
		return_object.SendMessage(return_sendmsg, item_id.ToString(), SendMessageOptions.DontRequireReceiver);
		// close_win must carry a PlayMakerFSM. The illust list sets it to its own window object.
		close_win.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
}
