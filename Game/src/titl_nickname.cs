/*
 * Collects a nickname on the title screen, has the server check it, and then starts one of four
 * login paths, each of which hands a dictionary holding that nickname to
 * title_gamestart.GetNewUUID. TypeNickName reads the input field and resets check_nick_result
 * whenever the text differs from checked_nickname. Every Start_ handler calls it before testing
 * the result, so only the text that was last checked can pass. Each path asks for confirmation
 * first, and Confirm is given this object and method names as strings, so those methods must keep
 * their names. The guest path finishes at once; the other paths finish later, in
 * Result_GameServices, ResultFacebook or SetNewAccountInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

/// <summary>
/// Nickname entry for new players. A login path can start only after the server has accepted the
/// current nickname (check_nick_result is 1).
/// </summary>
public class titl_nickname : MonoBehaviour
{
    /// <summary>
    /// TypeNickName reads the nickname from the UIInput on this object, and Start makes the return
    /// key submit it.
    /// </summary>
    public GameObject inputnickPanel;
	/// <summary>
	/// ConfirmStartOWL instantiates this prefab for the account-creation window.
	/// </summary>
	public GameObject CreateSyderexAccount;
    /// <summary>
    /// Set to the _1 sprite on acceptance and the _2 sprite on rejection or failure. TypeNickName
    /// does not change it, so after an edit it still shows the last check while the result is back
    /// at 0.
    /// </summary>
    public tk2dBaseSprite Icon_CheckNick;

    //----------------------------------------------------
    private title_gamestart _gamestart;
    /// <summary>
    /// Refreshed from the input field by TypeNickName and used as the nick on every login path.
    /// </summary>
    string inputnickname;
    /// <summary>
    /// Holds the text sent in the last check request. It is recorded when the request is sent, not
    /// when the reply arrives.
    /// </summary>
    string checked_nickname;
    /// <summary>
    /// 0 means not checked yet, 1 accepted, 2 taken or the check failed.
    /// </summary>
    int check_nick_result;
    //----------------------------------------------------

    public GameObject Obj_GameServices;

    /// <summary>
    /// Caches title_gamestart from the object named TitlePanel, which every login path later calls.
    /// </summary>
    void Start()
    {
        msystem.Font_Reset(gameObject);
        android_backkey.Set_Layer(gameObject);
        _gamestart = GameObject.Find("TitlePanel").GetComponent<title_gamestart>();
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        inputnickPanel.GetComponent<UIInput>().onReturnKey = UIInput.OnReturnKey.Submit;

        // iOS GameCenter, not Google Play Games Service
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS the button gets the GameCenter text and sprite, and the SpriteRenderer child
            // is hidden. Other platforms hide the sliced-sprite child instead, so one of the two
            // icons stays visible.
            Obj_GameServices.GetComponentInChildren<UILabel>().text = msystem.TextLoad(549);
            Obj_GameServices.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("UI_Btn_Login_GC");
            Obj_GameServices.GetComponentInChildren<SpriteRenderer>().gameObject.SetActive(false);
        }
        else
        {
            Obj_GameServices.GetComponentInChildren<UILabel>().text = msystem.TextLoad(548);
            Obj_GameServices.GetComponentInChildren<tk2dSlicedSprite>().gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the close sound and fires close_win. Each login path calls this once it has handed off
    /// or finished.
    /// </summary>
    public void CloseWin()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
    /// <summary>
    /// For example, if "abc" is accepted (result 1) and then edited to "abcd", the result drops to
    /// 0. Editing back to "abc" leaves it at 0, because nothing here restores 1, so the name has to
    /// be checked again.
    /// </summary>
    public void TypeNickName()
    {
        inputnickname = inputnickPanel.GetComponent<UIInput>().value;
        if (inputnickname != checked_nickname)
        {
            check_nick_result = 0;
        }
    }
    /// <summary>
    /// Does nothing; it exists only as the cancel method name given to Confirm.
    /// </summary>
    void CancelConfirm()
    {
    }
    //----------------------------------------------------
    // Process Touch
    //----------------------------------------------------
    void Check_NickName()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        TypeNickName();
        // A null or empty nickname gets alert 336, and no request is sent.
        if (string.IsNullOrEmpty(inputnickname) == false)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            checked_nickname = inputnickname;
            {
                string url = Memory.Instance.serverUrl + "/ajax_IsExistNick.aspx";
                Dictionary<string, string> body_dict = new Dictionary<string, string>();
                // The nickname is URL-escaped as UTF-8 before it is sent, so non-ASCII and
                // reserved characters arrive intact.
                body_dict.Add("nick", WWW.EscapeURL(inputnickname, System.Text.Encoding.UTF8));

                // The request is asynchronous. Result 0 and result 545 close the loading overlay
                // directly, while other codes and transport errors close it through
                // Fail_CheckNickname.
                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<IsExistNickResponse>(url, body_dict
                , new HttpRequester_ForStructure.Response_Success_Function<IsExistNickResponse>(Check_NickName_Result)
                , new HttpRequester_ForStructure.Response_Error_Function(Fail_CheckNickname));
            }
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
        }
    }

    //----------------------------------------------------
    // 서버 불러오기 실패
    //----------------------------------------------------
    void Fail_CheckNickname(int result, string message)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }
    //----------------------------------------------------
    // 닉네임 서버 체크 결과
    //----------------------------------------------------
    void Check_NickName_Result(IsExistNickResponse result)
    {
        // 0 means the nickname is free, and it unlocks the Start_ handlers.
        if (result.result == 0)
        {
            // 제대로 불러짐
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            check_nick_result = 1;
            Icon_CheckNick.SetSprite("UI_check_nick_1");
        }
        else if (result.result == 545)
        {
            // 545 means the nickname is taken; the player gets alert 173 rather than the generic
            // failure text.
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            check_nick_result = 2;
            Icon_CheckNick.SetSprite("UI_check_nick_2");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(173), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
            // For other codes, 2 is set before the failure alert, so a start button stays blocked.
            check_nick_result = 2;
            Icon_CheckNick.SetSprite("UI_check_nick_2");
            Fail_CheckNickname(0, "error");
        }
    }

    void Start_Guest()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        TypeNickName();
        // TypeNickName clears check_nick_result when the text differs from the nickname last
        // sent for checking, so an edited nickname must be checked again.
        if (check_nick_result != 1)
        {
            // Text 337 is the alert for a nickname that has not been accepted; it comes before the
            // empty-name check.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (string.IsNullOrEmpty(inputnickname) == false)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(334), msystem.TextLoad(3), gameObject, "ConfirmStartGuest", "CancelConfirm", 0f);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
        }
    }

    void Start_GameServices()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        TypeNickName();
        if (check_nick_result != 1)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (string.IsNullOrEmpty(inputnickname) == false)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
            // The confirm text differs by platform (551 on iOS, 550 elsewhere), but both lead to
            // ConfirmStartGameServices.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(551), msystem.TextLoad(3), gameObject, "ConfirmStartGameServices", "CancelConfirm", 0f);
            }
            else
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(550), msystem.TextLoad(3), gameObject, "ConfirmStartGameServices", "CancelConfirm", 0f);
            }
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
        }
    }

    void ConfirmStartGameServices()
    {
        // CloseWin runs right after OAuth starts, without waiting for Result_GameServices to
        // report the outcome.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        GameServies_Manager.Instance.OAuth_Start(Result_GameServices);
        CloseWin();
    }

    void Result_GameServices(int type, Dictionary<string, string> result)
    {
        // Codes of 99 or above mean failure; lower values are the login type passed on to
        // GetNewUUID.
        if (type >= 99) // fail
        {
            // On failure the result dictionary must contain code and message keys, or the lookup
            // throws.
            string message = string.Format(msystem.TextLoad(581), result["code"], result["message"]);
            // CancelGameStart is fired on this FSM before the loading overlay closes and the alert
            // appears.
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(message, msystem.TextLoad(3), 0, string.Empty);
        }
        else // success
        {
            // The entered nickname is used only when the service result has none of its own.
            if(!result.ContainsKey("nick"))
            {
                result.Add("nick", inputnickname);
            }
            // The service's type value goes on unchanged as the login type.
            _gamestart.GetNewUUID(type, result);
        }
    }

    void Start_Facebook()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        // One handler takes all three events and tells them apart by the string it receives.
        FaceBook_Manager.m_eventhandler_LoginSuccessed = ResultFacebook;
        // These handlers are assigned before the nickname check, so they stay assigned even when
        // the check stops the login.
        FaceBook_Manager.m_eventhandler_LoginFailed = ResultFacebook;
        FaceBook_Manager.m_eventhandler_Logout = ResultFacebook;
        TypeNickName();
        if (check_nick_result != 1)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (string.IsNullOrEmpty(inputnickname) == false)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(332), msystem.TextLoad(3), gameObject, "ConfirmStartFB", "CancelConfirm", 0f);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
        }
    }

    void ConfirmStartGuest()
    {
        Dictionary<string, string> set_userdb = new Dictionary<string, string>();
        set_userdb.Add("nick", inputnickname);
        _gamestart.GetNewUUID(0, set_userdb);
        CloseWin();
    }

    void ConfirmStartFB()
    {
        // Loading stays visible until ResultFacebook runs. Only the failure and logout branches
        // close it there; the success branch leaves it to GetNewUUID.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        FaceBook_Manager.Login();
    }

    void ResultFacebook(string result)
    {
        // The handler compares exact strings, and any text other than LoginFailed or Logout counts
        // as success.
        if (result == "LoginFailed")
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(181), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (result == "Logout")
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(182), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
			// A successful result is read as email and token separated by '?'; a string with no
			// '?' would throw on LoginInfo[1].
			string[] LoginInfo = result.Split ('?');
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("nick", inputnickname);
			param.Add("fb_email", LoginInfo[0]);
			param.Add("fb_token", LoginInfo[1]);
			// Login type 1 marks the Facebook path, and the email and token go with the nickname.
			_gamestart.GetNewUUID(1, param);

        }
        // Runs on every outcome, so the window closes after a failed or cancelled login too.
        CloseWin();
    }
	void ConfirmStartOWL()
	{
		// The window is created at the origin and given this object, so it can call
		// SetNewAccountInfo here. This window stays open until that callback runs.
		GameObject createAccountInstance = Instantiate(CreateSyderexAccount, new Vector3(0, 0, 0), Quaternion.identity);	
		createAccountInstance.GetComponent<Account_CreateAccount> ().ShowWindow (gameObject);
	}
	/// <summary>
	/// Called back by the account window that ConfirmStartOWL opens with this object. It adds to
	/// the caller's dictionary, so a nick key already in it would throw.
	/// </summary>
	public void SetNewAccountInfo(Dictionary<string, string> set_userdb)
    {
        // Login types passed to GetNewUUID: 0 guest, 1 Facebook, 2 own account.
        set_userdb.Add("nick", inputnickname);
        // Type 2 marks the own-account path; CloseWin follows the handoff, as on the guest path.
        _gamestart.GetNewUUID(2, set_userdb);
        CloseWin();
    }

    /// <summary>
    /// Uses the same gate as the other Start_ handlers: an accepted check first, then a non-empty
    /// name, then confirm text 333.
    /// </summary>
    void Start_Syderex()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        TypeNickName();
        if (check_nick_result != 1)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (string.IsNullOrEmpty(inputnickname) == false)
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(333), msystem.TextLoad(3), gameObject, "ConfirmStartOWL", "CancelConfirm", 0f);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
        }
    }
}
