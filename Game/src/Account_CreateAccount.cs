/*
 * Collects the fields of an account-registration form, checks them in a fixed order and, once the
 * player confirms, either posts them to the server or hands them to a title-screen object.
 * ShowWindow opens the panel and stores an optional target. RegistAccount copies every UIInput
 * into its private string, stops at the first failing check with an alert, and otherwise asks
 * Main_Control for a confirmation whose yes-callback leads to CreateUserData. New_Start picks the
 * path: false sends a request whose reply arrives in CreateAccount, and true passes the data to
 * titl_nickname on the stored target and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Account_CreateAccount : MonoBehaviour
{
	/// <summary>
	/// When true, CreateUserData sends nothing and needs ShowWindow to have been given a target
	/// that carries titl_nickname.
	/// </summary>
	public bool New_Start;

	private GameObject title_CreateAccount;

	public UIInput input_userid;
	public UIInput input_resetpw1;
	public UIInput input_resetpw2;
	public UIInput input_question;
	public UIInput input_answer;
	public UIInput input_answer2;

	/// <summary>
	/// Snapshots of the six inputs, filled by the TypeInput methods and read by the checks and by
	/// CreateUserData.
	/// </summary>
	private string get_userid;
	private string get_reserpw1;
	private string get_reserpw2;
	private string get_question;
	private string get_answer;
	private string get_answer2;


	/// <summary>
	/// a_target is read only on the New_Start path and is stored even when null.
	/// </summary>
	public void ShowWindow(GameObject a_target = null)
	{
		msystem.Font_Reset(gameObject);

		title_CreateAccount = a_target;

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Each TypeInput method copies one field's current text, and RegistAccount calls all six so
	/// the checks never see stale values.
	/// </summary>
	public void TypeInputUserID()
	{
		get_userid = input_userid.GetComponent<UIInput>().value;
	}
	public void TypeInputResetPass1()
	{
		get_reserpw1 = input_resetpw1.GetComponent<UIInput>().value;
	}
	public void TypeInputResetPass2()
	{
		get_reserpw2 = input_resetpw2.GetComponent<UIInput>().value;
	}
	public void TypeInputQuestion()
	{
		get_question = input_question.GetComponent<UIInput>().value;

	}
	public void TypeInputAnswer()
	{
		get_answer = input_answer.GetComponent<UIInput>().value;
	}

	public void TypeInputAnswer2()
	{
		get_answer2 = input_answer2.GetComponent<UIInput>().value;
	}

	void RegistAccount()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

		TypeInputUserID();
		TypeInputResetPass1();
		TypeInputResetPass2();
		TypeInputQuestion();
		TypeInputAnswer();
		TypeInputAnswer2();

		// The first failure shows an alert and returns. An empty id and one shorter than 4 share
		// one message, so "abc" (length 3) gets the same alert as an empty id.
		if(string.IsNullOrEmpty(get_userid))
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(193), msystem.TextLoad(3));
			return;
		}

		if(get_userid.Length<4)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(193), msystem.TextLoad(3));
			return;
		}

		// The id gets no extra allowed characters here, and it must also pass IsCheckEnglish.
		if(msystem.IsEnableString(get_userid, "") == false)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(196), msystem.TextLoad(3));
			return;
		}

		if(msystem.IsCheckEnglish(get_userid, "") == false)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(339), msystem.TextLoad(3));
			return;
		}
		//============================
		// reset pass
		//============================
		if(string.IsNullOrEmpty(get_reserpw1))
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}

		if(get_reserpw1.Length<4)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}

		// Unlike the id check, "!@#$%^&*" is passed as extra characters for the password.
		if(msystem.IsEnableString(get_reserpw1, "!@#$%^&*") == false)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(195), msystem.TextLoad(3));
			return;
		}

		// Only the first password field is validated, and the second must equal it exactly.
		if(get_reserpw1 != get_reserpw2)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(208), msystem.TextLoad(3));
			return;
		}
		//============================
		// question
		//============================
		if(string.IsNullOrEmpty(get_question))
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(209), msystem.TextLoad(3));
			return;
		}

		if(string.IsNullOrEmpty(get_answer))
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(258), msystem.TextLoad(3));
			return;
		}

		// The question only has to be non-empty, while the answer must be non-empty and typed
		// identically twice.
		if(get_answer != get_answer2)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(324), msystem.TextLoad(3));
			return;
		}

		// The summary shows the id and question but only the lengths of the password and answer.
		// Confirm receives this object and the names CreateUserDataYes and CreateUserDataNo as
		// strings, so those methods must keep these names.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(
			string.Format(msystem.TextLoad(327), get_userid, get_reserpw1.Length, get_question, get_answer.Length),
			msystem.TextLoad(3), gameObject, "CreateUserDataYes", "CreateUserDataNo");

		
	}

	void CreateUserDataYes()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		CreateUserData();
	}

	void CreateUserDataNo()
	{
	}

	/// <summary>
	/// Password and answer both go through scr_PasswordEnc.GetEncPassword, while the question is
	/// only URL-escaped. "type" is fixed to "2", the same value stored in Memory.Instance.Account
	/// on success.
	/// </summary>
	void CreateUserData()
	{
		Dictionary<string, string> dic_value = new Dictionary<string, string>();

		dic_value.Add("id", get_userid);
		dic_value.Add("type", "2");
		dic_value.Add("uuid", Memory.Instance.uuid);
		dic_value.Add("user_key", Memory.Instance.userkey);
		dic_value.Add("Password", scr_PasswordEnc.GetEncPassword(get_reserpw1));
		dic_value.Add("Question", WWW.EscapeURL(get_question));
		dic_value.Add("Answer", scr_PasswordEnc.GetEncPassword(get_answer));
		
		if (New_Start == false)
		{
			string putUrl = Memory.Instance.serverUrl + "/ajax_RegistAccount.aspx";
			UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(putUrl, dic_value, CreateAccount);
		}
		else
		{
			// The dictionary is handed over without being sent, and title_CreateAccount must be
			// non-null here.
			title_CreateAccount.GetComponent<titl_nickname>().SetNewAccountInfo(dic_value);			
			
			CloseWin();
		}
	}

	/// <summary>
	/// The loading indicator is closed for every result. 0 stores the id, sets Account to 2,
	/// refreshes the menu and closes the window. 500 and any other code show different alerts and
	/// leave the window open.
	/// </summary>
	void CreateAccount(int result, string message)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		if(result==0)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(212), msystem.TextLoad(3));

			Memory.Instance.userid = get_userid;
			Memory.Instance.Account = 2;

			GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().ShowMenu();

			CloseWin();
		}
		else if(result==500)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(210), msystem.TextLoad(3));
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(211), msystem.TextLoad(3));
		}
	}
}
