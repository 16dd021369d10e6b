/*
 * Drives an account window that offers Facebook, platform game-services and Login_Syderex options,
 * and adapts its texts to the caller ("title" or "menu") and to whether the app runs on iPhone.
 * Each Login_ method hides the window and asks Main_Control to confirm. Cancelling re-shows the
 * window, and confirming starts that login. Results return to ResultFacebook or
 * Result_GameServices, which forward them to title_gamestart on the title screen or to Menu_Panel
 * in the menu and then close the window. The Login_Syderex option instead opens a second panel
 * held in Memory.Instance.UI_Layer_2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Account_Main : MonoBehaviour
{
	public GameObject obj_ChangePass_Panel;
	public GameObject obj_CreateAccount_Panel;
	public UILabel label_alert;

	/// <summary>
	/// Set by ShowWindow. Any value other than "title" or "menu" leaves the label empty, and the
	/// login prompts then load text 0.
	/// </summary>
	private string get_type;

	public GameObject Obj_GameServices;

	public void ShowWindow(string a_type)
	{
		msystem.Font_Reset(gameObject);

		android_backkey.Set_Layer(gameObject);

		// All three Facebook events share ResultFacebook, which tells them apart by the result
		// string. These assignments replace any handlers set earlier.
		FaceBook_Manager.m_eventhandler_LoginSuccessed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_LoginFailed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_Logout = ResultFacebook;
		
		get_type = a_type;

		string ltext = "";

		if (get_type == "title")
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				ltext = msystem.TextLoad(565);
			}else{
				ltext = msystem.TextLoad(564);
			}
		}
		else if (get_type == "menu")
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				ltext = msystem.TextLoad(567);
			}else{
				ltext = msystem.TextLoad(566);
			}
		}

		label_alert.text = ltext;

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

		// On iPhone the game-services button gets its own label and the UI_Btn_Login_GC sprite,
		// and the SpriteRenderer's object is hidden. On other platforms it gets a different label,
		// and the sliced sprite's object is hidden.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Obj_GameServices.GetComponentInChildren<UILabel>().text = msystem.TextLoad(561);
			Obj_GameServices.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("UI_Btn_Login_GC");
			Obj_GameServices.GetComponentInChildren<SpriteRenderer>().gameObject.SetActive(false);
		}else{
			Obj_GameServices.GetComponentInChildren<UILabel>().text = msystem.TextLoad(560);
			Obj_GameServices.GetComponentInChildren<tk2dSlicedSprite>().gameObject.SetActive(false);
		}
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Cancel callback for every confirmation below, which re-shows the window that the Login_
	/// methods hid.
	/// </summary>
	void CancelLogin()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void Login_Facebook()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		int alertNum = 0;
		if (get_type == "title")
		{
			alertNum = 180;
		}
		else if (get_type == "menu")
		{
			alertNum = 206;
		}

		// Method names are passed as strings, so ConfirmLoginFB and CancelLogin must keep these
		// names.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(alertNum), msystem.TextLoad(3), gameObject, "ConfirmLoginFB", "CancelLogin");
	}

	void ConfirmLoginFB()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		// The outcome comes back through the handlers registered in ShowWindow.
		FaceBook_Manager.Login();
	}

	void Login_GameServices()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		int alertNum = 0;
		if (get_type == "title")
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				alertNum = 555;
			}else{
				alertNum = 554;
			}
		}
		else if (get_type == "menu")
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				alertNum = 557;
			}else{
				alertNum = 556;
			}
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(alertNum), msystem.TextLoad(3), gameObject, "ConfirmLoginGameServices", "CancelLogin");
	}

	void ConfirmLoginGameServices()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		// Result_GameServices receives the outcome as a type code and a dictionary.
		GameServies_Manager.Instance.OAuth_Start(Result_GameServices);
	}

	void Result_GameServices(int type, Dictionary<string, string> result)
	{
		// A type of 99 or more counts as failure, and the dictionary must then hold "code" and
		// "message". Smaller types are forwarded with the dictionary to the title or menu handler.
		if(type >= 99){
			string errorstring = "";

			errorstring = string.Format(msystem.TextLoad(581), result["code"], result["message"]);

			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(errorstring, msystem.TextLoad(3));
			CloseWin();
			return;
		}

		if (get_type == "title")
		{
			GameObject.Find("TitlePanel").GetComponent<title_gamestart>().Login_Account_GameServices(type, result);
			CloseWin();
		}
		else if (get_type == "menu")
		{
			GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().Regist_GameServices (type, result);
			CloseWin();
		}


	}

	void Login_Syderex()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");

		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		int alertNum = 0;
		if (get_type == "title")
		{
			alertNum = 179;
		}
		else if (get_type == "menu")
		{
			alertNum = 205;
		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(alertNum), msystem.TextLoad(3), gameObject, "ConfirmLoginOWL","CancelLogin");
	}

	/// <summary>
	/// This closes the window instead of hiding it. From the title, the Account_ResetPass panel
	/// opens; from the menu, the Account_CreateAccount panel opens. Both are placed at z 80 and
	/// stored in UI_Layer_2.
	/// </summary>
	void ConfirmLoginOWL()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

		if (get_type == "title")
		{
			Memory.Instance.UI_Layer_2 = (GameObject)Instantiate(obj_ChangePass_Panel, new Vector3(0, 0, 80), Quaternion.identity);
			Memory.Instance.UI_Layer_2.GetComponent<Account_ResetPass>().ShowWindow();
		}
		else if (get_type == "menu")
		{
			Memory.Instance.UI_Layer_2 = (GameObject)Instantiate(obj_CreateAccount_Panel, new Vector3(0, 0, 80), Quaternion.identity);
			// ShowWindow gets no target here, so this path relies on the panel's New_Start being
			// false.
			Memory.Instance.UI_Layer_2.GetComponent<Account_CreateAccount>().ShowWindow();
		}
	}
	
	
	void ResultFacebook(string result)
	{
		if(result == "LoginFailed")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(181), msystem.TextLoad(3));
			CloseWin();
		}else if(result == "Logout")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(182), msystem.TextLoad(3));
			CloseWin();
		}else{
			// Any other string counts as success. It is split on '?', and its first two parts are
			// passed on. The title login also passes type 1 and a null dictionary.
			string[] Fbdata = result.Split('?');

			if (get_type == "title")
			{
				GameObject.Find("TitlePanel").GetComponent<title_gamestart>().Login_Account(Fbdata[0], Fbdata[1], 1, null);
				CloseWin();
			}
			else if (get_type == "menu")
			{
				GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().RegistFacebook(Fbdata[0], Fbdata[1]);
				CloseWin();
			}
		}
	}

	void Facebook_Logout()
	{
		FaceBook_Manager.Logout();
	}

}
