/*
 * Shows a one-button message window and runs an action when it closes. The three Show methods
 * differ only in the sound effect they play, and ShowWin_returnFunc also stores a receiver object.
 * ViewWin stores the action type and a string argument. CloseWin uses that string, according to
 * the type, as a scene name, a URL, a menu id or a message name.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class alertWin : MonoBehaviour {

	public GameObject Label_Btn;
	public GameObject Label_Content;

	GameObject GetSendObject;

	/// <summary>
	/// Action run by CloseWin: 0 only closes, 1 loads a scene, 2 opens a link, 3 opens a main menu,
	/// 4 quits or unloads the app, and 5 sends a message; any other value only closes.
	/// </summary>
	int set_type;
	/// <summary>
	/// Its meaning depends on set_type, as listed for that field.
	/// </summary>
	string set_url;

	void Start(){
		msystem.Font_Reset(this.gameObject);
	}

	public void ShowWin(string caption,string btn_str,int type,string link_url){
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>()
			.PlaySE_ID(0);

		ViewWin (caption,btn_str, type,link_url);
	}

	public void ShowMsg(string caption,string btn_str,int type,string link_url){
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>()
			.PlaySE_ID(7);

		ViewWin (caption,btn_str, type,link_url);
	}

	public void ShowText(string caption,string btn_str,int type,string link_url){
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>()
			.PlaySE_ID(9);

		ViewWin (caption,btn_str, type,link_url);
	}

	public void ShowWin_returnFunc(string caption,string btn_str,int type,string link_url,GameObject obj){
		GetSendObject = obj;
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>()
			.PlaySE_ID(0);

		ViewWin (caption,btn_str, type,link_url);
	}
		
	void ViewWin(string caption,string btn_str,int type,string link_url){

		set_type = type;
		set_url = link_url;

		Label_Content.GetComponent<UILabel>().text = caption;
		Label_Btn.GetComponent<UILabel>().text = btn_str;

		GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	public void CloseWin(){
		GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");

		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>()
			.PlaySE_ID(1);

		switch (set_type) {
			//---------場景轉換相關--------
		case 0: 
			GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");
			break;
		case 1:
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			SceneManager.LoadScene(set_url);

			break;
			//---------連結相關------------
		case 2:
			Application.OpenURL (set_url);
			break;
			//---------app相關--------
		case 3:
			GameObject.Find ("main_bottom").GetComponent<Menu_Bottom> ().ShowMainMenu(set_url, false);
			break;
		case 4:
			if (Application.platform == RuntimePlatform.Android) {
				Application.Quit ();
			} else {
				Application.Unload ();
			}
			break;
		case 5:
			// Type 5 uses the object stored by ShowWin_returnFunc, so it needs that entry point
			// rather than the other Show methods.
			GetSendObject.SendMessage (set_url,SendMessageOptions.DontRequireReceiver);
			break;
		}

		// Tells the broker the box is closed after every type, including scene loads and quits.
		MessageBoxBroker.GetInstance ().SetMessageBoxClosed ();
	}
		
	void ResetBackbutton(){
		// Clears the shared back-button flag held in Memory.
		Memory.Instance.BackButton = false;
	}
}
