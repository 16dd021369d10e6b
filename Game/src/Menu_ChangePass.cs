/*
 * Runs a two-step password reset window. The player first answers a security question, which the
 * server checks, and only after that check succeeds can they submit a new password. ShowWindow
 * sets the question text and clears check_answer. Check_Answer posts the typed answer to
 * ajax_IsItCorrectAnswer, and the reply sets that flag and the tick icon. ResetPassword refuses to
 * continue until the flag is true, validates both new-password fields and asks for confirmation;
 * ConfirmPassword then posts the password to ajax_ChangePassword and closes the window on success.
 */
using System.Collections.Generic;
using UnityEngine;
using static HttpRequester_ForStructure;

public class Menu_ChangePass : MonoBehaviour
{

    /// <summary>
    /// Shows the outcome of the last answer check: UI_check_nick_1 after an accepted answer,
    /// UI_check_nick_2 after a rejected one.
    /// </summary>
    public tk2dBaseSprite Icon_Check;

    public UILabel Question_Text;
    public UIInput input_answer;
    public UIInput input_resetpw1;
    public UIInput input_resetpw2;

    private string get_answer;
    private string get_reserpw1;
    private string get_reserpw2;

    /// <summary>
    /// Gate for ResetPassword: true only after the server accepted the answer in the current
    /// showing of the window.
    /// </summary>
    bool check_answer = false;


    public void ShowWindow(string a_questring)
    {
        msystem.Font_Reset(this.gameObject);

        Question_Text.text = a_questring;

        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

        // Clearing here keeps an answer accepted during an earlier opening of the window from
        // carrying over.
        check_answer = false;
    }

    void CloseWin()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    public void TypeInputAnswer()
    {
        get_answer = input_answer.GetComponent<UIInput>().value;
    }
    public void TypeInputResetPass1()
    {
        get_reserpw1 = input_resetpw1.GetComponent<UIInput>().value;
    }
    public void TypeInputResetPass2()
    {
        get_reserpw2 = input_resetpw2.GetComponent<UIInput>().value;
    }
    /// <summary>
    /// Shared failure callback for both requests. result and msg are ignored; the loading indicator
    /// is hidden and the same alert (text 38) is always shown.
    /// </summary>
    void Fail_Connect(int result, string msg)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
    }

    void Check_Answer()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

        TypeInputAnswer();
        if (string.IsNullOrEmpty(get_answer))
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(194), msystem.TextLoad(3), 0);
            return;
        }
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        IsCorrectAnswer();
    }

    void IsCorrectAnswer()
    {
        string url = Memory.Instance.serverUrl + "/ajax_IsItCorrectAnswer.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("id", Memory.Instance.userid);
        form.Add("type", "2");
        // The form carries the output of GetEncPassword for the answer, not the raw field text;
        // type is the literal 2.
        form.Add("Answer", scr_PasswordEnc.GetEncPassword(get_answer));
        
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SimpleResult>(url, form, CheckAnswer_Complete, Fail_Connect); 
    }

    void CheckAnswer_Complete(SimpleResult result)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        // A rejected answer also clears check_answer, so an answer accepted earlier is withdrawn.
        if (result.is_success == false)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(213), msystem.TextLoad(3), 0);
            check_answer = false;
            Icon_Check.SetSprite("UI_check_nick_2");

        }
        else
        {
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
            check_answer = true;
            Icon_Check.SetSprite("UI_check_nick_1");
        }
    }

    void ResetPassword()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

        if (check_answer == false)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(340), msystem.TextLoad(3), 0);
            return;
        }

        // Checks run in order and stop at the first failure: empty, then shorter than 4 characters
        // ("abc" fails, "abcd" passes), then IsEnableString with the listed symbols, then a
        // mismatch with the second field. Empty and too short share alert 194.
        TypeInputResetPass1();
        TypeInputResetPass2();
        if (string.IsNullOrEmpty(get_reserpw1))
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(194), msystem.TextLoad(3), 0);
            return;
        }
        if (get_reserpw1.Length < 4)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(194), msystem.TextLoad(3), 0);
            return;
        }
        if (!msystem.IsEnableString(get_reserpw1, "!@#$%^&*"))
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(195), msystem.TextLoad(3), 0);
            return;
        }
        if (get_reserpw1 != get_reserpw2)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(208), msystem.TextLoad(3), 0);
            return;
        }

        // The confirmation text is built from text 344 with the user id and the new password's
        // length, never the password itself.
        string descbox = string.Format(msystem.TextLoad(344), Memory.Instance.userid,get_reserpw1.Length);

        // ConfirmPassword and CancelPassword are named by string here, so renaming either method
        // means changing these strings too.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(descbox, msystem.TextLoad(3), this.gameObject, "ConfirmPassword", "CancelPassword");
    }

    /// <summary>
    /// Nothing has been sent yet and check_answer stays true, so the player can edit the fields and
    /// try again.
    /// </summary>
    void CancelPassword()
    {

    }
    void ConfirmPassword()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        ChangePassword();
    }
    void ChangePassword()
    {
        string url = Memory.Instance.serverUrl + "/ajax_ChangePassword.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("id", Memory.Instance.userid);
        form.Add("type", "2");
        form.Add("uuid", Memory.Instance.uuid);
        form.Add("Password", scr_PasswordEnc.GetEncPassword(get_reserpw1));

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<SimpleResult>(url, form, ResetPass_Complete, Fail_Connect);
    }

    void ResetPass_Complete(SimpleResult result)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        // A false is_success goes through Fail_Connect, so a refused change shows the same alert
        // as a network error.
        if (result.is_success == true)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(341), msystem.TextLoad(3), 0);
            CloseWin();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }



}
