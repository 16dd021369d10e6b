/*
 * Creates and positions the game's popup windows from prefab fields: alerts, confirms, input
 * boxes, notifications, info panels, the loading indicator, tutorials and the screenshot overlay.
 * Each public method instantiates one prefab and passes its arguments to a script on the new
 * object. Most methods store the new window in one of Memory.Instance's UI_Layer fields, chiefly
 * UI_Layer_3, which overwrites the previous reference without destroying that window. Alert,
 * Alert_Obj and MsgBox do not open at once; they queue a closure on MessageBoxBroker, which opens
 * them one at a time. Update separately drains a stack of pending new-find notices while the first
 * menu is selected.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Main_Control : MonoBehaviour {
	public enum ALERT_MODE { OK = 0, YES_NO = 5 }
	public GameObject panel_alert;
	public GameObject panel_confirm;
	public GameObject panel_confirm_2;
	public GameObject panel_confirm_money;
	public GameObject panel_loading;
	public GameObject panel_serverstate;
	public GameObject panel_textwin;
	public GameObject panel_selectfriend;
	public GameObject panel_open_pot;
	public GameObject panel_notification;	
	public GameObject panel_notification2;	
	public GameObject panel_inputwin;
	public GameObject panel_game_exit;
	public GameObject panel_tutorial;
	public GameObject panel_friendAvataInfo;
	public GameObject panel_mandrakeInfo;
	public GameObject panel_CollectionRewardInfo;
	public GameObject event_focus;
	public GameObject sns_screenshot;
	private string snsScreenShotGameObjectName;

	private GameObject set_alert;
	private GameObject set_loading;
	private GameObject set_serverstate;
	private GameObject set_eventfocus;
	private GameObject confirm_win;
	private GameObject set_textwin;
	
	public bool Show_New_Info = false;

	/// <summary>
	/// Pending new-find notices, consumed by Update; each dictionary must hold the keys
	/// "mand_type", "mand_id" and "info_type", or the indexers in Update throw
	/// KeyNotFoundException.
	/// </summary>
	public Stack < Dictionary < string , int > > CheckNewFind = new Stack < Dictionary < string , int > >();

	public Stack<GameObject> OpenWindow = new Stack<GameObject>();

	private void Update(){
	
		// All three conditions must hold, so notices wait while another menu is selected or while
		// one is already showing.
		if (Memory.Instance.SetMenu == "menu1" && CheckNewFind.Count > 0 && !Show_New_Info){

			// Stack order is last in, first out: if A then B are pushed, B is shown first.
			Dictionary<string , int> newFindData = CheckNewFind.Pop();

			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFind(newFindData["mand_type"],newFindData["mand_id"],newFindData["info_type"]);
			
			// Nothing in this class sets the flag back to false, so no further notice is popped
			// until other code clears Show_New_Info.
			Show_New_Info = true;
			
		}
	}

	
	public void ShowLoading()
	{
		// Keeps a single loading panel: repeated calls while one exists create nothing new.
		if (set_loading == null) {
			Debug.Log ("@@@   @@@   @@@   ShowLoading()");
			set_loading = (GameObject)Instantiate (panel_loading, new Vector3 (2000, 2000, -350), Quaternion.identity);
			
		}
		
			
	}
	public void CloseLoading()
	{
		// After Destroy, Unity's overloaded equality makes set_loading compare equal to null, so a
		// later ShowLoading creates a fresh panel.
		if (set_loading != null) {
			Debug.Log ("@@@   @@@   @@@   CloseLoading()");
			Destroy (set_loading);
		}
		
	}
	
	public void ShowEventFocus( GameObject a_parent, Vector3 gen_pos, float x , float y ,float z)
	{
		// Removes any earlier focus marker first, so at most one exists through set_eventfocus.
		CloseEventFocus ();
		// Offsets are added to the given position plus 2000 on x and y, e.g. gen_pos (10,20,5)
		// with x=1, y=2, z=3 gives (2011,2022,8).
		gen_pos.x = gen_pos.x + x + 2000;
		gen_pos.y = gen_pos.y + y + 2000;
		gen_pos.z = gen_pos.z + z;
		set_eventfocus = (GameObject)Instantiate (event_focus, gen_pos, Quaternion.identity);
		// Assigning transform.parent keeps the world position computed above, so the marker then
		// moves with a_parent.
		set_eventfocus.transform.parent = a_parent.transform;
		
	}
	public void CloseEventFocus()
	{
		if (set_eventfocus != null) 
			Destroy (set_eventfocus);
	}
	

	public void FriendAvataInfo(string a_avata_id, string a_type = "mand")
	{
		// 식물도감 일러스트 0번일 때는 하위 패널을 띄우지 않는다
		if (a_type == "illust")
		{
			// Only the "illust" type with id "0" returns early; id "0" with any other type still
			// opens the panel.
			if (a_avata_id == "0")
			{
				return;
			}
		}
		
		// This panel is placed at x and y 2000, while MandrakeInfo and RewardItemInfo below use
		// 0,0.
		Memory.Instance.UI_Layer_3 = (GameObject)Instantiate (panel_friendAvataInfo, new Vector3 (2000, 2000, -30), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo> ().ShowWin (a_avata_id, a_type);
	}	

	public void MandrakeInfo(string a_mand_type, string a_mand_id, string a_info1 = null)
	{
		Memory.Instance.UI_Layer_3 = (GameObject)Instantiate (panel_mandrakeInfo, new Vector3 (0, 0, -30), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo> ().ShowWinByMandId (a_mand_type, a_mand_id, a_info1);
		
	}

	public void RewardItemInfo(string a_type, string a_mand_id, string a_info1 = null)
	{
		Memory.Instance.UI_Layer_3 = (GameObject)Instantiate (panel_CollectionRewardInfo, new Vector3 (0, 0, -30), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo> ().ShowCollectionRewardInfo (a_type, a_mand_id, a_info1);
		
	}

	
	public void Notifi(string caption , float up_pos = 0f){
		
		// Unity names a prefab instance "<prefab name>(Clone)", so this removes the notification
		// left by an earlier call, leaving only one.
		if(GameObject.Find("Notification_Win(Clone)"))
			Destroy(GameObject.Find("Notification_Win(Clone)").gameObject);
		
		// Spawns at y 800; the FSM's set_pos variable below gives y 440 as its target, and up_pos
		// pulls both toward the camera on z.
		GameObject Popup = Instantiate(panel_notification, new Vector3(0,800,0-up_pos), Quaternion.identity) as GameObject; 
		
		
		Popup.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("set_pos").Value = new Vector3(0,440,0-up_pos);

		Popup.GetComponent<System_MiniAlert> ().ShowWin (caption);
		
	}
	
	public void Notifi_MSG(string caption , float up_pos = 0f) {
		
		GameObject Popup = Instantiate(panel_notification2, new Vector3(0,200,0), Quaternion.identity) as GameObject; 
		Popup.GetComponent<System_MiniAlert>().ShowWin(caption);		
				
	}			
	
	
	//Show Alert Window
	public void Alert(string caption , string btn_str , int type = 0 , string link_url = "" )
	{
		// The closure captures the arguments and runs on a later frame in MessageBoxBroker.Update,
		// so UI_Layer_3 is assigned then, not when Alert returns.
		MessageBoxBroker.GetInstance().SetMessageBoxShow(() =>
			{
				Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_alert, new Vector3 (0, 0, -400), Quaternion.identity);
				Memory.Instance.UI_Layer_3.GetComponent<alertWin> ().ShowWin (caption, btn_str, type, link_url);		
			});		
	}
	
	/// <summary>
	/// Alerts the object.
	/// </summary>
	/// <param name="caption">Caption.</param>
	/// <param name="btn_str">Button string.</param>
	/// <param name="send_obj">Send object.</param>
	/// <param name="type">Type.</param>
	/// <param name="link_url">Link URL.</param>
	public void Alert_Obj(string caption , string btn_str, GameObject send_obj, int type = 0 , string link_url = "" )
	{
		MessageBoxBroker.GetInstance().SetMessageBoxShow(() =>
			{
				Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_alert, new Vector3 (0, 0, -400), Quaternion.identity);
				Memory.Instance.UI_Layer_3.GetComponent<alertWin> ().ShowWin_returnFunc(caption, btn_str, type, link_url, send_obj);		
			});		
	}

	
	public void MsgBox(string caption , string btn_str , int type = 0 , string link_url = "")
	{
		MessageBoxBroker.GetInstance().SetMessageBoxShow(() =>
			{
				Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_alert, new Vector3 (0, 0, -400), Quaternion.identity);
				Memory.Instance.UI_Layer_3.GetComponent<alertWin> ().ShowMsg (caption, btn_str, type, link_url);		
			});		
	}
	public void ViewMsg(string caption , string btn_str , int type = 0 , string link_url = "")
	{
		
		// Unlike MsgBox, this opens immediately and bypasses the broker queue.
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_alert, new Vector3 (0, 0, -400), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<alertWin> ().ShowText (caption, btn_str, type, link_url);		
		
	}
	
	public void TextBox(string caption , string btn_str , int type = 0 , string link_url = "")
	{
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_textwin, new Vector3 (0, 0, -30), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<alertWin> ().ShowText (caption, btn_str, type, link_url);		
		
	}
	
	
	//Show Input Window
	public void InputWin(string title , string caption , string btn_str , GameObject send_obj , string m_name_confirm , string m_name_cancel , float up_pos = 0f)
	{
		
		// z is -30 minus up_pos, e.g. up_pos 10 gives z -40, so a larger up_pos places the window
		// nearer the camera than a default one.
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_inputwin, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_InputWindow> ().ShowInputWin (title , caption , btn_str, send_obj , m_name_confirm , m_name_cancel);	
		
	}	
	
	//Show Confirm Window
	public void Confirm(string caption , string btn_str , GameObject send_obj , string m_name_confirm , string m_name_cancel , float up_pos = 0f)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWin (caption, btn_str, send_obj, m_name_confirm, m_name_cancel);		
		
	}
	
	/// <summary>
	/// Overload without a cancel method name; it calls the four-argument ShowWin.
	/// </summary>
	public void Confirm(string caption , string btn_str , GameObject send_obj , string m_name_confirm , float up_pos = 0f)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWin (caption, btn_str, send_obj, m_name_confirm);		
		
	}
	
	public void ConfirmTypeTowBtn(string caption , string btn_str1, string btn_str2 , GameObject send_obj , string m_name_confirm1, string m_name_confirm2, string m_name_cancel , float up_pos = 0f)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm_2, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWinTypeTowBtn (caption, btn_str1, btn_str2, send_obj, m_name_confirm1, m_name_confirm2, m_name_cancel);		
		
	}

	public void CompConfirm(string caption , string btn_str , GameObject send_obj , string m_name_confirm , string m_name_cancel , float up_pos = 0f)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWin2 (caption, btn_str, send_obj, m_name_confirm, m_name_cancel);		
		
	}
	
	/// <summary>
	/// Has no up_pos, so the money confirm always sits at z -30.
	/// </summary>
	public void ConfirmMoney(List<string> price, string caption , string btn_str , GameObject send_obj , string m_name_confirm , string m_name_cancel)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm_money, new Vector3 (0, 0, -30), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowMoneyWin (price, caption, btn_str, send_obj, m_name_confirm, m_name_cancel);		
		
	}
	
	public void GameExit(string caption , string btn_str1, string btn_str2 , GameObject send_obj , string m_name_confirm1, string m_name_confirm2, string m_name_cancel , float up_pos = 0f)  {
		
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_game_exit, new Vector3 (0, 0, -30-up_pos), Quaternion.identity);
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWinTypeTowBtn (caption, btn_str1, btn_str2, send_obj, m_name_confirm1, m_name_confirm2, m_name_cancel);		
		
	}
	
	///// Open Pot
	public void OpenPot(string pot_id, GameObject send_obj, string m_name_confirm)  {
		
		// Pot windows use UI_Layer_1 at z 20, behind the UI_Layer_3 dialogs.
		Memory.Instance.UI_Layer_1  =(GameObject)Instantiate (panel_open_pot, new Vector3 (0, 0, 20), Quaternion.identity);
		Memory.Instance.UI_Layer_1.GetComponent<Garden_Pot_Open> ().ShowWin (pot_id, send_obj, m_name_confirm);		
		
	}
	
	public void GoShop( string caption , string btn_str , int shop_type )
	{
		
		//Show Confirm
		Memory.Instance.UI_Layer_3  =(GameObject)Instantiate (panel_confirm, new Vector3 (0, 0, -20), Quaternion.identity);
		// The confirm targets this object with the names of the private GoShopMove and Cancel
		// methods below.
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm> ().ShowWin (caption, btn_str, this.gameObject, "GoShopMove", "Cancel");
		
		// Maps shop_type to shop_cate: 0 and 2 give 0, 1 gives 1, 140 gives 2.
		switch (shop_type)
		{
			
			case 0:
				shop_cate = 0;	//Mandrake Shop
				break;
			case 1:
				shop_cate = 1;	//Tam Shop
				break;
			case 2:
				shop_cate = 0;	//Mandrake Shop
				break;
			case 140:
				shop_cate = 2;	//Pot Shop
				break;
			// Any other shop_type leaves shop_cate at its value from the previous call.
			default:
				break;
			
		}
		
		
		
	}
	
	
	private void Cancel(){
		Debug.Log("Cancel");
	}
	
	private void GoShopMove(){
		
		// UI_Layer_3 is destroyed only if it still refers to something; if another window replaced
		// it after GoShop, that window is the one closed.
		if(Memory.Instance.UI_Layer_3 !=null)
			Destroy(Memory.Instance.UI_Layer_3);
					
		// Reads shop_cate as set by the last GoShop call.
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Shop_Store(shop_cate);
		
	}
	
	
	
	/// <summary>
	/// Carries the category from GoShop to GoShopMove; NonSerialized keeps Unity from saving it.
	/// </summary>
	[NonSerialized] private int shop_cate = 0;
	
	
	//Select Friend
	public void SelectFriend(string sel_mand_group, string sel_tamhum_id, string sel_tamhum_time, GameObject target, int select_count, int osusume_count, string send_msg)
	{
		
		// Friend selection uses UI_Layer_2, so it does not replace the reference held in
		// UI_Layer_3.
		Memory.Instance.UI_Layer_2 = (GameObject)Instantiate (panel_selectfriend, new Vector3 (0, 0, 0), Quaternion.identity);
		Memory.Instance.UI_Layer_2.GetComponent<System_SelectFriend>().ShowSelectFriend(sel_mand_group, sel_tamhum_id, sel_tamhum_time, target, select_count, osusume_count, send_msg );
		
	}	
	

	public void Tutorial(int tuto_id, GameObject send_obj, string send_msg, int z_depth = 80)  {

		// The tutorial object is not stored in any Memory layer; it is reachable only through the
		// scene.
		GameObject tutoObj  = (GameObject)Instantiate (panel_tutorial, new Vector3 (0, 0, 0), Quaternion.identity);

		tutoObj.GetComponent<Tutorial_Main>().ShowWindow(tuto_id, send_obj, send_msg, z_depth);
		
	}
	

	public void ShowServerState( string url)
	{
		GameObject	 set_serverstate = (GameObject)Instantiate (panel_serverstate, new Vector3 (0, 0, -10), Quaternion.identity);
		set_serverstate.GetComponent<System_Server_State> ().ShowImage (url);
		
	}

	public void ShowSnsScreenShot(bool show)
	{
		if (show)
		{

			// The overlay is tracked by name rather than by reference, and a new one is created
			// when no name is recorded yet.
			if (string.IsNullOrEmpty(snsScreenShotGameObjectName))
			{
				GameObject instance = (GameObject)Instantiate(sns_screenshot);
				snsScreenShotGameObjectName = instance.name;
			}
			else
			{
				// GameObject.Find returns only active objects, so a destroyed or inactive overlay
				// leads to a new instance.
				GameObject ss = GameObject.Find(snsScreenShotGameObjectName);
				if (ss == null)
				{
					GameObject instance = (GameObject)Instantiate(sns_screenshot);
					snsScreenShotGameObjectName = instance.name;
				}
			}
		}
		else
		{
			// Hiding finds the overlay by the recorded name and destroys it if it is active; the
			// name is kept for the next show.
			GameObject ss = GameObject.Find(snsScreenShotGameObjectName);
			if (ss != null)
			{
				Destroy(ss);
			}
		}
		
	}

	public GameObject GetSnsScreenShotObject()
	{
		// Returns null when the overlay is not found, for example after ShowSnsScreenShot(false).
		return GameObject.Find(snsScreenShotGameObjectName);
	}
}
