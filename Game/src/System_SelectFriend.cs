/*
 * Runs a friend selection window. It loads the badge animation bundle, fills the player's own
 * slot, fetches the server time and the friend list, and takes one recommended friend from a
 * time-limited local copy or a fresh request. It then loads every icon atlas the slots need and
 * only then fills the grid and fires "show_win". Each step starts the next from its callback, so
 * the chain runs strictly in order, and a failed server request ends it through Fail_Connect.
 * Picks arrive through AddFriend and RemoveFriend into SendList; ConfirmSelect checks and totals
 * them, and the confirm dialog calls back SendConfirmMsg, which hands the list to the target
 * object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Veltalor;
using Syderex.CodeExtensions;
using UnityEngine;

public class System_SelectFriend : MonoBehaviour {
    /// <summary>
    /// Selected friends keyed by friend key; each value holds "friend_key", "avata_id",
    /// "reduce_time" and "choochun" as built in AddFriend, and ConfirmSelect reads reduce_time from
    /// it.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> SendList = new Dictionary<string, Dictionary<string, string>>();
    public GameObject obj_Grid;
    public UILabel Friend_Count_Max;
    public GameObject obj_NoList;
    public UILabel my_nickname;
    public UILabel my_mandname;
    public tk2dBaseSprite my_avataicon;
    public tk2dTextMesh my_reducetime;
    public GameObject my_Info_Slot;
    /// <summary>
    /// Names of icon groups ("mix" or a group id) whose atlas is loaded or already queued; every
    /// loader checks it, so a listed group's bundle is not requested again.
    /// </summary>
    List<string> LoadGroup = new List<string>();
    /// <summary>
    /// Atlas per icon group, filled by the three bundle callbacks; ListSlot looks up sprites here,
    /// so a group must be present before a slot using it is filled.
    /// </summary>
    Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();
    private string my_avataiconsprite;
    /// <summary>
    /// Player's own time reduction, set in ShowMyInfo; ConfirmSelect adds the picked friends'
    /// reductions to it.
    /// </summary>
    private int my_time;
    private string select_id;
    private string select_group;
    private GameObject target_obj;
    /// <summary>
    /// Name of the method on target_obj that SendConfirmMsg invokes with the chosen list.
    /// </summary>
    private string target_send_msg;
    /// <summary>
    /// Recommended user count kept as text because it is sent as the "count" form field.
    /// </summary>
    private string osusume;
    /// <summary>
    /// Upper bound on SendList.Count, checked only in ConfirmSelect.
    /// </summary>
    private int select_count_max;

    private XmlDocument GetFriendXml;
    /// <summary>
    /// Snapshot of SendList values built by ConfirmSelect and sent by SendConfirmMsg, so it only
    /// holds the current picks after a confirm.
    /// </summary>
    private List<Dictionary<string, string>> SetList;


    /// <summary>
    /// Entry point: stores the caller's choices, shows the loading screen and starts the load
    /// chain; the window is shown only when SettingIlBanFriend finishes. sel_tamhum_time only
    /// appears in the count label, and select_group later decides which friends get the group
    /// bonus.
    /// </summary>
    public void ShowSelectFriend(string sel_mand_group, string sel_tamhum_id, string sel_tamhum_time, GameObject target, int select_count, int osusume_count, string send_msg) {
        msystem.Font_Reset(base.gameObject);
        // Reads the recommended friend that GetRecommanded saves on Android; the as cast gives
        // null for anything that is not a SettingFriendData, which GetFriendListComplete treats as
        // no saved copy.
        this.LoadFriendDataFromLocal = Storage.Load(new SimpleAES().Encrypt("LFDFL"), null) as System_SelectFriend.SettingFriendData;
        this.select_id = sel_tamhum_id;
        this.select_group = sel_mand_group;
        this.target_obj = target;
        this.select_count_max = select_count;
        this.osusume = osusume_count.ToString();
        this.target_send_msg = send_msg;
        this.Friend_Count_Max.text = string.Format(msystem.TextLoad(229), select_count, sel_tamhum_time);
        UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        // The badge clip library is loaded first because ShowMyInfo and every ListSlot call play
        // badge animations from it.
        this.GetAssetBundle_EquipItem();
    }

    /// <summary>
    /// No-op when the key was never added.
    /// </summary>
    public void RemoveFriend(string friend_key) {
        if (this.SendList.ContainsKey(friend_key)) {
            this.SendList.Remove(friend_key);
        }
    }

    DateTime get_server_time;

    /// <summary>
    /// Saved recommended friend; null means none stored, otherwise its get_time decides whether it
    /// can be reused.
    /// </summary>
    System_SelectFriend.SettingFriendData LoadFriendDataFromLocal;

    /// <summary>
    /// Fields of the recommended friend drawn into slot 0, filled from the saved copy or the
    /// recommend response; they keep their previous value when the response holds no user.
    /// </summary>
    string O_friend_key;

    string O_nickname;

    string O_avata;

    string O_cntmandrake;

    string O_badge_1;

    string O_badge_2;

    /// <summary>
    /// Badge animation library used by ShowBadgeIcon and ShowBadgeEmoticon.
    /// </summary>
    private UnityEngine.Object Asset_EquipItem_clip;

    private void GetAssetBundle_EquipItem() {
        this.Asset_EquipItem_clip = null;
        base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_badge.unity3d", 	new AssetBundleLoader.dlg_LoadAB(this.GetComplete_EquilItem));
    }

    /// <summary>
    /// Unload(false) frees the bundle but keeps the loaded clip usable; the chain then moves on to
    /// the player's own slot.
    /// </summary>
    private void GetComplete_EquilItem(AssetBundle tmp_AssetBundle) {
        tk2dSpriteCollectionData equip_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_equip");
        this.Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
        tmp_AssetBundle.Unload(false);
        this.ShowMyInfo();
    }

    /// <summary>
    /// Plays sound 1 and lets the PlayMaker state machine close the window.
    /// </summary>
    private void CloseWin() {
        UnityEngine.GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        base.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }

    /// <summary>
    /// Rejects too many picks with an alert and otherwise asks for confirmation. Example: my_time
    /// 10 and two picks with reduce_time 5 and 3 give sum_of_sa 8 and fix_time 18, shown with count
    /// 2. The dialog calls SendConfirmMsg or CancelConfirm on this object by name.
    /// </summary>
    private void ConfirmSelect() {
        if (this.SendList.Count > this.select_count_max) {
            UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(233), msystem.TextLoad(3), 0, string.Empty);
            return;
        }
        // Rebuilt on every attempt so picks from an earlier confirm are not carried over.
        this.SetList = new List<Dictionary<string, string>>();
        int sum_of_sa = 0;
        foreach (var val in this.SendList) {
            sum_of_sa += this.SendList[val.Key]["reduce_time"].ToInt();
            this.SetList.Add(this.SendList[val.Key]);
        }
        int fix_time = this.my_time + sum_of_sa;
        UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(string.Format(msystem.TextLoad(232), this.SendList.Count, fix_time), msystem.TextLoad(3), base.gameObject, "SendConfirmMsg", "CancelConfirm", 0f);
    }

    /// <summary>
    /// Shared error path for the server requests: hides loading, shows alert text 38 and closes the
    /// window.
    /// </summary>
    private void Fail_Connect() {
        UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
        this.CloseWin();
    }

    /// <summary>
    /// Closes the loading screen and the window the same way as the other failed requests.
    /// </summary>
    private void Fail_GetServerTime(int result, string message) {
        this.Fail_Connect();
    }

    /// <summary>
    /// Keeps the server clock for the age check in GetFriendListComplete, then requests the friend
    /// list.
    /// </summary>
    private void SetDayNight(GetServerTimeResult result) {
        this.get_server_time = result.server_datetime;
        this.GetFriendList();
    }

    /// <summary>
    /// Stores the friend list for GenerateFriendIconList and SettingIlBanFriend, then decides where
    /// the recommended friend comes from.
    /// </summary>
    private void GetFriendListComplete(XmlDocument xmlFriendList) {
        this.GetFriendXml = xmlFriendList;
        if (this.LoadFriendDataFromLocal == null) {
            this.LoadRecommand();
            return;
        }
        DateTime last_get_time = System.Convert.ToDateTime(LoadFriendDataFromLocal.get_time);
        // Reuses the saved recommendation while it is younger, by server time, than the
        // change_choochun_friend_time setting in hours; e.g. a setting of 24 and a copy saved 10
        // hours earlier skips the request.
        if ((get_server_time - last_get_time).TotalHours < msystem.SettingLoad("change_choochun_friend_time").ToDouble()) {
            this.O_friend_key = this.LoadFriendDataFromLocal.friend_key;
            this.O_nickname = this.LoadFriendDataFromLocal.friend_nick;
            this.O_avata = this.LoadFriendDataFromLocal.friend_avata;
            this.O_cntmandrake = this.LoadFriendDataFromLocal.friend_cntmandrake;
            this.O_badge_1 = this.LoadFriendDataFromLocal.friend_badge_1;
            this.O_badge_2 = this.LoadFriendDataFromLocal.friend_badge_2;
            this.SetChooChunFriendIcon(this.O_avata);
            return;
        }
        // Saved copy too old: ask the server for a new recommendation.
        this.LoadRecommand();
    }

    /// <summary>
    /// fLength is the child count of the document's second node minus one; zero means no user came
    /// back, so slot 0 is hidden and icon loading goes on without a recommended friend.
    /// </summary>
    private void GetRecommanded(XmlDocument OsusumeXml) {
        XmlNode Explore_Xml_node = OsusumeXml.ChildNodes[1];
        int fLength = Explore_Xml_node.ChildNodes.Count - 1;
        GameObject Osusume_Slot = obj_Grid.transform.GetChild(0).gameObject;
        if (fLength == 0) {
            Osusume_Slot.SetActive(false);
            SetChooChunFriendIcon(null);
        } else {
            XmlNodeList Explore_Xml_ChildNodes = OsusumeXml.SelectNodes("//recommandeduser");
            // Only the first recommandeduser is used, and its fields are read by child position (0
            // to 3, 6 and 7), so the response order must match.
            O_friend_key = Explore_Xml_ChildNodes.Item(0).ChildNodes[0].InnerText;
            O_nickname = Explore_Xml_ChildNodes.Item(0).ChildNodes[1].InnerText;
            O_avata = Explore_Xml_ChildNodes.Item(0).ChildNodes[2].InnerText;
            O_cntmandrake = Explore_Xml_ChildNodes.Item(0).ChildNodes[3].InnerText;
            O_badge_1 = Explore_Xml_ChildNodes.Item(0).ChildNodes[6].InnerText;
            O_badge_2 = Explore_Xml_ChildNodes.Item(0).ChildNodes[7].InnerText;

            // The pick and the server time are saved so a later opening within the time limit can
            // reuse it. Android stores one SettingFriendData under the key ShowSelectFriend loads,
            // iPhone stores each field as its own string, and other platforms save nothing.
            switch (ConstructingUtility.GetPlatform()) {
                case RuntimePlatform.Android:
                    LoadFriendDataFromLocal = new SettingFriendData() {
                            friend_key = O_friend_key,
                            friend_nick = O_nickname,
                            friend_avata = O_avata,
                            friend_cntmandrake = O_cntmandrake,
                            get_time = get_server_time.ToString(),
                            friend_badge_1 = O_badge_1,
                            friend_badge_2 = O_badge_2
                    };
                    Storage.Save(new SimpleAES().Encrypt("LFDFL"), LoadFriendDataFromLocal);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_KEY"), O_friend_key);
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_NICKNAME"), O_nickname);
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_AVATAR"), O_avata);
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_MANDRAKE_COUNT"), O_cntmandrake);
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_TIME_IN"), get_server_time.ToString());
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_BADGE_1"), O_badge_1);
                    Save.SaveString(new SimpleAES().Encrypt("LOCAL_FRIENDDATA_BADGE_2"), O_badge_2);
                    break;
            }
            SetChooChunFriendIcon(O_avata);
        }
    }

    /// <summary>
    /// Target of the confirm dialog's cancel callback; the selection stays as it is.
    /// </summary>
    private void CancelConfirm() {
    }

    /// <summary>
    /// select_tamhum_id is set on the target's Tamhum_List before the message goes out, so the
    /// target must carry that component; DontRequireReceiver means a target without the named
    /// method raises no error.
    /// </summary>
    private void SendConfirmMsg() {
        this.target_obj.GetComponent<Tamhum_List>().select_tamhum_id = this.select_id;
        this.target_obj.SendMessage(this.target_send_msg, this.SetList, SendMessageOptions.DontRequireReceiver);
        this.CloseWin();
    }

    /// <summary>
    /// Fills the player's own slot from Memory and the first avatar table row for user_avataid.
    /// my_time is tamhum_reduce as is when badge slot 1 is "0", otherwise Equip_Skill adjusts it
    /// for that badge; the label shows it with a leading minus.
    /// </summary>
    private void ShowMyInfo() {
        Dictionary<string, string> avataSlot = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", 	Memory.Instance.user_avataid)[0];
        Dictionary<string, string> mandSlot = msystem.GetMandrakeData(avataSlot["m_type"], avataSlot["m_id"]);
        this.ShowBadgeIcon(this.my_Info_Slot, Memory.Instance.user_Equip_slot_1_badge);
        this.ShowBadgeEmoticon(this.my_Info_Slot, Memory.Instance.user_Equip_slot_2_emoti);
        this.my_nickname.text = WWW.UnEscapeURL(Memory.Instance.user_nick);
        this.my_mandname.text = mandSlot[msystem.toLocalizingExtension("character_title")] + " " + mandSlot[msystem.toLocalizingExtension("character_name")];
        if (Memory.Instance.user_Equip_slot_1_badge == "0") {
            this.my_time = mandSlot["tamhum_reduce"].ToInt();
        } else {
            this.my_time = Equip_Skill.GetTamhumTimeReduceFromBadgeItem(mandSlot["tamhum_reduce"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
        }
        this.my_reducetime.text = string.Format("-{0}", this.my_time);
        this.my_avataiconsprite = avataSlot["icon"];
        // The avatar atlas loads next; its callback sets the sprite and continues to
        // GetServerTime.
        this.LoadMyIconLoad(mandSlot["mandType"], mandSlot["group"]);
    }

    /// <summary>
    /// Group whose bundle LoadMandrakeIcon is waiting for; "mix" when the mandrake type is "2".
    /// </summary>
    string MyAvataGroup;

    /// <summary>
    /// Type "2" uses the shared mix bundle; every other type uses the bundle named after its group,
    /// e.g. group 3 loads icon_mand_group3.unity3d.
    /// </summary>
    private void LoadMyIconLoad(string my_type, string group) {
        if (my_type == "2") {
            this.MyAvataGroup = "mix";
            base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", 	new AssetBundleLoader.dlg_LoadAB(this.LoadMandrakeIcon));
        } else {
            this.MyAvataGroup = group;
            base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", group), new AssetBundleLoader.dlg_LoadAB(this.LoadMandrakeIcon));
        }
    }

    private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle) {
        tk2dSpriteCollectionData icon_atlas = null;
        if (this.MyAvataGroup == "mix") {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        } else {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", this.MyAvataGroup));
        }
        // Registers the atlas so later loaders skip this group and ListSlot can find it.
        this.LoadMandGroupCol.Add(this.MyAvataGroup, icon_atlas);
        this.LoadGroup.Add(this.MyAvataGroup);
        this.my_avataicon.SetSprite(icon_atlas, this.my_avataiconsprite);
        tmp_AssetBundle.Unload(false);
        this.GetServerTime();
    }

    /// <summary>
    /// Asks for the server time through the shared requester; SetDayNight continues the chain and
    /// Fail_GetServerTime ends it.
    /// </summary>
    public void GetServerTime() {
        string request_url = Memory.Instance.serverUrl + "/ajax_GetServerTime.aspx";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetServerTimeResult>(request_url, parameters, SetDayNight, Fail_GetServerTime);
    }

    private void GetFriendList() {
        string request_url = Memory.Instance.serverUrl + "/ajax_GetFriendList_v2.aspx";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("uuid", Memory.Instance.uuid);
        parameters.Add("user_key", Memory.Instance.userkey);
        // As with GetServerTime, a failure here closes the window.
        base.GetComponent<HttpRequester>().Request_Form(request_url, parameters, new HttpRequester.delegate_RecProc(this.GetFriendListComplete), new HttpRequester.delegate_ErrorHandler(this.Fail_Connect));
    }

    /// <summary>
    /// Requests osusume recommended users for this player; GetRecommanded handles the reply.
    /// </summary>
    private void LoadRecommand() {
        string request_url = Memory.Instance.serverUrl + "/ajax_GetRecommandedUsers.aspx";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("UUID_Player", Memory.Instance.uuid);
        parameters.Add("user_key", Memory.Instance.userkey);
        parameters.Add("count", osusume);
        base.GetComponent<HttpRequester>().Request_Form(request_url, 	parameters, new HttpRequester.delegate_RecProc(this.GetRecommanded), new HttpRequester.delegate_ErrorHandler(this.Fail_Connect));
    }

    /// <summary>
    /// Type and group of the recommended friend's avatar, kept for LoadChooChunIcon.
    /// </summary>
    string ChooChunMandType;
    string ChooChunMandGroup;

    /// <summary>
    /// Makes sure the recommended friend's atlas is loaded before the friend list is processed.
    /// Null skips straight on, avatar "0" is read as "1", and a group already in LoadGroup also
    /// skips the load; otherwise LoadChooChunIcon continues once the bundle arrives.
    /// </summary>
    private void SetChooChunFriendIcon(string Osusume_no_avata_id) {
        if (Osusume_no_avata_id != null) {
            if (Osusume_no_avata_id == "0") {
                Osusume_no_avata_id = "1";
            }
            var avataSlot = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", 	Osusume_no_avata_id);
            Dictionary<string, string> mand_info = msystem.GetMandrakeData(avataSlot[0]["m_type"], avataSlot[0]["m_id"]);
            this.ChooChunMandType = mand_info["mandType"];
            if (this.ChooChunMandType == "2") {
                this.ChooChunMandGroup = "mix";
            } else {
                this.ChooChunMandGroup = mand_info["group"];
            }
            if (!this.LoadGroup.Contains(this.ChooChunMandGroup)) {
                if (this.ChooChunMandType == "2") {
                    base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", new  AssetBundleLoader.dlg_LoadAB(this.LoadChooChunIcon));
                } else {
                    base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", this.ChooChunMandGroup), new AssetBundleLoader.dlg_LoadAB(this.LoadChooChunIcon));
                }
            } else {
                this.GenerateFriendIconList();
            }
        } else {
            this.GenerateFriendIconList();
        }
    }

    /// <summary>
    /// Same as LoadMandrakeIcon but sets no sprite; ListSlot draws slot 0 later.
    /// </summary>
    private void LoadChooChunIcon(AssetBundle tmp_AssetBundle) {
        tk2dSpriteCollectionData icon_atlas = null;
        if (this.ChooChunMandType == "2") {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        } else {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", this.ChooChunMandGroup));
        }
        this.LoadMandGroupCol.Add(this.ChooChunMandGroup, icon_atlas);
        this.LoadGroup.Add(this.ChooChunMandGroup);
        tmp_AssetBundle.Unload(false);
        this.GenerateFriendIconList();
    }

    /// <summary>
    /// Groups the friend list still needs, fetched one at a time; load_group_index points at the
    /// one in flight.
    /// </summary>
    List<string> load_group_list = new List<string>();
    int load_group_index = 0;
    int load_group_count = 0;

    /// <summary>
    /// Collects each friend's icon group, reading avatar "0" as "1" like ListSlot does. A group
    /// enters LoadGroup here, before its bundle loads, so a group shared by several friends is
    /// queued once.
    /// </summary>
    private void GenerateFriendIconList() {
        XmlNodeList ResultXml = this.GetFriendXml.SelectNodes("//friend");
        for (int i = 0; i < ResultXml.Count; i++) {
            string Friend_avata_id = ResultXml.Item(i).Attributes.GetNamedItem("friendavata").Value;
            if (Friend_avata_id == "0") {
                Friend_avata_id = "1";
            }
            var avataSlot = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", 	Friend_avata_id);
            string IconGroup = null;
            if (avataSlot[0]["m_type"] == "2") {
                IconGroup = "mix";
            } else {
                IconGroup = msystem.GetMandrakeData(avataSlot[0]["m_type"], avataSlot[0]["m_id"])["group"];
            }
            if (!this.LoadGroup.Contains(IconGroup)) {
                this.LoadGroup.Add(IconGroup);
                this.load_group_list.Add(IconGroup);
            }
        }
        this.load_group_count = this.load_group_list.Count;
        this.CheckFriendIconLoad();
    }

    /// <summary>
    /// Loads the queued bundles one after another: each LoadFriendsIcon call advances the index and
    /// calls back here, and once the index reaches the count the grid is filled. E.g. with groups
    /// "mix" and "4" it loads icon_mix.unity3d, then icon_mand_group4.unity3d, then calls
    /// SettingIlBanFriend.
    /// </summary>
    private void CheckFriendIconLoad() {
        if (this.load_group_index < this.load_group_count) {
            if (this.load_group_list[this.load_group_index] == "mix") {
                base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", 	new AssetBundleLoader.dlg_LoadAB(this.LoadFriendsIcon));
                return;
            }
            base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", this.load_group_list[this.load_group_index]), new AssetBundleLoader.dlg_LoadAB(this.LoadFriendsIcon));
        } else {
            this.SettingIlBanFriend();
        }
    }

    /// <summary>
    /// Stores the atlas under the group at the current index, so the index must not move until this
    /// has run.
    /// </summary>
    private void LoadFriendsIcon(AssetBundle tmp_AssetBundle) {
        tk2dSpriteCollectionData icon_atlas = null;
        if (this.load_group_list[load_group_index] == "mix") {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        } else {
            icon_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", this.load_group_list[load_group_index]));
        }
        this.LoadMandGroupCol.Add(this.load_group_list[load_group_index], icon_atlas);
        tmp_AssetBundle.Unload(false);
        this.load_group_index++;
        this.CheckFriendIconLoad();
    }

    /// <summary>
    /// Slot 0 always gets the recommended friend with choochun "1"; ListSlot hides it if there was
    /// none. Grid child j (from 1) shows friend j-1 only when left_explore_help_second is 0 or less
    /// and is_there_explore_reward is 0; other friends and slots past the list are hidden, and
    /// friends past the last slot are not shown.
    /// </summary>
    private void SettingIlBanFriend() {
        this.ListSlot(this.obj_Grid.transform.GetChild(0).gameObject, O_nickname, O_avata, O_cntmandrake, this.O_friend_key, "1", this.O_badge_1, this.O_badge_2);
        XmlNodeList ResultXml = this.GetFriendXml.SelectNodes("//friend");
        int memberCount = 0;
        for (int j = 1; j < this.obj_Grid.transform.childCount; j++) {
            GameObject target_slot = this.obj_Grid.transform.GetChild(j).gameObject;
            if (j <= ResultXml.Count) {
                int left_explore_help_second = ResultXml.Item(j - 1).Attributes.GetNamedItem("left_explore_help_second").Value.ToInt();
                int is_there_explore_reward = ResultXml.Item(j - 1).Attributes.GetNamedItem("is_there_explore_reward").Value.ToInt();
                if (left_explore_help_second <= 0 && is_there_explore_reward == 0) {
                    string target_uuid = ResultXml.Item(j - 1).Attributes.GetNamedItem("fuuid").Value;
                    string target_name = ResultXml.Item(j - 1).Attributes.GetNamedItem("friendname").Value;
                    string target_avata = ResultXml.Item(j - 1).Attributes.GetNamedItem("friendavata").Value;
                    string target_cnt = ResultXml.Item(j - 1).Attributes.GetNamedItem("cntmandrake").Value;
                    string target_badge_1 = ResultXml.Item(j - 1).Attributes.GetNamedItem("badge_slot_1").Value;
                    string target_badge_2 = ResultXml.Item(j - 1).Attributes.GetNamedItem("badge_slot_2").Value;
                    this.ListSlot(target_slot, target_name, target_avata, target_cnt, target_uuid, "0", target_badge_1, target_badge_2);
                    memberCount++;
                } else {
                    target_slot.SetActive(false);
                }
            } else {
                target_slot.SetActive(false);
            }
        }
        // memberCount counts shown friends only, so the empty notice can appear even when slot 0
        // holds a recommendation.
        if (memberCount == 0) {
            this.obj_NoList.SetActive(true);
        } else {
            this.obj_NoList.SetActive(false);
        }
        // Repositions after hiding slots so the grid closes the gaps, then ends loading and shows
        // the window.
        this.obj_Grid.GetComponent<UIGrid>().repositionNow = true;
        UnityEngine.GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        UnityEngine.GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        base.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Fills one slot and stores key, avatar and choochun on its Friend_Slot; a null avatar hides
    /// the slot. The raw avatar id is stored before "0" is read as "1" for lookups, and the icon
    /// sprite needs the group's atlas in LoadMandGroupCol.
    /// </summary>
    private void ListSlot(GameObject Slot, string nickname, string avata_id, string cntmandrake, string user_key, string choochun, 	string badge_id_1, string badge_id_2) {
        if (avata_id == null) {
            Slot.SetActive(false);
        } else {
            Friend_Slot tmp_Friend_Slot = Slot.GetComponent<Friend_Slot>();
            tmp_Friend_Slot.friend_key = user_key;
            tmp_Friend_Slot.friend_avata = avata_id;
            tmp_Friend_Slot.friend_choochun = choochun;
            if (avata_id == "0") {
                avata_id = "1";
            }
            DebuggingUtility.Log("Avata id", avata_id);
            Dictionary<string, string> avataSlot = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", 	"id", avata_id)[0];
            Dictionary<string, string> mandSlot = msystem.GetMandrakeData(avataSlot["m_type"], avataSlot["m_id"]);
            tk2dBaseSprite Slot_avataicon = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();
            if (avataSlot["type"] == "mand") {
                Slot_avataicon.SetSprite(LoadMandGroupCol[mandSlot["group"]], avataSlot["icon"]);
            } else if (avataSlot["type"] == "mix") {
                Slot_avataicon.SetSprite(LoadMandGroupCol["mix"], avataSlot["icon"]);
            }
            Slot.transform.Find("user_name").GetComponent<UILabel>().text = WWW.UnEscapeURL(nickname);
            Slot.transform.Find("value_m_name").GetComponent<UILabel>().text = mandSlot[msystem.toLocalizingExtension("character_title")] + " " + mandSlot[msystem.toLocalizingExtension("character_name")];
            Slot.transform.Find("value_m_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
            // reduce_time is worked out here and copied into Friend_Slot for later picks. choochun
            // "1" gets half of tamhum_reduce rounded up, e.g. 7 gives 4. Otherwise type "2" with
            // attribute "1" gets the plain value, a friend in select_group gets it times
            // tamhum_friend_bonus with the bonus icon shown, e.g. 5 with bonus 2 gives 10, and the
            // rest get the plain value.
            if (choochun == "1") {
                Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + (Mathf.CeilToInt(mandSlot["tamhum_reduce"].ToSingle() / 2f)).ToString();
                tmp_Friend_Slot.reduce_time = (Mathf.CeilToInt(mandSlot["tamhum_reduce"].ToSingle() / 2f)).ToString();
            } else {
                Slot.transform.Find("icon_time_bonus").gameObject.SetActive(false);
                if (avataSlot["m_type"] == "2" && mandSlot["attribute"] == "1") {
                    Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + mandSlot["tamhum_reduce"];
                    tmp_Friend_Slot.reduce_time = mandSlot["tamhum_reduce"];
                } else if (mandSlot["group"] == this.select_group) {
                    Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + (mandSlot["tamhum_reduce"].ToInt() * msystem.SettingLoad("tamhum_friend_bonus").ToInt()).ToString();
                    tmp_Friend_Slot.reduce_time = (mandSlot["tamhum_reduce"].ToInt() * msystem.SettingLoad("tamhum_friend_bonus").ToInt()).ToString();
                    Slot.transform.Find("icon_time_bonus").gameObject.SetActive(true);
                } else {
                    Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + mandSlot["tamhum_reduce"];
                    tmp_Friend_Slot.reduce_time = mandSlot["tamhum_reduce"];
                }
            }
            // When the social_item_system_android setting is "0", the emoticon is hidden on every
            // slot by treating badge slot 2 as empty.
            if (msystem.SettingLoad("social_item_system_android") == "0") {
                badge_id_2 = "0";
            }
            this.ShowBadgeIcon(Slot, badge_id_1);
            this.ShowBadgeEmoticon(Slot, badge_id_2);
        }
    }

    /// <summary>
    /// Adds a pick once; a key already in SendList keeps its first entry. The count limit is
    /// checked only at ConfirmSelect.
    /// </summary>
    public void AddFriend(string friend_key, string friend_avata, string reduce_time, string choochun) {
        if (!this.SendList.ContainsKey(friend_key)) {
            Dictionary<string, string> SendData = new Dictionary<string, string>();
            SendData.Add("friend_key", friend_key);
            SendData.Add("avata_id", friend_avata);
            SendData.Add("reduce_time", reduce_time);
            SendData.Add("choochun", choochun);
            this.SendList.Add(friend_key, SendData);
        }
    }

    /// <summary>
    /// Stored shape of the saved recommended friend; get_time is the server time as text, parsed
    /// back in GetFriendListComplete.
    /// </summary>
    [Serializable]
    private class SettingFriendData {
        public string friend_key;

        public string friend_nick;

        public string friend_avata;

        public string friend_cntmandrake;

        public string get_time;

        public string friend_badge_1;

        public string friend_badge_2;
    }
    /// <summary>
    /// Badge "0" means none and hides badge and effect; otherwise the first db_equip_item row for
    /// the id gives clip_name, and effect_clip "-" means no effect animation.
    /// </summary>
    private void ShowBadgeIcon( GameObject Slot, string badge_id) {
        if (badge_id == "0") {
            Slot.transform.Find("user_badge").gameObject.SetActive(false);
            Slot.transform.Find("user_effect").gameObject.SetActive(false);
        } else {
            Dictionary<string, string> badge_info = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
            tk2dSpriteAnimator Slot_badge = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
            Slot_badge.gameObject.SetActive(true);
            Slot_badge.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
            Slot_badge.Play(badge_info["clip_name"]);
            if (badge_info["effect_clip"] == "-") {
                Slot.transform.Find("user_effect").gameObject.SetActive(false);
            } else {
                tk2dSpriteAnimator user_effect_sprite_animator = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator>();
                user_effect_sprite_animator.gameObject.SetActive(true);
                user_effect_sprite_animator.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
                user_effect_sprite_animator.Play(badge_info["effect_clip"]);
            }
        }
    }

    /// <summary>
    /// Same as ShowBadgeIcon for the emoticon sprite, without an effect layer.
    /// </summary>
    private void ShowBadgeEmoticon(GameObject Slot, string badge_id2) {
        if (badge_id2 == "0") {
            Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
        } else {
            Dictionary<string, string> badge_info = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0];
            tk2dSpriteAnimator Slot_emoticon = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
            Slot_emoticon.gameObject.SetActive(true);
            Slot_emoticon.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
            Slot_emoticon.Play(badge_info["clip_name"]);
        }
    }
}
