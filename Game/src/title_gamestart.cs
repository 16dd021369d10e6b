/*
 * Runs the title screen's start flow, from the start button to loading a gameplay scene. On start
 * it checks the Android contacts permission and initialises game services. It then creates an
 * account or logs into one, and runs a fixed chain of server requests where each success callback
 * starts the next request. Every account path stores uuid, user key and service key in Memory,
 * saves them through msystem.SaveUUID and joins at CheckBlockUser. From there the chain loads
 * properties, user data, flowers, reward records, treasure hunt, collection quests, badges,
 * cooltimes and the advertising id. A small state machine then creates any missing starter
 * cooltimes and picks the tutorial or main scene, while failures close the loading UI, show an
 * alert and send "CancelGameStart" to this object's PlayMakerFSM.
 */
using System;
using System.Collections.Generic;
using SA.Android.Manifest;
using SA.Android.SupportV4.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Syderex.CodeExtensions;

/// <summary>
/// Keeps per-attempt state in its fields, and every server request after login reads the
/// credentials that the account callbacks put into Memory.Instance.
/// </summary>
public class title_gamestart : MonoBehaviour
{
    #region Editor_parameter
    /// <summary>
    /// Prefab that Click_GameStart instantiates when no saved UUID exists.
    /// </summary>
    public GameObject nicknamePanel;
    /// <summary>
    /// Instance made from nicknamePanel; it is kept here but not destroyed anywhere in this class.
    /// </summary>
    GameObject getnicknamePanel;

    /// <summary>
    /// Null or empty until SetUserProperties runs, after which it holds "success", so
    /// Get_PushToken_Failed acts at most until the first properties request.
    /// </summary>
    private string PushToken;
    /// <summary>
    /// True when Tutorial_Check finds no cooltime for Memory.Instance.pot_id[1]; GameStart reads it
    /// to choose "3_tutorial" over "4_main".
    /// </summary>
    bool firsttuto;

    /// <summary>
    /// Login panel handed to Login_Account; CheckBlockUser destroys it once an account is in hand.
    /// </summary>
    GameObject Get_login_Panel;
    /// <summary>
    /// Set by SaveNewUUID so GetUserData stops early, because the create-account response already
    /// carried the user data and SettingUserData has already started the later loads.
    /// </summary>
    bool creatuser;
    title_main t_main;

    /// <summary>
    /// Declared in the order Setup_GameProccess walks through them, each state handing over to the
    /// next one.
    /// </summary>
    enum State_Initailize
    {
        LadyBug_Small_Cooltime,
        LadyBug_Big_Cooltime,
        Tutorial_Check,
        Game_Start
    }

    /// <summary>
    /// Stays at the state whose cooltime request is pending, so SetCoolTimeAccept can re-enter that
    /// same state.
    /// </summary>
    State_Initailize Current_State;
    #endregion Editor_parameter

