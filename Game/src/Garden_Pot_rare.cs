/*
 * Drives the rare-mandrake purchase part of a seed's info window. SettingSeedInfo keeps the seed
 * group's rare rows whose get field is not "0". It then computes a button state with
 * SetRareButtonState and shows the matching buttons or message. GetRareMandrake acts on that
 * stored state: it shows messages for states 2 and 3 and a star-priced confirm for state 5.
 * Confirming sends a purchase request. On a zero result the mandrake is recorded locally, stars
 * are updated and the window closes; any other outcome raises the failure alert.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_Pot_rare : MonoBehaviour {
	
	private Dictionary<string,string> SeedDB;
	/// <summary>
	/// Kept rare rows, renumbered from 0 without gaps, so GetRareMandrakeId can walk them by index
	/// in list order.
	/// </summary>
	private Dictionary<int,Dictionary<string,string>> MandDB;
	/// <summary>
	/// Last result of SetRareButtonState (1 to 5); GetRareMandrake branches on it, so
	/// SettingSeedInfo must run first.
	/// </summary>
	private int Check_button_state = 0;
	
	public UILabel Object_Disable_Text;
	public GameObject[] Object_Button_Group = new GameObject[2] {null, null};
	public GameObject Object_Button;
	public tk2dBaseSprite Object_Button_BG;


	public void SettingSeedInfo(Dictionary<string,string> a_seedDB, string a_shinsundo)
	{
		msystem.Font_Reset (this.gameObject);
		
		SeedDB = a_seedDB;

		
		Dictionary<int, Dictionary<string, string>> FindData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mand_list_rare","group",SeedDB["item_id"]);
		MandDB = new Dictionary<int, Dictionary<string, string>> ();
		
		// jj counts kept rows so MandDB keys stay contiguous; e.g. rows whose get values are 1, 0,
		// 1 become keys 0 and 1.
		int jj = 0;
		for (int i = 0; i < FindData.Count; i++) {
			if(FindData[i]["get"]!="0")
			{
				MandDB.Add(jj,FindData[i]);
				jj++;
			}
		}
		
		Check_button_state = SetRareButtonState (a_shinsundo);
		
		Object_Disable_Text.gameObject.SetActive (false);
		
		// The seed type decides which open setting chooses between group 0 and group 1; any other
		// value leaves both groups as they were.
		if (a_shinsundo == "0") {
			//일반딸기일때
			if(msystem.SettingLoad("get_rare_system_open") == "0")
			{
				Object_Button_Group[0].SetActive (false);
				Object_Button_Group[1].SetActive (true);
			}
			else
			{
				Object_Button_Group[0].SetActive (true);
				Object_Button_Group[1].SetActive (false);
			}
		}
		else if(a_shinsundo == "1")
		{
			//신성도 딸기일때
			if(msystem.SettingLoad("get_rare_system_open_sinsundo") == "0")
			{
				Object_Button_Group[0].SetActive (false);
				Object_Button_Group[1].SetActive (true);
			}
			else
			{
				Object_Button_Group[0].SetActive (true);
				Object_Button_Group[1].SetActive (false);
			}
		}
		
		
		// Runs after the seed-type choice, so state 1 overrides it and forces group 1; states 2
		// and 3 keep the button visible but greyed so a press can show the reason.
		switch (Check_button_state) {
		case 1:
			//획득할 수있는 만드라고라가 없는경우
			Object_Disable_Text.gameObject.SetActive (true);
			Object_Disable_Text.text = msystem.TextLoad (415);
			Object_Button_Group[0].SetActive (false);
			Object_Button_Group[1].SetActive (true);
			break;
		case 2:
			//전제조건 도감 미완성
			Object_Button.SetActive (true);
			Object_Button_BG.SetSprite ("UI_Btn_disable");
			break;
		case 3:
			//전제조건 도감의 숫자가 부족함.
			Object_Button.SetActive (true);
			Object_Button_BG.SetSprite ("UI_Btn_disable");
			break;
		case 4:
			//보유한 도감이 모두 100% 완성임
			Object_Disable_Text.gameObject.SetActive (true);
			Object_Disable_Text.text = msystem.TextLoad (416);
			Object_Button.SetActive (false);
			break;
		case 5:
			Object_Button.SetActive (true);
			Object_Button_BG.SetSprite ("UI_Btn_normal");
			break;
		}
		
	}
	/// <summary>
	/// Checks run in priority order and the first failure wins: no rare count, an unmastered
	/// required mandrake, too few required mandrakes owned, then no rare left unowned.
	/// </summary>
	private int SetRareButtonState(string seedtype) {
		//3 = 전제조건 도감의 숫자가 부족함.
		//2 = 전제조건 도감 미완성
		//1 = 획득할 수있는 만드라고라가 없는경우
		//4 = 보유한 도감이 모두 100% 완성임
		//5 = activate

		
		if (SeedDB ["rare_count"] == "0") {
			return 1;
		}
		
		for (int i = 1; i <= 3; i++) {
			int check_mand_id = SeedDB["mid_"+i].ToInt();
			if(check_mand_id != 0)
			{
				//일반만드라고라체크
				if(!msystem.GetMandMasterCheck (check_mand_id))
				{
					return 2;
				}
			}
		}
		
		// For example rare_count 5 with 2 and 1 owned of two required ids gives 3, which is less
		// than 5, so the state is 3.
		if (GetCheckMandrakeCount () < SeedDB ["rare_count"].ToInt ()) {
			return 3;
		}
		
		if (GetRareMandrakeId () == "0") {
			return 4;
		}
		
		return 5;
	}
	
	private int GetCheckMandrakeCount() {

		int mand_count = 0;
		// Sums owned counts of type 0 for up to three mid_N ids, skipping ids of 0.
		for (int i = 1; i <= 3; i++) {
			int check_mand_id = SeedDB["mid_"+i].ToInt();
			if(check_mand_id != 0)
			{
				//일반만드라고라체크
				mand_count += msystem.GetMandCount (0, check_mand_id);
			}
		}
		return mand_count;
	}
	
	private void GetRareMandrake() {
		switch (Check_button_state) {
		case 2:
			GameObject.Find ("mainControl").GetComponent<Main_Control>().ViewMsg(msystem.TextLoad(411),msystem.TextLoad(3),0,"");
			break;
		case 3:
			GameObject.Find ("mainControl").GetComponent<Main_Control>().ViewMsg(string.Format(msystem.TextLoad(412),SeedDB["rare_count"], GetCheckMandrakeCount()),msystem.TextLoad(3),0,"");
			break;
		case 5:
			
			List<string> setPriceList = new List<string>();
			// The first entry is the price type "2" and the second the star cost; ConfirmMoney
			// passes this list to ConfirmGetRareMandrake, which reads index 1 as use_star.
			setPriceList.Add("2");
			setPriceList.Add(msystem.SettingLoad("get_rare_system_price"));

			GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(setPriceList,msystem.TextLoad(413),msystem.TextLoad(3),this.gameObject,"ConfirmGetRareMandrake", "CancelGetRareMandrake");
			break;
		}
	}
	
	private void CancelGetRareMandrake() {
		Debug.Log ("Canceled.");
	}
	
	private string GetRareMandrakeId() {
		// Returns the first rare id in MandDB order with zero owned; "0" means all are owned,
		// which SetRareButtonState maps to state 4.
		for (int i = 0; i < MandDB.Count; i++) {
			if(msystem.GetMandCount(1, MandDB[i]["id"].ToInt()) == 0)
			{
				return MandDB[i]["id"];
			}
		}
		
		return "0";
	}
	
	private void ConfirmGetRareMandrake(List<string> setPriceList) {
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		string setRareMandrakeId = GetRareMandrakeId();
		
		Debug.Log ("GetRareMandrake "+setRareMandrakeId);
		
		string set_server_url;
		set_server_url = Memory.Instance.serverUrl + "/ajax_IncMandrakeForCurrency.aspx";

		Dictionary<string,string> set_data = new Dictionary<string,string>();
		set_data.Add("user_key", Memory.Instance.userkey);
		set_data.Add("uuid", Memory.Instance.uuid);
		set_data.Add("mandrake_type", "1");
		set_data.Add("mandrake_table_key", msystem.GetMandrakeTableKey(1, setRareMandrakeId.ToInt()));
		set_data.Add("mandrake_id", setRareMandrakeId);
		// Only stars are charged; the current money and star values come from LoadUserData indices
		// 1 and 2.
		set_data.Add("use_money", "0");
		set_data.Add("use_star", setPriceList[1]);
		set_data.Add("current_money", msystem.LoadUserData()[1].ToString());
		set_data.Add("current_star", msystem.LoadUserData()[2].ToString());
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<IncMandrakeCurrencyResult>(
			set_server_url, 
			set_data,
			this.GetMandrakeBBOPKI
			,Fail_Connect
			);
	}
	
	private void Fail_Connect(int result, string message) {
		GameObject.Find ("mainControl").GetComponent<Main_Control>().CloseLoading();
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38),msystem.TextLoad(3),0,"");
	}
	
	private void GetMandrakeBBOPKI(IncMandrakeCurrencyResult result) {
		if (result.result == 0) {
			
			GameObject.Find ("mainControl").GetComponent<Main_Control>().CloseLoading();
			
			Dictionary<string, int> find_item = new Dictionary<string, int>();
			find_item.Add("mand_type",1);
			find_item.Add("mand_id",result.mandrake_id);
			find_item.Add("info_type",0);
			GameObject.Find ("mainControl").GetComponent<Main_Control>().CheckNewFind.Push(find_item);
			
			// Records one new rare mandrake locally, applies use_star to user data index 2, then
			// refreshes the top bar so the shown stars match.
			msystem.SaveMandrakeCount(1, result.mandrake_id, 1);
			
			msystem.ChangeUserData(2,result.use_star,false);
			GameObject.Find ("main_top").GetComponent<Menu_Top> ().ShowUserInfo ();
			
			this.GetComponent<Garden_Pot_info>().CloseWin ();
		}
		else {
			// A nonzero result goes through the same alert path as a connection failure.
			Fail_Connect(0, "error");
		}
	}
}
