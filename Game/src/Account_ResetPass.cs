/*
 * Walks a user through a three-panel password reset: enter an ID, answer the security question the
 * server supplies, then set a new password. Each step copies its UIInput text into private fields,
 * validates it locally, shows the loading overlay and posts a form to a server page. The success
 * callback then switches which step panel is active. The ID from step one stays in get_userid and
 * is sent again with the answer and the new password, and the uuid returned after a correct answer
 * is sent with the password change, so the steps must run in order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class Account_ResetPass : MonoBehaviour
{
	#region [Inspector Public]
	/// <summary>
	/// Only one of the three step panels is active at a time; ShowWindow and the two success
	/// callbacks always set all three together.
	/// </summary>
	public GameObject Step_1_Login;
	public GameObject Step_2_Answer;
	public GameObject Step_3_Reset;
	public UIInput input_userid;
	public UIInput input_userpw;
	public UIInput input_answer;
	public UIInput input_resetpw1;
	public UIInput input_resetpw2;
	public UILabel label_question;
	#endregion

	#region [Private variable]
	private string get_userid;
	private string get_userpw;
	private string get_answer;
	private string get_reserpw1;
	private string get_reserpw2;

	/// <summary>
	/// Null until CheckAnswer_Complete succeeds; it then holds the server's result_text, which
	/// ChangePassword sends.
	/// </summary>
	private string get_temp_uuid;
	#endregion


	#region [UI 열기 및 닫기]
	/// <summary>
	/// Always restarts the flow at the ID panel, hiding the answer and reset panels.
	/// </summary>
	public void ShowWindow()
	{
		msystem.Font_Reset(this.gameObject);

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

		this.Step_1_Login.SetActive(true);
		this.Step_2_Answer.SetActive(false);
		this.Step_3_Reset.SetActive(false);
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GameObject.Destroy(this.gameObject);
	}
	#endregion


	#region [UI 입력값 처리]
	/// <summary>
	/// The action methods call these again before validating, so the checks always see the current
	/// input text.
	/// </summary>
	public void TypeInputUserID()
	{
		this.get_userid = this.input_userid.GetComponent<UIInput>().value;
	}

	public void TypeInputUserPass()
	{
		this.get_userpw = this.input_userpw.GetComponent<UIInput>().value;
	}

	public void TypeInputAnswer()
	{
		this.get_answer = this.input_answer.GetComponent<UIInput>().value;
	}

	public void TypeInputResetPass1()
	{
		this.get_reserpw1 = this.input_resetpw1.GetComponent<UIInput>().value;
	}
	public void TypeInputResetPass2()
	{
		this.get_reserpw2 = this.input_resetpw2.GetComponent<UIInput>().value;
	}
	#endregion


	#region [비밀번호 변경]
	/// <summary>
	/// Step one: rejects an empty ID or one shorter than four characters before the server is
	/// asked. For example, "abc" fails and "abcd" passes.
	/// </summary>
	void ChangePass()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		TypeInputUserID();

		if( string.IsNullOrEmpty(this.get_userid) == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(17), msystem.TextLoad(3) );
			return;
		}

		if( this.get_userid.Length < 4 )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(192), msystem.TextLoad(3) );
			return;
		}

		GetQuestion();
	}
	void GetQuestion()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		LoadDataUserQuestion();
	}
	/// <summary>
	/// The reply arrives in GetQuestion_Complete, or in Fail_Connect on a connection error; both
	/// close the loading overlay that GetQuestion opened.
	/// </summary>
	void LoadDataUserQuestion()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetQuestion.aspx";

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("id", this.get_userid);
		formData.Add("type", "2"); // 통합 아이디

		HttpRequester_ForStructure.Response_Success_Function<SimpleResult> success = GetQuestion_Complete;
		HttpRequester_ForStructure.Response_Error_Function error = Fail_Connect;
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SimpleResult>( url , formData , success , error );	
	}

	/// <summary>
	/// Shared error callback for all three requests. It ignores result and msg, shows one fixed
	/// alert and leaves the current panel in place.
	/// </summary>
	void Fail_Connect(int result, string msg)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(38), msystem.TextLoad(3) );
	}

	/// <summary>
	/// On success, moves to the answer panel and shows the question the server returned in
	/// result_text. On failure, it stays on the ID panel.
	/// </summary>
	void GetQuestion_Complete(SimpleResult result)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

		if( result.is_success == false )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(191), msystem.TextLoad(3) );
		}
		else
		{
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

			this.Step_1_Login.SetActive(false);
			this.Step_2_Answer.SetActive(true);
			this.Step_3_Reset.SetActive(false);

			this.label_question.text = result.result_text;

		}
	}


	#endregion


	#region [로그인 체크]
	/// <summary>
	/// Checks the ID and then the password for being non-empty, at least four characters long and
	/// accepted by msystem.IsEnableString, and stops at the first failure. The password check
	/// passes a string of symbols as a second argument. Valid input goes to
	/// title_gamestart.Login_Account with type 2 and this window's object.
	/// </summary>
	void LoginSyderex()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		TypeInputUserID();
		TypeInputUserPass();

		if( string.IsNullOrEmpty(this.get_userid) == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(193), msystem.TextLoad(3) );
			return;
		}

		if( this.get_userid.Length < 4 )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(193), msystem.TextLoad(3) );
			return;
		}

		if( msystem.IsEnableString(this.get_userid) == false )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(196), msystem.TextLoad(3) );
			return;
		}

		if( string.IsNullOrEmpty(this.get_userpw) == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(194), msystem.TextLoad(3) );
			return;
		}

		if( this.get_userpw.Length < 4 )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(194), msystem.TextLoad(3) );
			return;
		}

		if( msystem.IsEnableString(this.get_userpw, "!@#$%^&*") == false )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(195), msystem.TextLoad(3) );
			return;
		}

		GameObject.Find("TitlePanel").GetComponent<title_gamestart>().Login_Account(this.get_userid, this.get_userpw, 2, this.gameObject);
	}
	#endregion

	#region [정답 체계]
	/// <summary>
	/// Only checks that an answer was typed; the server decides whether it is correct.
	/// </summary>
	void ConfirmAnswer()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		TypeInputAnswer();

		if( string.IsNullOrEmpty(this.get_answer) == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(194), msystem.TextLoad(3) );
			return;
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		IsCorrectAnswer();
	}

	void IsCorrectAnswer()
	{
		string url = Memory.Instance.serverUrl + "/ajax_IsItCorrectAnswer.aspx";

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("id", this.get_userid);
		formData.Add("type", "2"); // 통합 아이디
		// The answer is sent through scr_PasswordEnc.GetEncPassword rather than as typed.
		formData.Add("Answer", scr_PasswordEnc.GetEncPassword(this.get_answer));

		HttpRequester_ForStructure.Response_Success_Function<SimpleResult> success = CheckAnswer_Complete;
		HttpRequester_ForStructure.Response_Error_Function error = Fail_Connect;
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SimpleResult>( url , formData , success , error );	
	}


	void CheckAnswer_Complete(SimpleResult result)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

		if( result.is_success == false )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(213), msystem.TextLoad(3) );
		}
		else
		{
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

			this.get_temp_uuid = result.result_text;

			this.Step_1_Login.SetActive(false);
			this.Step_2_Answer.SetActive(false);
			this.Step_3_Reset.SetActive(true);
		}
	}
	#endregion




	#region [신규 패스워드 설정]
	/// <summary>
	/// Validates the first new password like the login check, then requires the second entry to
	/// match it exactly. The match is an ordinal string comparison, so case and spaces count.
	/// </summary>
	void ResetPassword()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		TypeInputResetPass1();
		TypeInputResetPass2();

		if( string.IsNullOrEmpty(this.get_reserpw1) == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(194), msystem.TextLoad(3) );
			return;
		}

		if( this.get_reserpw1.Length < 4 )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(194), msystem.TextLoad(3) );
			return;
		}

		if( msystem.IsEnableString(this.get_reserpw1, "!@#$%^&*") == false )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(195), msystem.TextLoad(3) );
			return;
		}

		if( this.get_reserpw1 != this.get_reserpw2 )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(208), msystem.TextLoad(3) );
			return;
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		ChangePassword();
	}

	void ChangePassword()
	{
		string url = Memory.Instance.serverUrl + "/ajax_ChangePassword.aspx";

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("id", this.get_userid);
		formData.Add("type", "2"); // 통합 아이디
		formData.Add("uuid", get_temp_uuid);
		formData.Add("Password", scr_PasswordEnc.GetEncPassword(this.get_reserpw1));


		HttpRequester_ForStructure.Response_Success_Function<SimpleResult> success = ResetPass_Complete;
		HttpRequester_ForStructure.Response_Error_Function error = Fail_Connect;
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SimpleResult>( url , formData , success , error );	
	}

	/// <summary>
	/// A successful change shows a message and destroys the window. A rejected change reuses
	/// Fail_Connect, so the user sees the same alert as for a network error.
	/// </summary>
	void ResetPass_Complete(SimpleResult result)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

		if( result.is_success == true )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox( msystem.TextLoad(214), msystem.TextLoad(3) );
			CloseWin();
		}
		else
		{
			Fail_Connect(0, "error");
		}
	}

	#endregion
}
