/*
 * Presents the login-method chooser and routes each choice through a confirm dialog to its login
 * backend. Each Start_ method hides the window through its PlayMakerFSM and opens a Main_Control
 * confirm whose buttons call methods on this object by name. The cancel button calls CancelLogin,
 * which shows the window again. Google game services and Facebook results become calls on
 * title_gamestart, while a guest login is passed on to the object given to ShowWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Account_StartGame : MonoBehaviour
{
	#region [Private variable]
	private GameObject get_target_obj;
	#endregion


	#region [UI 열기 및 닫기]
	/// <summary>
	/// Assigns ResultFacebook to all three static Facebook handlers, replacing any earlier
	/// assignment. It also keeps a_target for ConfirmStartGuest, so it must run before any confirm
	/// callback.
	/// </summary>
	public void ShowWindow(GameObject a_target)
	{
		msystem.Font_Reset(this.gameObject);

		FaceBook_Manager.m_eventhandler_LoginSuccessed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_LoginFailed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_Logout = ResultFacebook;


		this.get_target_obj = a_target;
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void CancelLogin()
	{
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	#endregion


	#region [로그인 선택]
	// Google GameServices 로그인
	void Start_GamerServices()
	{
		this.GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		// Only the prompt text differs by platform; both dialogs lead to the same callback
		// methods.
		if( Application.platform == RuntimePlatform.Android )
			GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm( msystem.TextLoad(551), msystem.TextLoad(3), this.gameObject , "ConfirmStartGameServices" , "CancelLogin");
		else
			GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm( msystem.TextLoad(550), msystem.TextLoad(3), this.gameObject , "ConfirmStartGameServices" , "CancelLogin");
	}

	// 페이스북 로그인
	void Start_Facebook()
	{
		this.GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm( msystem.TextLoad(332), msystem.TextLoad(3), this.gameObject , "ConfirmStartFB" , "CancelLogin");
	}

	// 통합 아이디로 로그인(옵로그)
	void Start_Syderex()
	{
		this.GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm( msystem.TextLoad(333), msystem.TextLoad(3), this.gameObject , "ConfirmStartOWL","CancelLogin");
	}

	// 게스트 로그인
	void Start_Guest()
	{
		this.GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm( msystem.TextLoad(334), msystem.TextLoad(3), this.gameObject , "ConfirmStartGuest","CancelLogin");
	}
	#endregion


	// Google GameServices 로그인
	void ConfirmStartGameServices()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		GameServies_Manager.Instance.OAuth_Start(Result_GameServices);
	}

	// Google GameServices 로그인 결과 처리
	void Result_GameServices(int type, Dictionary<string,string> result)
	{
		// A type of 99 or more counts as failure, and result must then hold "code" and "message"
		// entries for the alert. Lower types are passed to title_gamestart unchanged.
		if( type >= 99 ) // 실패한 경우
		{
			string msg = string.Format(msystem.TextLoad(581), result["code"], result["message"] );
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msg, msystem.TextLoad(3));
			CloseWin();
		}
		else
		{
			GameObject.Find("TitlePanel").GetComponent<title_gamestart>().Login_Account_GameServices(type, result);
			CloseWin();
		}
	}


	// 페이스북 로그인
	void ConfirmStartFB()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		FaceBook_Manager.Login();
	}

	// 페이스북에서 결과값 처리
	void ResultFacebook(string result)
	{
		// All Facebook outcomes arrive as one string. The two fixed words mean failure or logout,
		// and anything else is split on '?' into an ID and a password. These are passed with login
		// type 1 and no window object.
		if( result == "LoginFailed" )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(181), msystem.TextLoad(3) );
			CloseWin();
		}
		else if( result == "Logout" )
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(182), msystem.TextLoad(3) );
			CloseWin();
		}
		else
		{
			string[] fbData = result.Split(new char[] {'?'});

			GameObject.Find("TitlePanel").GetComponent<title_gamestart>().Login_Account(fbData[0], fbData[1], 1, null);
			CloseWin();
		}
	}

	// 페이스북 로그아웃
	void Facebook_Logout()
	{
		FaceBook_Manager.Logout();
	}


	// 통합 아아디로 로그인 확인
	void ConfirmStartOWL()
	{
	}

	// 게스트 로그인 확인
	void ConfirmStartGuest()
	{
		// DontRequireReceiver lets the call pass silently when the target has no Start_Guest
		// method.
		get_target_obj.SendMessage("Start_Guest", SendMessageOptions.DontRequireReceiver);
		CloseWin();
	}

}