    void Start()
    {
        // Cached because the progress calls in nearly every later step go through it.
        t_main = GetComponent<title_main>();

        // The permission check runs only on Android, and on other platforms Start goes straight to
        // game services initialisation.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AN_ActivityCompat.CheckSelfPermission(AMM_ManifestPermission.WRITE_CONTACTS) == AN_PackageManager.PERMISSION_GRANTED)
            {
                Debug.Log("WRITE_CONTACTS Permission Granted");
            }
            else
            {
                Debug.Log("WRITE_CONTACTS Permission Denied");
                // Passes this object and the method name "Request_Permission" to the alert,
                // together with text ids 592 and 3.
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(592), msystem.TextLoad(3), this.gameObject, 5, "Request_Permission");
            }
        }
        // Runs on every platform whatever the permission state, and the result arrives in
        // Result_GamerServicesInitialize.
        GameServies_Manager.Instance.Initialize(Result_GamerServicesInitialize);
    }

    /// <summary>
    /// Grant and a "don't ask again" choice both end quietly, and any other outcome shows the same
    /// permission alert as Start again.
    /// </summary>
    public void Result_Check_Permission(bool IsGranted, AndroidNative_Manager.PERMISSION_RESULT IsSelected)
    {
        if (IsGranted)
        {
            return;
        }
        else if (IsSelected == AndroidNative_Manager.PERMISSION_RESULT.DontAskAgain)
        {
            return;
        }

        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(592), msystem.TextLoad(3), this.gameObject, 5, "Request_Permission");
    }

    public void Request_Permission()
    {
        // True when the platform wants an explanation first, and in that case no request is made
        // and only alert 596 is shown.
        bool is_Permission_Rationale = SA.Android.SupportV4.App.AN_ActivityCompat.ShouldShowRequestPermissionRationale(AMM_ManifestPermission.WRITE_CONTACTS);

        Debug.Log("ShouldShowRequestPermissionRationale: " + is_Permission_Rationale);

        if (is_Permission_Rationale)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(596), msystem.TextLoad(3), 0, "");
        }
        else
        {
            List<AMM_ManifestPermission> permissions = new List<AMM_ManifestPermission>();
            permissions.Add(AMM_ManifestPermission.WRITE_CONTACTS);

            // The callback walks every grant result, so a denial shows alert 594 once per denied
            // permission; only WRITE_CONTACTS is asked for, so at most once.
            AN_ActivityCompat.RequestPermissions(permissions.ToArray(), (result) =>
            {
                foreach (AN_PermissionsRequestResponce response in result.GrantResults)
                {
                    Debug.Log("RequestPermissions:");
                    Debug.Log(response.Permission + " / " + response.GrantResult);

                    if (response.GrantResult == AN_PackageManager.PERMISSION_DENIED)
                    {
                        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594), msystem.TextLoad(3), 0, "");
                    }
                }
            });
        }
    }

    /// <summary>
    /// Does nothing on success, and on failure only warns the player; the start flow is not
    /// blocked.
    /// </summary>
    private void Result_GamerServicesInitialize(bool result)
    {
        if (result == false)
        {
            // iPhone players get text 563, and every other platform gets 562.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(563), msystem.TextLoad(3), 0, "");
            }
            else
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(562), msystem.TextLoad(3), 0, "");
            }
        }
    }

    /// <summary>
    /// Entry point of the start button, and only this path and the login methods lead into
    /// CheckBlockUser.
    /// </summary>
    public void Click_GameStart()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

        // With no saved UUID a new account is needed, so the nickname panel opens at z = 50 and
        // receives the "show_win" event.
        if (!msystem.CheckUUID())
        {
            // New Game Start
            getnicknamePanel = Instantiate(nicknamePanel, new Vector3(0f, 0f, 50f), Quaternion.identity);
            getnicknamePanel.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        }
        else
        {
            // A saved UUID skips account creation and login and goes straight to the validation
            // chain, using the credentials already held in Memory.
            CheckBlockUser();
        }
    }

    /// <summary>
    /// a_type picks the account kind: 0 guest, 1 Facebook, 2 own SydeRex account, 3 Google Play, 4
    /// Apple. Type 0 needs no dictionary, but types 1 to 4 index a_dic directly, so a null
    /// dictionary or a missing key throws before any request goes out.
    /// </summary>
    public void GetNewUUID(int a_type, Dictionary<string, string> a_dic = null)
    {
        // The loading overlay goes up before the type is checked, so the default branch must close
        // it again.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

        // Every type posts to the same create endpoint, and the "type" field tells them apart on
        // the server.
        string targeturl = Memory.Instance.serverUrl + "/ajax_CreateAccount.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        switch (a_type)
        {
            //비회원 시작
            case 0:
                // Memory.Instance.Account is set before the request, and no failure path in this
                // class sets it back.
                Memory.Instance.Account = 0;

                reqDataDic.Add("type", "0");
                break;

            //페이스북 시작
            case 1:
                Memory.Instance.Account = 1;

                reqDataDic.Add("type", "1");
                reqDataDic.Add("id", a_dic["fb_email"]);
                reqDataDic.Add("token", a_dic["fb_token"]);
                break;

            //SydeRex 회원
            case 2:
                Memory.Instance.Account = 2;

                reqDataDic.Add("type", "2");
                reqDataDic.Add("id", a_dic["id"]);
                reqDataDic.Add("Password", a_dic["Password"]);
                reqDataDic.Add("Question", a_dic["Question"]);
                reqDataDic.Add("Answer", a_dic["Answer"]);
                // Only the own-account type records the id up front, and Fail_CreateAccount and
                // the non-zero results in SaveNewUUID set it back to null.
                Memory.Instance.userid = a_dic["id"];
                break;

            // Google Play UUID
            case 3:
                Memory.Instance.Account = 3;

                reqDataDic.Add("type", "3");
                reqDataDic.Add("token", a_dic["token"]);
                // Sent with the token in both this create request and the type 3 login request.
                reqDataDic.Add("google_verify_version", "1");
                break;

            // Apple ID UUID
            case 4:
                Memory.Instance.Account = 4;

                reqDataDic.Add("type", "4");
                reqDataDic.Add("id", a_dic["id"]);
                reqDataDic.Add("apple_public_key_url", a_dic["apple_public_key_url"]);
                reqDataDic.Add("apple_signature", a_dic["apple_signature"]);
                reqDataDic.Add("apple_salt", a_dic["apple_salt"]);
                reqDataDic.Add("apple_time_stamp", a_dic["apple_time_stamp"]);
                break;

            // An unknown type sends nothing and shows alert 552.
            default:
                GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(552), msystem.TextLoad(3), 0, "");
                return;
        }

        // Fired only after a valid type was chosen, so an unknown type never moves the FSM.
        GetComponent<PlayMakerFSM>().Fsm.Event("GameStart");

        // The nickname is optional, and if present and non-empty it is URL-escaped as UTF-8 before
        // it is sent; type 0 with a null dictionary skips it.
        if (a_dic != null && a_dic.ContainsKey("nick") && !string.IsNullOrEmpty(a_dic["nick"]))
            reqDataDic.Add("nick", WWW.EscapeURL(a_dic["nick"], System.Text.Encoding.UTF8));

        // Server results, including error codes, go to SaveNewUUID, and request failures go to
        // Fail_CreateAccount.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<CreateAccountResult>(targeturl, reqDataDic, SaveNewUUID, Fail_CreateAccount);
    }

    /// <summary>
    /// Handles request failures of account creation, shows the generic text 38 alert and cancels
    /// the FSM start.
    /// </summary>
    void Fail_CreateAccount(int result, string message)
    {
        Debug.Log("Fail_CreateAccount");
        Memory.Instance.userid = null;
        GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, "");
    }

    /// <summary>
    /// Maps the create-account result code to an outcome, and every branch closes the loading
    /// overlay on the last line.
    /// </summary>
    void SaveNewUUID(CreateAccountResult getuuid)
    {
        if (getuuid.result == 0)
        {
            // The new-user session event is sent only on a successful create, before the keys are
            // stored.
            IGAWorks_Manager.Instance.NewUserSession("Account_Create");

            Memory.Instance.uuid = getuuid.uuid;
            Memory.Instance.userkey = getuuid.key.ToString();
            Memory.Instance.svkey = getuuid.service_serial.ToString();

            msystem.SaveUUID(Memory.Instance.uuid, Memory.Instance.userkey, Memory.Instance.svkey);

            // The account's data comes back inside this response, so no separate data request is
            // needed for a new account.
            System.Xml.XmlDocument xmldata = new System.Xml.XmlDocument();
            // A null resolver stops the parser from fetching external resources named in the
            // server text.
            xmldata.XmlResolver = null;
            // Wrapping in a <content> root lets a body with several top-level elements parse as
            // one document.
            xmldata.LoadXml(string.Format("<content>{0}</content>", getuuid.user_data));
            // Stores the data and starts the flower-list chain at once, before the block check
            // below has answered.
            SettingUserData(xmldata);

            // Must be set before CheckBlockUser's chain reaches GetUserData, which reads it to
            // stop there.
            creatuser = true;

            CheckBlockUser();
        }
        else if (getuuid.result == 545)
        {
            // Codes 545, 500 and 205 each have their own text (173, 210, 598), and every other
            // non-zero code uses 211; all of them clear the id and cancel the FSM.
            Memory.Instance.userid = null;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(173), msystem.TextLoad(3), 0, "");
        }
        else if (getuuid.result == 500)
        {
            Memory.Instance.userid = null;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(210), msystem.TextLoad(3), 0, "");
        }
        else if (getuuid.result == 205)
        {
            Memory.Instance.userid = null;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(598), msystem.TextLoad(3), 0, "");
        }
        else
        {
            Memory.Instance.userid = null;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(211), msystem.TextLoad(3), 0, "");
        }

        // Closes the overlay even on success, where CheckBlockUser has already shown the download
        // progress instead.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
    }

    // Login Account
    public void Login_Account_GameServices(int type, Dictionary<string, string> dic)
    {
        // Logs in with a Google Play or Apple game-service credential, and the dictionary must
        // hold the keys its type reads.
        string targeturl = Memory.Instance.serverUrl + "/ajax_AccountLogin.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        // Only types 3 and 4 send anything, and any other value returns with no request and no
        // callback.
        switch (type)
        {
            // GPGS Login
            case 3:
                reqDataDic.Add("type", 3.ToString());
                reqDataDic.Add("token", dic["token"]);
                reqDataDic.Add("google_verify_version", "1");

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AccountLoginResult>(targeturl, reqDataDic, LoadGameServicesUUID_GPGS, LoginFaile);
                break;
            // Game Center Login
            case 4:
                reqDataDic.Add("type", 4.ToString());
                reqDataDic.Add("id", dic["id"]);
                // Of all the fields in this request, only the Apple public key URL is URL-escaped.
                reqDataDic.Add("apple_public_key_url", WWW.EscapeURL(dic["apple_public_key_url"]));
                reqDataDic.Add("apple_signature", dic["apple_signature"]);
                reqDataDic.Add("apple_salt", dic["apple_salt"]);
                reqDataDic.Add("apple_time_stamp", dic["apple_time_stamp"]);

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AccountLoginResult>(targeturl, reqDataDic, LoadGameServicesUUID_GC, LoginFaile);
                break;
        }
    }

    /// <summary>
    /// Google Play login result: on success it records account type 3, stores and saves the keys
    /// and joins the validation chain.
    /// </summary>
    void LoadGameServicesUUID_GPGS(AccountLoginResult getuuid)
    {
        // Closed first, so the overlay goes away on both the success and the failure path.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        if (getuuid.result == 0)
        {
            Memory.Instance.Account = 3;

            Memory.Instance.uuid = getuuid.uuid;
            Memory.Instance.userkey = getuuid.key.ToString();
            Memory.Instance.svkey = getuuid.service_key.ToString();

            msystem.SaveUUID(Memory.Instance.uuid, Memory.Instance.userkey, Memory.Instance.svkey);

            CheckBlockUser();
        }
        else
        {
            // Login failures set the id to an empty string, while create failures set it to null.
            Memory.Instance.userid = string.Empty;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(558), msystem.TextLoad(3), 0, "");
        }
    }

    /// <summary>
    /// Same handling as LoadGameServicesUUID_GPGS for Apple logins, with account type 4 and failure
    /// text 559.
    /// </summary>
    void LoadGameServicesUUID_GC(AccountLoginResult getuuid)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        if (getuuid.result == 0)
        {
            Memory.Instance.Account = 4;

            Memory.Instance.uuid = getuuid.uuid;
            Memory.Instance.userkey = getuuid.key.ToString();
            Memory.Instance.svkey = getuuid.service_key.ToString();

            msystem.SaveUUID(Memory.Instance.uuid, Memory.Instance.userkey, Memory.Instance.svkey);

            CheckBlockUser();
        }
        else
        {
            Memory.Instance.userid = string.Empty;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(559), msystem.TextLoad(3), 0, "");
        }

    }

    /// <summary>
    /// Starts a Facebook (1) or own-account (2) login, and sets the id, fires "GameStart" and shows
    /// loading before the type is checked.
    /// </summary>
    public void Login_Account(string id, string token, int account_type, GameObject loginPanel)
    {
        // A null panel leaves any earlier stored panel in place.
        if (loginPanel != null)
            Get_login_Panel = loginPanel;

        // Recorded before the server answers, and the failure callbacks reset it to an empty
        // string.
        Memory.Instance.userid = id;
        GetComponent<PlayMakerFSM>().Fsm.Event("GameStart");

        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

        string targeturl = Memory.Instance.serverUrl + "/ajax_AccountLogin.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        // Any other account_type sends no request, so the loading overlay shown above is never
        // closed by a callback.
        switch (account_type)
        {
            //페이스북 로그인
            case 1:
                reqDataDic.Add("type", "1");
                reqDataDic.Add("id", id);
                reqDataDic.Add("token", token);

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AccountLoginResult>(targeturl, reqDataDic, LoadFacebookUUID, LoginFaile);
                break;

            //SydeRex 회원
            case 2:
                reqDataDic.Add("type", "2");
                reqDataDic.Add("id", id);
                // The own-account login sends the result of scr_PasswordEnc.GetEncPassword applied
                // to the token, not the raw value.
                reqDataDic.Add("Password", scr_PasswordEnc.GetEncPassword(token));

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AccountLoginResult>(targeturl, reqDataDic, LoadOwloginUUID, LoginFaile);
                break;
        }
    }

    /// <summary>
    /// Facebook login result: account type 1 on success, otherwise text 23 and an FSM cancel.
    /// </summary>
    void LoadFacebookUUID(AccountLoginResult getuuid)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        if (getuuid.result == 0)
        {
            Memory.Instance.Account = 1;

            Memory.Instance.uuid = getuuid.uuid;
            Memory.Instance.userkey = getuuid.key.ToString();
            Memory.Instance.svkey = getuuid.service_key.ToString();

            msystem.SaveUUID(Memory.Instance.uuid, Memory.Instance.userkey, Memory.Instance.svkey);

            CheckBlockUser();
        }
        else
        {
            Memory.Instance.userid = string.Empty;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(23), msystem.TextLoad(3), 0, "");
        }
    }

    /// <summary>
    /// Shared request-failure handler for every login request, and unlike the result handlers it
    /// leaves Memory.Instance.userid as it is.
    /// </summary>
    void LoginFaile(int result, string msg)
    {
        Debug.Log("LoginFaile : " + result + " / " + msg);
        GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, "");
    }

    /// <summary>
    /// Own-account login result: success matches the other logins, code 500 shows text 24 and any
    /// other code shows text 25.
    /// </summary>
    void LoadOwloginUUID(AccountLoginResult getuuid)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        if (getuuid.result == 0)
        {
            Memory.Instance.Account = 2;

            Memory.Instance.uuid = getuuid.uuid;
            Memory.Instance.userkey = getuuid.key.ToString();
            Memory.Instance.svkey = getuuid.service_key.ToString();

            msystem.SaveUUID(Memory.Instance.uuid, Memory.Instance.userkey, Memory.Instance.svkey);

            CheckBlockUser();
        }
        else if (getuuid.result == 500)
        {
            Memory.Instance.userid = string.Empty;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(24), msystem.TextLoad(3), 0, "");
        }
        else
        {
            Memory.Instance.userid = string.Empty;
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(25), msystem.TextLoad(3), 0, "");
        }
    }

    /// <summary>
    /// Joining point of every account path. It also starts the ordered data chain, and each of its
    /// steps shows progress n of 11.
    /// </summary>
    void CheckBlockUser()
    {
        Debug.Log("CheckBlockUser");

        // Fired again because a returning player from Click_GameStart reaches here without any
        // earlier "GameStart" event.
        GetComponent<PlayMakerFSM>().Fsm.Event("GameStart");

        // Destroyed at once so the login UI is gone before the download progress appears.
        if (Get_login_Panel != null)
        {
            DestroyImmediate(Get_login_Panel);
        }

        t_main.ShowDownloadData(1, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_CheckValidate.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        // Only a result code comes back, and ResultBlockUser treats 201 as blocked and every other
        // code as allowed.
        UnDisposableObjectsManager.m_HttpRequester.Request_None_Data(targeturl, reqDataDic, ResultBlockUser);
    }

    void ResultBlockUser(int result, string message)
    {
        Debug.Log("ResultBlockUser");

        // A blocked account hides progress and shows texts 18 and 19 with alert type 2 and the
        // "block_alert_link" setting value, then cancels the start.
        if (result == 201)
        {
            t_main.HideDownloadData();
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(18), msystem.TextLoad(19), 2, msystem.SettingLoad("block_alert_link"));
            GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
        }
        else
        {
            // Any code other than 201, including one that is not 0, continues the chain.
            Get_PushToken();
        }
    }

    /// <summary>
    /// No push token is requested here, and the chain goes on with a null token.
    /// </summary>
    void Get_PushToken()
    {
        Debug.Log("Get_PushToken");
        SetUserProperties(null);
    }

    /// <summary>
    /// Acts only while no properties request has been made, since SetUserProperties replaces the
    /// field with "success".
    /// </summary>
    void Get_PushToken_Failed()
    {
        // Null or empty both count as no token yet.
        if (string.IsNullOrEmpty(PushToken))
        {
            Debug.Log("Get_PushToken_Failed : Entry!");
            SetUserProperties(null);
        }
    }

    /// <summary>
    /// Sends the client version, build number, push token and device type, and uses this object's
    /// HttpRequester, which returns parsed XML and a failure callback without arguments.
    /// </summary>
    void SetUserProperties(string pushToken)
    {
        // Keeps the given token only while the request is being built, and the line after dispatch
        // overwrites it.
        PushToken = pushToken;

        Debug.Log("SetUserProperties / pushToken : " + pushToken);
        t_main.ShowDownloadData(2, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);
        // The content version comes from the dev setting "Version_client", while the build number
        // comes from VersionInfo.
        reqDataDic.Add("ContentsVersion", msystem.SettingDevLoad("Version_client"));
        reqDataDic.Add("BuildNo", VersionInfo.BuildNumber);
        reqDataDic.Add("PushToken", pushToken);
        // Fixed at "1" on every platform, unlike device_type in Request_ADID, which depends on the
        // platform.
        reqDataDic.Add("DeviceType", "1");

        GetComponent<HttpRequester>().Request_Form(targeturl, reqDataDic, GetUserData, Fail_GetUserProperties);

        // From here on Get_PushToken_Failed no longer sends a second request.
        PushToken = "success";
    }

    void Fail_GetUserProperties()
    {
        Debug.Log("Fail_GetUserProperties");
        t_main.HideDownloadData();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, "");
        GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
    }

    /// <summary>
    /// Copies profile fields from the properties XML into Memory, and each element must be present,
    /// since Item(0) gives null for a missing node and reading InnerText would throw.
    /// </summary>
    void GetUserData(System.Xml.XmlDocument xmldata)
    {
        t_main.ShowDownloadData(3, 11, 21);

        Memory.Instance.user_Equip_slot_1_badge = xmldata.SelectNodes("//badge_slot_1").Item(0).InnerText;
        Memory.Instance.user_Equip_slot_2_emoti = xmldata.SelectNodes("//badge_slot_2").Item(0).InnerText;
        Memory.Instance.user_Equip_slot_3_pet = xmldata.SelectNodes("//badge_slot_3").Item(0).InnerText;
        Memory.Instance.user_nick = xmldata.SelectNodes("//nickname").Item(0).InnerText;
        Memory.Instance.user_comment = xmldata.SelectNodes("//comment").Item(0).InnerText;
        Memory.Instance.user_avataid = xmldata.SelectNodes("//avata").Item(0).InnerText;
        Memory.Instance.user_illustid = xmldata.SelectNodes("//avataillust").Item(0).InnerText;
        Memory.Instance.user_cntmandrake = xmldata.SelectNodes("//cntmandrake").Item(0).InnerText;
        Memory.Instance.user_cntillust = xmldata.SelectNodes("//cntillust").Item(0).InnerText;

        // An avatar id of "0" is stored as "1".
        if (Memory.Instance.user_avataid == "0")
        {
            Memory.Instance.user_avataid = "1";
        }

        // New accounts stop here, since SaveNewUUID already ran SettingUserData, which started the
        // flower chain.
        if (creatuser)
        {
            Debug.Log("GetUserData : creatuser true");
            return;
        }

        Debug.Log("GetUserData : creatuser false");

        LoadServerData();
    }

    /// <summary>
    /// Returning players fetch the same user-data block that the create response carries for new
    /// ones.
    /// </summary>
    void LoadServerData()
    {
        Debug.Log("LoadServerData");
        t_main.ShowDownloadData(4, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetUserData_v3.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();
        reqDataDic.Add("user_key", Memory.Instance.userkey);
        reqDataDic.Add("uuid", Memory.Instance.uuid);

        // Success hands the XML to LoadUdata, and a failure shows the generic alert through
        // Fail_GetUserData.
        GetComponent<HttpRequester>().Request_Form(targeturl, reqDataDic, LoadUdata, Fail_GetUserData);
    }

    /// <summary>
    /// Shared failure exit for the later steps: it hides progress, shows text 38 and cancels the
    /// FSM start, and Fail_Connect routes structured failures here.
    /// </summary>
    void Fail_GetUserData()
    {
        Debug.Log("Fail_GetUserData");
        t_main.HideDownloadData();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, "");
        GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
    }

    /// <summary>
    /// Bridges the form-request callback to SettingUserData, so both new and returning accounts
    /// parse user data the same way.
    /// </summary>
    void LoadUdata(System.Xml.XmlDocument xmldata)
    {
        Debug.Log("LoadUdata");
        SettingUserData(xmldata);
    }

    /// <summary>
    /// Stores each user-data block in Memory and then starts the flower-list request, and each
    /// listed element must exist in the XML.
    /// </summary>
    void SettingUserData(System.Xml.XmlDocument xmldata)
    {
        Debug.Log("SettingUserData");

        // The index order matters, because each index below maps to one Memory field (0 udata, 1
        // ubookn, … 8 explore).
        string[] userdata_list = new string[] { "//udata", "//ubookn", "//ubookr", "//uillust", "//useed", "//ututorial", "//umaterial", "//ubook_c", "//explore" };

        // Blocks 0, 3, 7 and 8 are kept as raw text, and the rest go through DataSlotList.Parse.
        Memory.Instance.LoadUserData = xmldata.SelectNodes(userdata_list[0]).Item(0).InnerText;
        Memory.Instance.LoadBookDataNormal = DataSlotList.Parse(xmldata.SelectNodes(userdata_list[1]).Item(0).InnerText);
        Memory.Instance.LoadBookDataRare = DataSlotList.Parse(xmldata.SelectNodes(userdata_list[2]).Item(0).InnerText);

        Memory.Instance.LoadIllustData = xmldata.SelectNodes(userdata_list[3]).Item(0).InnerText;

        Memory.Instance.LoadShopItem = DataSlotList.Parse(xmldata.SelectNodes(userdata_list[4]).Item(0).InnerText);
	    Memory.Instance.LoadTutoData = DataSlotList.Parse(xmldata.SelectNodes(userdata_list[5]).Item(0).InnerText);

	    Memory.Instance.MaterialData = DataSlotList.Parse(xmldata.SelectNodes(userdata_list[6]).Item(0).InnerText);
	    Memory.Instance.LoadMandrake3 = xmldata.SelectNodes(userdata_list[7]).Item(0).InnerText;
        Memory.Instance.LoadTamhumData = xmldata.SelectNodes(userdata_list[8]).Item(0).InnerText;

        // Continues the chain here, whether the data came from account creation or from
        // LoadServerData.
        GetFlowerData();
    }

    /// <summary>
    /// Fits the (code, message) failure shape of the structured requester and ignores both values.
    /// </summary>
    void Fail_Connect(int result, string error)
    {
        Fail_GetUserData();
    }

    /// <summary>
    /// Step 5: requests the player's flower list, and a failure goes to the shared alert.
    /// </summary>
    void GetFlowerData()
    {
        Debug.Log("GetFlowerData");
        t_main.ShowDownloadData(5, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetFlowerList.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("user_key", Memory.Instance.userkey);
        reqDataDic.Add("uuid", Memory.Instance.uuid);

        // Uses the shared structured requester, while the XML steps use this object's
        // HttpRequester.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<FlowerDataList2>(targeturl, reqDataDic, LoadFlowerData, Fail_Connect);
    }

    /// <summary>
    /// Saves one flower entry for each configured slot, then moves on to the reward records.
    /// </summary>
    void LoadFlowerData(FlowerDataList2 flowerData)
    {
        Debug.Log("LoadFlowerData");

        // The loop count comes from the "use_flower_count" setting, not from the response, so
        // flowerDatas must hold at least that many entries.
        for (int i = 0; i < msystem.SettingLoad("use_flower_count").ToInt(); i++)
        {
            string podkey = flowerData.flowerDatas[i].pod_key.ToString();
            string podid = flowerData.flowerDatas[i].podid.ToString();
            int mandrakeid = flowerData.flowerDatas[i].mandrakeid;
            int rare = flowerData.flowerDatas[i].rare;
            int seedtype = flowerData.flowerDatas[i].seedtype;
            int endtime_scalar = flowerData.flowerDatas[i].endtime_scalar;
            string endtime_scalar_origin = flowerData.flowerDatas[i].endtime_scalar_origin.ToString();
            int resttime = flowerData.flowerDatas[i].resttime;

            // Reconstructs a start time from the seconds the server reports: resttime 120 gives
            // local time now minus two minutes.
            System.DateTime resettime = System.DateTime.Now.AddSeconds(resttime * -1);
            // The time is sent as DateTime.ToString() text in the current culture's format.
            msystem.ChangeFlowerTime(podkey, podid, resettime.ToString(), endtime_scalar, mandrakeid, rare, seedtype, endtime_scalar_origin);
        }

        // Comes after all configured slots are saved, so the next request runs only once the
        // flower data is in place.
        GetSNSPostState();
    }

    /// <summary>
    /// Step 6: fetches the list of acquired reward records, which the next callback turns into the
    /// share-reward flags.
    /// </summary>
    void GetSNSPostState()
    {
        Debug.Log("GetSNSPostState");
        t_main.ShowDownloadData(6, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetRewardSystemAcquiredList.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RewardSystemAcquiredList>(targeturl, reqDataDic, ResultSNSPostState, Fail_Connect);
    }

    /// <summary>
    /// A result of 0 stores three flag lists, one per mandrake share record type, and any other
    /// code goes to the shared failure with that code.
    /// </summary>
    void ResultSNSPostState(RewardSystemAcquiredList result)
    {
        Debug.Log("ResultSNSPostState");
        if (result.result == 0)
        {
            Memory.Instance.SNSResultNormal = RewardSystemAcquiredList.ConvertChunkTypeToBoolList(result.GetAcquiredRecordChunkList(GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal));
		    Memory.Instance.SNSResultRare = RewardSystemAcquiredList.ConvertChunkTypeToBoolList(result.GetAcquiredRecordChunkList(GlobalConsts.RewardRecordType.TwitterShareMandrakeRare));
		    Memory.Instance.SNSResultMix = RewardSystemAcquiredList.ConvertChunkTypeToBoolList(result.GetAcquiredRecordChunkList(GlobalConsts.RewardRecordType.TwitterShareMandrakeMix));
            GetTreasureHuntList();
        }
        else
        {
            Fail_Connect(result.result, "error");
        }
    }

    /// <summary>
    /// Step 7: fetches the treasure-hunt states for this account.
    /// </summary>
    void GetTreasureHuntList()
    {
        Debug.Log("GetTreasureHuntList");
        t_main.ShowDownloadData(7, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetTreasureHuntStateList.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetTreasureHuntStateListResponse>(targeturl, reqDataDic, GetTreasureHuntListResult, Fail_Connect);
    }

    /// <summary>
    /// Rebuilds the treasure-hunt list from the response, and any entry that has expired sets the
    /// reset flag.
    /// </summary>
    void GetTreasureHuntListResult(GetTreasureHuntStateListResponse result)
    {
        Debug.Log("GetTreasureHuntListResult");
        // Cleared before the result is checked, so a failed response leaves no banner.
        Memory.Instance.TreasuerEventBanner = null;
        
        // Replaced before the result check, so after a failure the list is empty and not the old
        // one.
        Memory.Instance.TreasureMandrakeList = new List<Dictionary<string, string>>();
        if (result.result == 0)
        {
            // 보물찾기 이벤트 리스트
            for (int i = 0; i < result.stete_list.Count; i++)
            {
                // The mandrake type is lowered by 3 before the lookup, so a type of 4 is looked up
                // as "1".
                Dictionary<string, string> tList = msystem.GetMandrakeData((result.stete_list[i].mandrake_type - 3).ToString(), result.stete_list[i].mandrake_id.ToString());

                // Dictionary.Add throws if the returned dictionary already holds "is_complete" or
                // "slot_idx".
                tList.Add("is_complete", result.stete_list[i].is_complete.ToString());
                tList.Add("slot_idx", result.stete_list[i].slot_idx.ToString());

                Memory.Instance.TreasureMandrakeList.Add(tList);
                
                //기간이 끝났으면 초기화 시킵니다.
                if (result.stete_list[i].left_expire_second <= 0)
                {
                    // Only ever set to true here, and this method never sets it back to false.
                    Memory.Instance.ResetTreasureMandrake = true;
                }
            }
            GetCollectionQuestList();
        }
        else
        {
            // The server's code is dropped here and 0 is passed, which Fail_Connect ignores
            // anyway.
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Step 8: requests the completed collection quests, and the answer goes to SetMailList.
    /// </summary>
    public void GetCollectionQuestList()
    {
        Debug.Log("GetCollectionQuestList");

		t_main.ShowDownloadData(8, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetCompleteCollectQuestList.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<CompleteCollectQuestList>(targeturl, reqDataDic, SetMailList, Fail_Connect);
    }

    /// <summary>
    /// On result 0 it stores the completed-collection list and goes on to badges, and any other
    /// code ends in the shared failure.
    /// </summary>
    void SetMailList(CompleteCollectQuestList result)
    {
        Debug.Log("SetMailList");
        if (result.result == 0)
        {
            Memory.Instance.LoadCollectionReward = result.ToListFromCompleteChunk();
            GetBadgeInventoryList();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Step 9: requests the badge inventory.
    /// </summary>
    void GetBadgeInventoryList()
    {
        Debug.Log("GetBadgeInventoryList");
        t_main.ShowDownloadData(9, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetBadgeInventoryList.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BadgeInventoryListResponse>(targeturl, reqDataDic, SetBadgeInventoryList, Fail_Connect);
    }

    /// <summary>
    /// On result 0 it stores the badge list and goes on to cooltimes, and any other code ends in
    /// the shared failure.
    /// </summary>
    void SetBadgeInventoryList(BadgeInventoryListResponse result)
    {
        Debug.Log("SetBadgeInventoryList");
        if (result.result == 0)
        {
            Memory.Instance.LoadBadgeInventory = result.ToListFromBadgeInventory();
            InstallCooltime();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Step 10: requests the saved cooltimes as XML through this object's HttpRequester.
    /// </summary>
    void InstallCooltime()
    {
        Debug.Log("InstallCooltime");
        t_main.ShowDownloadData(10, 11, 21);

        string targeturl = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        // This request is the only one here that sends the key as "UUID" in upper case.
        reqDataDic.Add("UUID", Memory.Instance.uuid);
        reqDataDic.Add("user_key", Memory.Instance.userkey);

        GetComponent<HttpRequester>().Request_Form(targeturl, reqDataDic, LoadCooltimeData, Fail_GetCooltimeData);
    }

    /// <summary>
    /// Shows the same alert and cancel as Fail_GetUserData, and SetCoolTimeAccept also uses it when
    /// the server refuses a new cooltime.
    /// </summary>
    void Fail_GetCooltimeData()
    {
        Debug.Log("Fail_GetCooltimeData");
        t_main.HideDownloadData();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, "");
        GetComponent<PlayMakerFSM>().Fsm.Event("CancelGameStart");
    }

    /// <summary>
    /// Saves every &lt;row&gt; of the cooltime XML locally, then moves on to the advertising id.
    /// </summary>
    void LoadCooltimeData(System.Xml.XmlDocument xmldata)
    {
        Debug.Log("LoadCooltimeData");
        System.Xml.XmlNodeList cooltimedatalist = xmldata.SelectNodes("//row");
        // Step 11 of 11, the last progress step of the data chain.
        t_main.ShowDownloadData(11, 11, 21);

        for (int i = 0; i < cooltimedatalist.Count; i++)
        {
            // Each row must carry id, endtime_scalar_origin, resttime_scalar and item_id, because
            // a missing attribute gives a null node and reading Value throws.
            string tempID = cooltimedatalist.Item(i).Attributes.GetNamedItem("id").Value;
            string tempendtime = cooltimedatalist.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
            string tempresttime = cooltimedatalist.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
            string tempitem = cooltimedatalist.Item(i).Attributes.GetNamedItem("item_id").Value;

            // The rest time comes before the end time in this call, unlike the order the
            // attributes are read above.
            msystem.SaveCoolTimeFromServer(tempID.ToInt(), tempresttime, tempendtime, tempitem);
        }
        GetADID();
    }

    /// <summary>
    /// Asks ADsManager for the advertising id, and the answer goes to Request_ADID.
    /// </summary>
    void GetADID()
    {
        ADsManager.Instance.Get_AdvertisingID(Request_ADID);
    }

    /// <summary>
    /// Stores the advertising id, even an empty one, and reports it to the server with the device
    /// type.
    /// </summary>
    void Request_ADID(string id)
    {
        Debug.Log("Request_ADID : " + id);
        Memory.Instance.ADID = id;

        string targeturl = Memory.Instance.serverUrl + "/ajax_UpdateAdid.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("user_key", Memory.Instance.userkey);
        reqDataDic.Add("uuid", Memory.Instance.uuid);

        // Uses "0" for iPhone and "1" for every other platform.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
            reqDataDic.Add("device_type", "0");
        else
            reqDataDic.Add("device_type", "1");

        // The "adid" key is always sent, as an empty string when the id is null or empty.
        if (!string.IsNullOrEmpty(id))
        {
            reqDataDic.Add("adid", id);
            
        }
        else
        {
            reqDataDic.Add("adid", string.Empty);
        }

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<UpdateAdidResponse>(targeturl, reqDataDic, Result_Request_ADID, ResultFail_Request_ADID);
    }

    /// <summary>
    /// The update result is only logged, and every code, known or not, goes on to the setup state
    /// machine.
    /// </summary>
    void Result_Request_ADID(UpdateAdidResponse result)
    {
        switch (result.result)
        {
            case 0:
                Debug.Log("Result_Request_ADID : UpdateAdidResponse : Success");
                break;

            case 2:
                Debug.Log("Result_Request_ADID : UpdateAdidResponse : UnkownFailed");
                break;

            case 502:
                Debug.Log("Result_Request_ADID : UpdateAdidResponse : NotExistAccountFromUUID");
                break;

            default:
                break;
        }
        Setup_GameInitailize(State_Initailize.LadyBug_Small_Cooltime);
    }

    /// <summary>
    /// A failed update does not stop the start either, and setup goes on as if it had worked.
    /// </summary>
    void ResultFail_Request_ADID(int result, string message)
    {
        Debug.Log("ResultFail_Request_ADID : Server Connection fail.");
        Setup_GameInitailize(State_Initailize.LadyBug_Small_Cooltime);
    }

    /// <summary>
    /// Records the state and runs it at once, so states that need no request pass through as nested
    /// calls.
    /// </summary>
    void Setup_GameInitailize(State_Initailize state)
    {
        Debug.Log("Setup_GameInitailize : " + state);
        Current_State = state;
        Setup_GameProccess();
    }

    /// <summary>
    /// Walks the states in order. A missing cooltime 10 or 11 is created on the server, and once
    /// the reply arrives the same state runs again and finds it; present ones are skipped.
    /// </summary>
    void Setup_GameProccess()
    {
        switch (Current_State)
        {
            case State_Initailize.LadyBug_Small_Cooltime:
                
                if (msystem.LoadCoolTime(10) == null)
                {
                    // Uses its own two-step progress (1 of 2, 2 of 2) with message id 27, apart
                    // from the eleven data steps.
                    t_main.ShowDownloadData(1, 2, 27);
                    SetCoolTime(10);
                }
                else
                    Setup_GameInitailize(State_Initailize.LadyBug_Big_Cooltime);

                break;

            case State_Initailize.LadyBug_Big_Cooltime:

                if (msystem.LoadCoolTime(11) == null)
                {
                    t_main.ShowDownloadData(2, 2, 27);
                    SetCoolTime(11);
                }
                else
                    Setup_GameInitailize(State_Initailize.Tutorial_Check);

                break;

            case State_Initailize.Tutorial_Check:
		        // No cooltime for pot_id[1] yet means the player goes to the tutorial scene.
		        if (msystem.LoadCoolTime(Memory.Instance.pot_id[1]) == null)
		        {
			        firsttuto = true;
		        }
		        else
		        {
                    firsttuto = false;
                }

                Setup_GameInitailize(State_Initailize.Game_Start);

                break;

            case State_Initailize.Game_Start:

                GameStart();

                break;

            default:
                
                break;

        }
    }

    /// <summary>
    /// Creates a cooltime entry with fixed values (item 1, star 0, money 0, endtime 1) for the
    /// given id, and the reply goes to SetCoolTimeAccept.
    /// </summary>
    void SetCoolTime(int set_id)
    {
        string targeturl = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        Dictionary<string, string> reqDataDic = new Dictionary<string, string>();

        reqDataDic.Add("user_key", Memory.Instance.userkey);
        reqDataDic.Add("uuid", Memory.Instance.uuid);
        reqDataDic.Add("id", set_id.ToString());
        reqDataDic.Add("item_id", 1.ToString());
        reqDataDic.Add("star", 0.ToString());
        reqDataDic.Add("money", 0.ToString());
        reqDataDic.Add("endtime", 1.ToString());

        // A request failure here ends in the shared data-failure alert.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(targeturl, reqDataDic, SetCoolTimeAccept, Fail_Connect);
    }

    /// <summary>
    /// Saves the accepted cooltime and re-runs Current_State, and a refusal shows the cooltime
    /// failure alert and cancels the start.
    /// </summary>
    void SetCoolTimeAccept(AddNewCoolTimeResult result)
    {
            if (result.is_success)
            {
                // The server's endtime is passed as both the rest-time and end-time arguments.
                msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());
                // Re-running the same state lets LoadCoolTime find the saved entry, so the machine
                // advances and does not ask again.
                Setup_GameInitailize(Current_State);
            }
            else
                Fail_GetCooltimeData();
    }

    /// <summary>
    /// Hides the progress display and loads the tutorial or main scene, depending on firsttuto.
    /// </summary>
    void GameStart()
    {
        t_main.HideDownloadData();

        if (firsttuto)
        {
            SceneManager.LoadScene("3_tutorial");
        }
        else if (!firsttuto)
        {
            SceneManager.LoadScene("4_main");
        }
    }
}
