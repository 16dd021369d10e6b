/*
 * Drives the settings window. When shown, it fills the toggles and sliders from saved preferences.
 * Each button handler flips one saved setting, updates the matching Memory field and then redraws
 * every control through ResetToggle. Sound settings take effect locally through System_Sound,
 * while the push setting changes only after ajax_SetOption answers. The window also holds account
 * actions: returning to the title scene, a full voice download routed through that path, and
 * account deletion. Deletion is guarded by a confirm dialog, a typed random code and a server call
 * that wipes local data on success. Dialogs call back into this component by method name.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using static HttpRequester_ForStructure;

public class Menu_Config : MonoBehaviour
{
    public UILabel Version_Label;
    public GameObject Btn_Quit;
    public UIToggle Toggle_SE;
    public UIToggle Toggle_PUSH;
    public UIToggle Toggle_VOICE;
    public UIToggle Toggle_VOICE_PLAY;
    public UIToggle Toggle_TOWN;
    public UISlider Slider_BGM;
    public UISlider Slider_GroupCount;
    public UILabel GroupCount_Label;

    /// <summary>
    /// Four-digit code generated for the current deletion attempt; DeleteAccountConfirm2 compares
    /// the typed text against it.
    /// </summary>
    private string set_delete_key;

    public void ShowConfig()
    {
        msystem.Font_Reset(this.gameObject);

        string tmp_login_id = msystem.TextLoad(22);

        msystem.LoadUUID();

        // The label's last field shows Memory.Instance.svkey as read after LoadUUID has run.
        tmp_login_id = Memory.Instance.svkey;

        Version_Label.text = string.Format(msystem.TextLoad(244), msystem.SettingDevLoad("Version_client"), msystem.SettingLoad("Version_contents"), tmp_login_id);//client
        ResetToggle();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    /// <summary>
    /// Redraws every control from stored state. Each handler calls it after saving, so the controls
    /// mirror storage rather than whatever the click left on screen.
    /// </summary>
    private void ResetToggle()
    {
        int groupCount = Load.LoadInt("HouseGroupCount");
        // Stored counts outside 1..4 fall back to 4. The slider maps 1..4 onto 0..1 in steps of
        // 1/3: a count of 3 gives (3-1)/3 ≈ 0.667, the inverse of Config_GroupCount.
        if (groupCount < 1 || groupCount > 4)
        {
            groupCount = 4;
        }
        Slider_GroupCount.value = (groupCount - 1) / 3f;

        Toggle_TOWN.value = Load.LoadBool("SET_TOWN");//저퀄리티
        Toggle_SE.value = Load.LoadBool("SET_SE");
        Toggle_PUSH.value = Load.LoadBool("SET_PUSH");

        // Defaults to 0.5 when no volume has been saved.
        Slider_BGM.value = (float)Storage.Load("SET_BGM_VOLUME", 0.5f);



        // Toggle_VOICE_PLAY follows SET_VOICE, while Toggle_VOICE follows the in-memory
        // VoicePlayState, which Config_VOICE_DOWN persists under VOICE_PLAY_STATE.
        Toggle_VOICE_PLAY.value = (bool)Storage.Load("SET_VOICE");
        Toggle_VOICE.value = Memory.Instance.VoicePlayState;
    }
    /// <summary>
    /// Turning voice off happens at once. Turning it on first asks for confirmation (text 307),
    /// with Config_VOICE_DOWN as the accept callback.
    /// </summary>
    private void Config_VOICE_Confirm()
    {
        if (Memory.Instance.VoicePlayState == true)
        {
            Config_VOICE_DOWN();
        }
        else
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(307), msystem.TextLoad(10), this.gameObject, "Config_VOICE_DOWN", "Config_VOICE_Cancel");
        }
    }
    /// <summary>
    /// Nothing was saved, so redrawing from stored state puts the toggle back to its previous
    /// value.
    /// </summary>
    private void Config_VOICE_Cancel()
    {
        ResetToggle();
    }
    private void Config_VOICE_DOWN()
    {

        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        if (Memory.Instance.VoicePlayState == false)
        {
            Storage.Save("VOICE_PLAY_STATE", true);
			Memory.Instance.VoicePlayState = true;
        }
        else
        {
            Storage.Save("VOICE_PLAY_STATE", false);
			Memory.Instance.VoicePlayState = false;
        }
        ResetToggle();
    }
    /// <summary>
    /// Flips SET_TOWN and mirrors the new value into TownLowQuality.
    /// </summary>
    private void Config_TOWN()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        if (Load.LoadBool("SET_TOWN") == false)
        {
            Save.SaveBool("SET_TOWN", true);
            Memory.Instance.TownLowQuality = true;
        }
        else
        {
            Save.SaveBool("SET_TOWN", false);
            Memory.Instance.TownLowQuality = false;
        }

        ResetToggle();
    }
    public void Config_VOICE()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        // SET_VOICE on sets VolumeVOICE to 1; off sets it to 0.
        if ((bool)Storage.Load("SET_VOICE") == false)
        {
            Storage.Save("SET_VOICE", true);
            Memory.Instance.VolumeVOICE = 1;
        }
        else
        {
            Storage.Save("SET_VOICE", false);
            Memory.Instance.VolumeVOICE = 0;
        }
        ResetToggle();

    }

    public void Config_BGM_Volume()
    {
        // Volume is floored at 0.0001 so it is never exactly zero: a slider at 0 stores 0.0001,
        // while a slider at 0.4 stores 0.4. The value is saved and applied to the main BGM channel
        // at once, with a fade time of 0.
        if (Slider_BGM.value <= 0.0001f)
        {
            Memory.Instance.VolumeBGM = 0.0001f;
        }
        else
        {
            Memory.Instance.VolumeBGM = Slider_BGM.value;
        }
        Storage.Save("SET_BGM_VOLUME", Memory.Instance.VolumeBGM);
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM, 0.0f);
    }

    /// <summary>
    /// Toggles SET_BGM. Turning it on restarts the main BGM at full volume; turning it off sets
    /// that channel's volume to 0.
    /// </summary>
    public void Config_BGM()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        if (Load.LoadBool("SET_BGM") == false)
        {
            Save.SaveBool("SET_BGM", true);
            Memory.Instance.VolumeBGM = 1;
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
        }
        else
        {
            Save.SaveBool("SET_BGM", false);
            Memory.Instance.VolumeBGM = 0;
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM, 0.0f);
            
        }
        ResetToggle();
    }
    public void Config_SE()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        if (Load.LoadBool("SET_SE") == false)
        {
            Save.SaveBool("SET_SE", true);
            Memory.Instance.VolumeSE = 1;
        }
        else
        {
            Save.SaveBool("SET_SE", false);
            Memory.Instance.VolumeSE = 0;
        }
        ResetToggle();
    }

    /// <summary>
    /// Sends the opposite of the current SET_PUSH to the server. The local flag is flipped only in
    /// SetPushOption, after a successful reply.
    /// </summary>
    public void Config_PUSH()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        string url = Memory.Instance.serverUrl + "/ajax_SetOption.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("SenderUUID", Memory.Instance.uuid);
        form.Add("user_key", Memory.Instance.userkey);
        if (Load.LoadBool("SET_PUSH") == false)
        {
            form.Add("Push", "Enable");
        }
        else
        {
            form.Add("Push", "Disable");
        }

        // Uses the HttpRequester on this GameObject rather than the shared requester, so that
        // component must be present.
        this.GetComponent<HttpRequester>().Request_Form(url, form, SetPushOption, errorHandle);
    }

    public void Config_GroupCount()
    {
        // Inverse of the mapping in ResetToggle: 0.667 gives round(3.0) = 3, 0 gives 1, and 1
        // gives 4.
        int groupCount = (int)Mathf.Round(Slider_GroupCount.value * 3 + 1);
        Save.SaveInt("HouseGroupCount", groupCount);
        GroupCount_Label.text = string.Format(msystem.TextLoad(450), groupCount);
    }
    private void errorHandle()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(161), msystem.TextLoad(3), 0);
        // After a failed request the push toggle component is disabled.
        Toggle_PUSH.enabled = false;
    }

    /// <summary>
    /// The reply body is not inspected; any successful response flips the stored flag.
    /// </summary>
    private void SetPushOption(XmlDocument xmldata)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        if (Load.LoadBool("SET_PUSH") == false)
        {
            Save.SaveBool("SET_PUSH", true);
        }
        else
        {
            Save.SaveBool("SET_PUSH", false);
        }
        ResetToggle();
    }

    /// <summary>
    /// question_send_type picks the contact route. The url route substitutes svkey into {0} of
    /// question_send_url, and any other value does nothing.
    /// </summary>
    void ContectUS()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        if (msystem.SettingLoad("question_send_type") == "email")
        {
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_SendEmail();
        }
        else if (msystem.SettingLoad("question_send_type") == "url")
        {
            Application.OpenURL(string.Format(msystem.SettingLoad("question_send_url"), Memory.Instance.svkey));
        }
    }
    void CloseWin()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
    
    void GoToExit()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

        this.GetComponent<PlayMakerFSM>().Fsm.Event("exit_game");
    }
    /// <summary>
    /// Releases asset bundles and clears the logged-in identity before loading the 1_update scene
    /// asynchronously.
    /// </summary>
    void GoToTitle()
    {
        GameObject.Find("sceneControl").GetComponent<assetbundleControl>().DestroyAssetBundle();
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        Memory.Instance.userid = null;
        Memory.Instance.userkey = null;
        Memory.Instance.user_nick = null;
        Memory.Instance.Account = 0;
        Application.LoadLevelAsync("1_update");
    }
    void ConfirmDownloadFullVoice()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(308), msystem.TextLoad(10), this.gameObject, "DownloadFullVoice", "ConfrimCancel");
    }
    void DownloadFullVoice()
    {
        // Saved before GoToTitle, so the flag is already in storage when 1_update loads.
        Storage.Save("VOICE_FILE_FULL_DOWN", true);

        GoToTitle();
    }
    void DeleteAccount()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(252), msystem.TextLoad(10), this.gameObject, "DeleteAccountConfirm1", "ConfrimCancel");
    }
    void ConfrimCancel()
    {
        Debug.Log("ConfrimCancel");
    }
    void DeleteAccountConfirm1()
    {
        // Random.Range with int bounds excludes the upper bound, so the code runs from 1000 to
        // 9999 and always has four digits.
        set_delete_key = string.Format("{0}", UnityEngine.Random.Range(1000, 10000));
        string descbox = string.Format(msystem.TextLoad(253), set_delete_key);


        GameObject.Find("mainControl").GetComponent<Main_Control>().InputWin(msystem.TextLoad(254), descbox, msystem.TextLoad(254), this.gameObject, "DeleteAccountConfirm2", "ConfrimCancel");
    }
    void DeleteAccountConfirm2(string get_key)
    {
        // An exact string match is required. On a mismatch, alert 293 is shown and no request is
        // sent.
        if (get_key == set_delete_key)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            string url = Memory.Instance.serverUrl + "/ajax_DeleteAccount.aspx";

            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("uuid", Memory.Instance.uuid);
            form.Add("user_key", Memory.Instance.userkey);
            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<DeleteAccountResult>(url, form, DeleteUserAccount, Fail_Delaccount);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(293), msystem.TextLoad(3), 0);
        }
    }
    void Fail_Delaccount(int result, string msg)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
    }

    void DeleteUserAccount(DeleteAccountResult result)
    {
        // A result of 0 means success. All saved preferences are deleted and TITLEILLUST is
        // written back as 0. Cached user data is reset, with the cooldown and flower arrays given
        // 51 slots, and the game restarts from 0_logo. Any other result shows the deletion failure
        // alert.
        if (result.result == 0)
        {
            Save.DeleteAll();
            Memory.Instance.userid = null;
            Memory.Instance.userkey = null;
            Memory.Instance.user_nick = null;
            Memory.Instance.Account = 0;
            Save.SaveInt("TITLEILLUST", 0);
            Memory.Instance.LoadUserData = null;
            Memory.Instance.LoadCoolTime = new string[50+1];
            Memory.Instance.LoadFlowerData = new string[50+1];
            Memory.Instance.LoadBookDataNormal = new DataSlotList();
            Memory.Instance.LoadBookDataRare = new DataSlotList();
            Memory.Instance.LoadShopItem = new DataSlotList();
            Memory.Instance.LoadTutoData = new DataSlotList();
            Memory.Instance.MaterialData = new DataSlotList();
            Memory.Instance.LoadIllustData = null;
            Memory.Instance.LoadMandrake3 = null;
            Memory.Instance.LoadTamhumData = null;
            Memory.Instance.DailyRewardResult = null;
            Memory.Instance.DDayCount = 0;
            Memory.Instance.DRewardRecv = 0;
            Memory.Instance.DRestTime = new DateTime();
            Memory.Instance.DRewardVersion = 0;
            
            Application.LoadLevelAsync("0_logo");
        }
        else
        {
            Fail_Delaccount(0, "0");
        }
    }
    private void showPrivacy1()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        Application.OpenURL(msystem.SettingLoad("privacy_link1"));
    }
    private void showPrivacy2()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        Application.OpenURL(msystem.SettingLoad("privacy_link2"));
    }
}
