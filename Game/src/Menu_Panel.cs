/*
 * Runs the main menu panel. ShowMenu hides entries according to server settings, shows the help
 * badge and a label for the account type, repositions the grid, and then calls MainCheckMail. The
 * loading overlay that ShowMenu opens is closed by whichever mail callback fires. TouchedMenu
 * handles button presses by the button's GameObject name. The coupon, question and
 * account-registration requests each send a server request and finish in a private callback, which
 * closes the loading overlay and shows a message. A successful registration updates
 * Memory.Instance and calls ShowMenu again so the panel reflects the new account type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// Component for the menu panel; the four public fields are scene references that must be assigned,
/// because every method reads them without null checks.
/// </summary>
[Serializable]
/// <summary>
///     Menu panel.
/// </summary>
public class Menu_Panel : MonoBehaviour 
{
	/// <summary>
	///     The menu grid.
	/// </summary>
	public UIGrid       MenuGrid;
    /// <summary>
    ///     The label_help_count.
    /// </summary>
    public tk2dTextMesh label_help_count;
    /// <summary>
    ///     The label mail count.
    /// </summary>
    public tk2dTextMesh label_mail_count;
	/// <summary>
	///     The account menu object.
	/// </summary>
	public GameObject   obj_menu_account;
	/// <summary>
	///     The user id waiting for registration.
	/// </summary>
	private string		get_userid;

    /// <summary>
    ///     Show the menu.
    /// </summary>
    public void ShowMenu()
	{
		// Font reset.
		msystem.Font_Reset(this.gameObject);
		// Main control.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		// Disable.
		label_mail_count.transform.parent.gameObject.SetActive(false);

		// Set coupon display rule.
		if (msystem.SettingLoad("coupon_view_android") == "0")
		{
			// Only the exact setting value "0" hides an entry, and any other value leaves it as it
			// is. ShowMenu never sets these entries active again, so an entry hidden on one call
			// stays hidden on later calls.
			this.transform.Find("Menu_Coupon").gameObject.SetActive(false);
		}

		// Set adpopcorn display rule.
		if (msystem.SettingLoad("adpopcorn_view_android") == "0")
		{
			// Same rule as the coupon entry: it is looked up by child name under this panel's
			// transform, and Find returns null if the child has been renamed.
			this.transform.Find("Menu_Adpopcorn").gameObject.SetActive(false);
		}

		// Set reward dosplay rule.
		if (msystem.SettingLoad("menu_collection_reward_enable") == "0")
		{
			// This entry is looked up under MenuGrid rather than the panel root, so hiding it
			// changes the grid's layout; Reposition at the end of ShowMenu closes the gap.
			MenuGrid.transform.Find("Menu_collection_reward").gameObject.SetActive(false);
		}

		// Display help count.
		if (msystem.GetHelpCount() <= 0)
		{
			// A count of zero or below hides the whole badge, meaning the label's parent. This
			// branch never reactivates the parent, so a badge hidden here stays hidden even if a
			// later call finds a positive count.
			label_help_count.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			// GetHelpCount is called a second time here rather than reusing the first value.
			label_help_count.text = msystem.GetHelpCount().ToString();
		}

		// Chooses the account button label from the account type: 0 uses text 66, 2 uses text 343,
		// and 1, 3 and 4 share text 216. Any other value leaves the label as it was.
		switch (Memory.Instance.Account)
		{
		case 0:		
			obj_menu_account.transform.Find("Menu_Label").GetComponent<UILabel>().text = msystem.TextLoad(66);
            break;
		case 1:
			obj_menu_account.transform.Find("Menu_Label").GetComponent<UILabel>().text = msystem.TextLoad(216);
            break;
		case 2:
			obj_menu_account.transform.Find("Menu_Label").GetComponent<UILabel>().text = msystem.TextLoad(343);
            break;
		case 3:
			obj_menu_account.transform.Find("Menu_Label").GetComponent<UILabel>().text = msystem.TextLoad(216);
            break;
		case 4:
			obj_menu_account.transform.Find("Menu_Label").GetComponent<UILabel>().text = msystem.TextLoad(216);
            break;
		default:
			break;
		}
		
		// Runs after all the SetActive calls above, so the grid lays out only the entries that are
		// still active.
		MenuGrid.Reposition();
        // Runs last. Its success and failure callbacks both close the loading overlay that
        // ShowMenu opened. The mail badge was hidden at the start of ShowMenu and is shown again
        // only if the server reports unread items.
        MainCheckMail();
    }

    /// <summary>
    ///     Main check mail.
    /// </summary>
    public void MainCheckMail()
	{
		// Sends uuid and user_key to the mail count endpoint; the response is parsed as a
		// MailInfo.
		string Url = Memory.Instance.serverUrl + "/ajax_GetMailCount_v2.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();

        parameter.Add("uuid", Memory.Instance.uuid);
        parameter.Add("user_key", Memory.Instance.userkey);
        // The success handler CheckMailCount shows the badge and a notification when
        // item_not_recv_count is above 0, for example 3 shows "3". The failure handler only hides
        // the badge; both handlers close the loading overlay.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured(	Url, 
                                                                            parameter, 
                                                                            (MailInfo mcount) => { CheckMailCount(mcount); }, 
                                                                            (int result, string message) => { Fail_MainCheckMail(result, message); });
    }

    /// <summary>
    ///     Fail_s the main check mail.
    /// </summary>
    private void Fail_MainCheckMail(int result, string message)
	{
		// Hide.
		label_mail_count.transform.parent.gameObject.SetActive(false);
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}

    /// <summary>
    ///     Check mail count.
    /// </summary>
    private void CheckMailCount(MailInfo mcount)
	{
		// Validate mail count.
		if (mcount.item_not_recv_count > 0)
		{
			// Show.
			label_mail_count.transform.parent.gameObject.SetActive(true);
			// Display mail count.
			label_mail_count.text = mcount.item_not_recv_count.ToString();
			// Main control.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Notifi(msystem.TextLoad(310), 0f);
		}
		else
		{
			// Hide.
			label_mail_count.transform.parent.gameObject.SetActive(false);
		}
		
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}

    /// <summary>
    ///     Toucheds the menu.
    /// </summary>
    /// <param name="arg_Btn">Argument button.</param>
    public void TouchedMenu(GameObject arg_Btn)
	{
		// Play sound.
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// Swich object name.
		switch (arg_Btn.name)
		{
		// Dispatch depends on the exact GameObject name, so a button renamed in the scene falls
		// through to default and does nothing. The sound effect above still plays for every press,
		// including unknown names.
		case "Menu_Icon_1":	// Mand collection button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Mand("1", null, null);
			break;
		case "Menu_Icon_2":	// Illust collection button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Illust(null, null);
			break;
		case "Menu_Icon_3":	// Story collection button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("0");
			break;
		case "Menu_notice":	// Notice button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_InGameNotice();
			break;
		case "Menu_mail":	// Mail button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Mail_List();
			break;
		case "Menu_shop":	// Shop button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Shop_Store(0);
			break;
		case "Menu_account":	// Account button.
			// Account button behaviour follows Memory.Instance.Account: 0 opens registration, 2
			// opens the password change flow, and 1, 3 and 4 only show an alert with the text for
			// that type.
			switch (Memory.Instance.Account)
			{
			case 0: // Invalidation.
				GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_RegistAccount();
				break;
			case 1:	// FACEBOOK.
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(200), msystem.TextLoad(3));
				break;
			case 2: // DMM
                // The overlay shown here is closed either by GetQuestion_Complete when it succeeds
                // or by Fail_Connect.
                GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
                LoadDataUserQuestion();
                break;
			case 3: // Google Play Games Service
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(610), msystem.TextLoad(3));
				break;
			case 4: // Game Center
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(609), msystem.TextLoad(3));
				break;
			default:
				break;
			}
			break;
		case "Menu_option":	// Option button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GameOption();
			break;
		case "Menu_help":	// Help button.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_GameHelp();
			break;
		case "Menu_collection_reward":	// Collection reward button.
			// Open collection reward panel.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionReward_Panel("1");
			break;
		case "Menu_Adpopcorn": // Adpopcorn button.
			OpenStarShop();
			break;
		// InputWin receives this GameObject and the method names "UseCouponNumber" and
		// "CancelConfirm" as strings. Those private methods are referenced only by name, so
		// renaming them breaks the coupon window.
		case "Menu_Coupon":	// Coupon button.
			// Open win.
			GameObject.Find("mainControl").GetComponent<Main_Control>().InputWin(	msystem.TextLoad(296), 
				                                                                 	msystem.TextLoad(297), 
				                                                                 	msystem.TextLoad(3), 
				                                                                 	this.gameObject, 
				                                                                 	"UseCouponNumber", 
				                                                                 	"CancelConfirm");
			break;
		case "Menu_game_achievement": // Game achievement button.
			// A false return from Open_Achievement shows an alert chosen by platform: text 563 on
			// iPhone and text 562 on any other platform. The leaderboard case below follows the
			// same pattern.
			if (!GameServies_Manager.Instance.Open_Achievement())
			{	// Check version.
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(563), msystem.TextLoad(3));
				}
				else
				{
					GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(562), msystem.TextLoad(3));
				}
			}
			break;
		case "Menu_game_leaderboard": // Leaderboard button.
			if (!GameServies_Manager.Instance.Open_Leaderboard())
			{	// Check version.
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(563), msystem.TextLoad(3));
				}
				else
				{
					GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(562), msystem.TextLoad(3));
				}
			}
			break;
		case "Menu_more_games":

			// This case only writes a log line and opens nothing.
			Debug.Log("Remove SuperTree SDK : more games");

			break;
		default:
			break;
		}
	}
    /// <summary>
    /// Load data question
    /// </summary>
    private void LoadDataUserQuestion()
    {
        // Sends the stored userid with the fixed type "2"; the response is parsed as a
        // SimpleResult.
        string Url = Memory.Instance.serverUrl + "/ajax_GetQuestion.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();

        parameter.Add("id", Memory.Instance.userid);
        parameter.Add("type", "2");

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured(Url, parameter, (SimpleResult result) => { GetQuestion_Complete(result); }, (int result, string error) => { Fail_Connect(result, error); });
    }
    /// <summary>
    /// get question complete
    /// </summary>
    /// <param name="result"></param>
    private void GetQuestion_Complete(SimpleResult result)
    {
        // On success, closes the overlay and passes result_text to Open_ChangePass. Otherwise it
        // goes through Fail_Connect, which ignores its arguments, closes the overlay and shows the
        // generic error text 38.
        if (result.is_success)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_ChangePass(result.result_text);
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    ///     Confirm cancel.
    /// </summary>
    private void CancelConfirm()
	{

	}

    /// <summary>
    ///     Uses the coupon number.
    /// </summary>
    /// <param name="a_coupon_key">Coupon key.</param>
    private void UseCouponNumber(string a_coupon_key)
	{
        // Main control.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

        // Sends uuid, user_key and the text typed into the coupon window as coupon_serial; the
        // reply is handled in UseCouponResult.
        string Url = Memory.Instance.serverUrl + "/ajax_AcquireCouponReward.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();

        parameter.Add("uuid", Memory.Instance.uuid);
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("coupon_serial", a_coupon_key);
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured(Url, parameter, (AcquireCouponReward result) => { UseCouponResult(result); }, (int result, string error) => { Fail_Connect(result, error); });
    }

    /// <summary>
    ///     Fail_s the connect.
    /// </summary>
    private void Fail_Connect(int result, string error)
	{
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		// Main control.
		GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}

    /// <summary>
    ///     Uses the coupon result.
    /// </summary>
    /// <param name="result">Result.</param>
    private void UseCouponResult(AcquireCouponReward result)
    {
        // Hide loading.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        // Validate result.
        switch (result.result)
        {
            // The result code picks the message: 0 shows a message box with text 298, and 601 to
            // 605 each show an alert (601→300, 602→299, 603→303, 604→301, 605→302). Any other code
            // only closes the overlay and shows nothing.
            case 0:
                // Disable.
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().MsgBox(msystem.TextLoad(298), msystem.TextLoad(3));
                break;
            case 602:
                // Ineffective.                                                 
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(299), msystem.TextLoad(3));
                break;
            case 601:
                // Argument error.
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(300), msystem.TextLoad(3));
                break;
            case 604:
                // Exhaustion.
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(301), msystem.TextLoad(3));
                break;
            case 605:
                // Time out.
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(302), msystem.TextLoad(3));
                break;
            case 603:
                // Overlapping.
                GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(303), msystem.TextLoad(3));
                break;
        }


    }

    /// <summary>
    ///     Opens the star shop.
    /// </summary>
    private void OpenStarShop()
    {
        // Only the setting value "1" opens the offer wall; any other value does nothing, and no
        // loading overlay is shown in that case.
        if (msystem.SettingLoad("tapjoy_view") == "1")
        {
            // Main control.
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            Open_Tapjoy_OfferWall();
        }
    }

    /// <summary>
    /// Permission callback: when denied, alert 594 is shown and the offer wall stays closed. When
    /// granted, it opens the offer wall the same way OpenStarShop does, but without showing a
    /// loading overlay first.
    /// </summary>
    public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state)
    {
        if (!granted)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594), msystem.TextLoad(3));
            return;
        }
        Open_Tapjoy_OfferWall();
    }

    public void Open_Tapjoy_OfferWall()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        // OpenStarShop_Result runs with the offer wall's success flag and closes the overlay in
        // both cases, so the overlay opened by OpenStarShop does not stay up.
        ADsManager.Instance.Show_OfferWall((bool result) => OpenStarShop_Result(result));
    }

    public void CloseOfferWall_SelectPopUp()
    {
        Debug.Log("CloseOfferWall_SelectPopUp");
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
    }
    
    /// <summary>
    ///     Opens the star shop result.
    /// </summary>
    /// <param name="result">Result.</param>
    private void OpenStarShop_Result(bool result)
    {
        // A false result adds alert 545; the overlay is closed afterwards whatever the result.
        if (!result)
        {   // Offering Start Shop failed.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(545), msystem.TextLoad(3));
        }
        // Close loading.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
    }

    /// <summary>
    ///     Closes the free star shop.
    /// </summary>
    private void CloseFreeStarShop()
    {
        // The menu's PlayMaker FSM must have a "close_FreeStarShop" event for this message to do
        // anything.
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        // for message.	
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_FreeStarShop");
    }

    /// <summary>
    ///     Regists the game services.
    /// </summary>
    public void Regist_GameServices(int type, Dictionary<string, string> dic)
    {
        // Main control.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        // Same registration endpoint that RegistFacebook uses; the type parameter tells the cases
        // apart.
        string Url = Memory.Instance.serverUrl + "/ajax_RegistAccount.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();

        // Type 3 needs dic["token"]. Type 4 needs "id", "apple_public_key_url", "apple_signature",
        // "apple_salt" and "apple_time_stamp". The Dictionary indexer throws KeyNotFoundException
        // for a missing key before the request is sent.
        switch (type)
        {
        case 3:
                parameter.Add("user_key", Memory.Instance.userkey);
                parameter.Add("uuid", Memory.Instance.uuid);
                parameter.Add("type", type.ToString());
                parameter.Add("token", dic["token"]);
                parameter.Add("google_verify_version", "1");
                UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(Url, parameter, (int result, string message) => { Set_GameServices_GPGS(result, message); });
            break;
        case 4:
                parameter.Add("user_key", Memory.Instance.userkey);
                parameter.Add("uuid", Memory.Instance.uuid);
                parameter.Add("type", type.ToString());
                parameter.Add("id", dic["id"]);
                parameter.Add("apple_public_key_url", WWW.EscapeURL(dic["apple_public_key_url"]));
                parameter.Add("apple_signature", dic["apple_signature"]);
                parameter.Add("apple_salt", dic["apple_salt"]);
                parameter.Add("apple_time_stamp", dic["apple_time_stamp"]);
                UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(Url, parameter, (int result, string message) => { Set_GameServices_GC(result, message); });
            break;
		default:
			// Any type other than 3 or 4 closes the overlay opened above and shows alert 522; no
			// request is made.
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(522), msystem.TextLoad(3));
            break;
		}
	}
	
	/// <summary>
	///     Sets the game services GPGS.
	/// </summary>
	/// <param name="result">Result.</param>
	private void Set_GameServices_GPGS(int result, string message)
	{
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		// Result 0 means success, 500 shows text 210, and any other nonzero code shows text 211.
		// Only success changes stored state.
		if (result == 0)
		{   // Success message.
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(553), msystem.TextLoad(3));
			// Save data.
			Memory.Instance.userid = string.Empty;
			// Clears the stored userid and sets Account to 3. ShowMenu then relabels the account
			// button (3 uses text 216), opens the loading overlay again and repeats the mail
			// check.
			Memory.Instance.Account      = 3;
			ShowMenu();
		}
		else if (result == 500)
		{   // Error centre.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(210), msystem.TextLoad(3));
		}
		else
		{   // Error.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(211), msystem.TextLoad(3));
		}
	}
	/// <summary>
	///     Sets the game services Game Center.
	/// </summary>
	/// <param name="result">Result.</param>
	private void Set_GameServices_GC(int result, string message)
	{
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		// Same result handling as Set_GameServices_GPGS: 0 success, 500 text 210, others text 211.
		if (result == 0)
		{   // Success message.
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(553), msystem.TextLoad(3));
			// Save data.
			Memory.Instance.userid = string.Empty;
			// Stores account type 4 after clearing userid. Because of this value, later presses on
			// the account button show alert 609 instead of starting a registration.
			Memory.Instance.Account       = 4;
			ShowMenu();
		}
		else if (result == 500)
		{   // Error centre.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(210), msystem.TextLoad(3));
		}
		else
		{   // Error.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(211), msystem.TextLoad(3));
		}
	}

	/// <summary>
	///     Regists the facebook.
	/// </summary>
	/// <param name="facebook_email">Facebook email.</param>
	/// <param name="facebook_token">Facebook token.</param>
	public void RegistFacebook(string facebook_email, string facebook_token)
	{
		// Holds the email until SetFacebookId succeeds and copies it into Memory.Instance.userid.
		// A second call before the first reply arrives overwrites it.
		get_userid = facebook_email;
		// Main control.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        string Url = Memory.Instance.serverUrl + "/ajax_RegistAccount.aspx";
        Dictionary<string, string> parameter = new Dictionary<string, string>();

        // Account type "1" is sent together with the email as id and the token; the reply carries
        // only a result code and a message.
        parameter.Add("id", facebook_email);
        parameter.Add("type", "1");
        parameter.Add("uuid", Memory.Instance.uuid);
        parameter.Add("user_key", Memory.Instance.userkey);
        parameter.Add("token", facebook_token);
        UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(Url, parameter, (int result, string message) => { SetFacebookId(result, message); });
	}
	
	/// <summary>
	///     Sets the facebook identifier.
	/// </summary>
	private void SetFacebookId(int result, string message)
	{
		// Hide loading.
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		// Result 0 stores the pending email and account type 1, then refreshes the menu. Result
		// 500 and other codes only show alerts 210 and 211, and stored account state is left
		// unchanged.
		if (result == 0)
		{   // Success message.
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(217), msystem.TextLoad(3));
			// Save data.
			Memory.Instance.userid = get_userid;
			// With Account set to 1, ShowMenu labels the account button with text 216, and
			// TouchedMenu then answers that button with alert 200.
			Memory.Instance.Account      = 1;
			ShowMenu();
		}
		else if (result == 500)
		{   // Error centre.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(210), msystem.TextLoad(3));
		}
		else
		{   // Error.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(211), msystem.TextLoad(3));
		}

	}
}
