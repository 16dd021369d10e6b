/*
 * Hides this garden background edit button when its setting is "0" or review mode is on; pressing
 * it plays a sound, calls CloseAllWin, then opens the background changer.
 */
using UnityEngine;

public class GardenBG_EditBtn : MonoBehaviour {
	void Start()
	{
		if(msystem.SettingLoad("GardenBGChange_System") == "0" || Memory.Instance.ReviewMode)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
	}
	
	private void ChangeGardenBG()
	{
		
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().CloseAllWin();
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GardenBG_Change();
		
		
	}
}
