/*
 * Shows one running explore, passed in as a GetRunningExploreResult, and handles its countdown,
 * cancel, paid instant-complete and claim-reward flows. ShowWindow builds a roster in setUserList:
 * entry 0 is the player and each helper friend follows. It then starts a chain of asset-bundle
 * callbacks: the background first, then one animation group per roster entry, then the voice
 * clips. At the end of the chain it closes the loading overlay and picks which buttons to show.
 * Update counts down to Finish_Time. The server callbacks update local data and set
 * tamhum_process_end, so a later UnloadAsset opens any story or illust reward.
 */
using Veltalor;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Tamhum_Gogo : MonoBehaviour
{
    /// <summary>
    /// Slot i of CharaList and of CharaFocus shows setUserList entry i, so slot 0 is the player.
    /// TouchedChara maps a tapped object named "1" to index 0.
    /// </summary>
    public GameObject[] CharaList = new GameObject[5];
    public GameObject[] CharaFocus = new GameObject[5];
    public tk2dBaseSprite Main_Sprite_BG;
    public tk2dBaseSprite FriendInfo_AvataIcon;
    public tk2dTextMesh FriendInfo_MandCount;
    public tk2dTextMesh FriendInfo_IllustCount;
    public UILabel FriendInfo_UserName;
    public UILabel FriendInfo_UserComment;
    public GameObject FriendInfo_RequestButton;
    public LocalizingImage FriendInfo_InfoIcon;
    public tk2dTextMesh Main_Label_RestTime;
    public UILabel Main_Label_TitleText;
    public UILabel Main_Label_RewardText;
    public UILabel Main_Label_DisableCanceling;
    public GameObject Main_Button_Cancel;
    public GameObject Main_Button_Instance;
    public GameObject Main_Button_Complete;
    /// <summary>
    /// Copied from the running-explore result in ShowWindow and sent back unchanged by
    /// TamhumComplete, so the complete request echoes what the server reported.
    /// </summary>
    private int get_reward_item_type;
    private int get_reward_item_id;
    private int get_reward_item_count;
    private int get_explored_count;
    private int get_is_unlimited_type;
    /// <summary>
    /// Rows of db_tamhum_list that match the explore id. Only row 0 is read: background number,
    /// area, reward story and illust, and the id sent to the server.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> getTamhumDB;
    /// <summary>
    /// Keyed 0..friend count, each a string map of user_type, user_key, nick, avata, chara, avata
    /// type, counts, comment and friend flag. LoadGroupAsset may overwrite user_chara with a parent
    /// id.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> setUserList;
    /// <summary>
    /// Set only after a successful complete response. UnloadAsset checks it to decide whether to
    /// open the story or illust reward panels.
    /// </summary>
    private bool tamhum_process_end = false;
    /// <summary>
    /// Local wall-clock time at which the countdown reaches zero, computed as now plus the server's
    /// remaining seconds.
    /// </summary>
    private System.DateTime Finish_Time;
    private System.TimeSpan Check_Time;
    private bool ShowTamhumTime;
    /// <summary>
    /// Last Seconds component written to the label. Update uses it so the text is rebuilt at most
    /// once per second change instead of every frame.
    /// </summary>
    private int PrevTamhumTime;
    /// <summary>
    /// Shared cursor for the async load chain. Each Set*AniGroupAsset call advances it and calls
    /// LoadGroupAsset again, so only one roster entry is loading at a time.
    /// </summary>
    private int now_load_index;
    private string now_load_group;
    /// <summary>
    /// Groups already registered in Asset_Tamhum_Group_col and _clip during this window. Checking
    /// it first keeps Dictionary.Add from seeing the same group key twice.
    /// </summary>
    private List<string> Tamhum_Load_Check;
    private Dictionary<string, tk2dSpriteCollectionData> Asset_Tamhum_Group_col;
    private Dictionary<string, tk2dSpriteAnimation> Asset_Tamhum_Group_clip;
    /// <summary>
    /// Parallel lists filled together in LoadGroupAsset: index k holds a voice bundle name and
    /// whether it is "normal" or "mix". LoadVoiceDot uses the type to pick the table to search.
    /// </summary>
    private List<string> load_voice_dot_id = new List<string>();
    private List<string> load_voice_type = new List<string>();
    /// <summary>
    /// Cursor into the two voice lists. It advances after each bundle, whether loaded, null or
    /// skipped as "-".
    /// </summary>
    private int load_voice_dot_index;
    /// <summary>
    /// Scratch values set by TouchedChara and read when the icon bundle arrives in
    /// LoadMandrakeIcon.
    /// </summary>
    private string load_mandrake_type;
    private string load_mandrake_icon;
    private string load_mandrake_group;
    private string set_load_avata;
    // Use this for initialization
    void Start()
    {
        // NotificationClient 에서 받아온 GameData push_id를 Memory 에 저장
        Memory.Instance.Push_ID = (int)Storage.Load("PUSHID", 0);

        // Sets the main BGM channel volume to 0.0001 and hides every action button and the
        // no-cancel label. ShowRestTime later turns on only the buttons that fit the remaining
        // time.
        msystem.Font_Reset(base.gameObject);
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().SetVolume(Memory.Instance.MainBGM_Chanel, 0.0001f, 0.0f);
        // Clears every focus marker so no roster slot looks selected before a tap.
        CharaFocusOff();
        Main_Button_Cancel.SetActive(false);
        Main_Button_Instance.SetActive(false);
        Main_Button_Complete.SetActive(false);
        Main_Label_DisableCanceling.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plays sound 9, releases bundles (which may open reward panels if the explore was completed),
    /// then destroys this window object.
    /// </summary>
    public void CloseWin()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        UnloadAsset();
        Destroy(base.gameObject);
    }
    /// <summary>
    /// Unload(true) also destroys objects loaded from these bundles, so it must run only when
    /// nothing on screen still uses them. ShowWindow calls it first to drop whatever a previous
    /// load left behind.
    /// </summary>
    void UnloadAsset()
    {
        Memory.Instance.VoiceDot.Clear();
        // Each bundle is unloaded while iterating and the dictionary is cleared only after the
        // loop, because removing entries during a foreach would invalidate the enumerator.
        if (Memory.Instance.get_AniAssetBundle.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> entry in Memory.Instance.get_AniAssetBundle)
            {
                Memory.Instance.get_AniAssetBundle[entry.Key].Unload(true);
            }
            Memory.Instance.get_AniAssetBundle.Clear();
        }
        if (Memory.Instance.get_AniAssetBundleMix.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> entry in Memory.Instance.get_AniAssetBundleMix)
            {
                Memory.Instance.get_AniAssetBundleMix[entry.Key].Unload(true);
            }
            Memory.Instance.get_AniAssetBundleMix.Clear();
        }
        // The background bundle is tied to this window's group caches, so those caches and the
        // load check are reset with it. That lets the next ShowWindow reload groups from scratch.
        if (Memory.Instance.get_AssetBundle_TamhumBG != null)
        {
            Memory.Instance.get_AssetBundle_TamhumBG.Unload(true);
            Asset_Tamhum_Group_col.Clear();
            Asset_Tamhum_Group_clip.Clear();
            Tamhum_Load_Check.Clear();
        }
        if (Memory.Instance.get_AssetBundle_VoiceDot.Count > 0)
        {
            for (int i = 0; i < Memory.Instance.get_AssetBundle_VoiceDot.Count; i++)
            {
                Memory.Instance.get_AssetBundle_VoiceDot[i].Unload(true);
            }
            Memory.Instance.get_AssetBundle_VoiceDot.Clear();
            Memory.Instance.VoiceDot.Clear();
        }
        // After a successful claim, the row's reward columns choose the follow-up. A story with an
        // illust opens the story panel with the illust id and true. A story alone passes 0 and
        // false. An illust alone opens the detail illust panel. "-" in both opens nothing.
        if (tamhum_process_end)
        {
            if (getTamhumDB[0]["reward_story"] != "-")
            {
                if (getTamhumDB[0]["reward_illust"] != "-")
                {
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_StoryPanel(getTamhumDB[0]["reward_story"].ToInt(), getTamhumDB[0]["reward_illust"].ToInt(), true);
                }else
                {
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_StoryPanel(getTamhumDB[0]["reward_story"].ToInt(), 0, false);
                }
            }else if (getTamhumDB[0]["reward_illust"] != "-")
            {
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_DetailIllustPanel(getTamhumDB[0]["reward_illust"], true);
            }
        }
    }
    /// <summary>
    /// Deactivates all CharaFocus entries so that at most one is shown once TouchedChara activates
    /// its slot.
    /// </summary>
    void CharaFocusOff()
    {
        for (int i = 0; i < CharaFocus.Length; i++)
        {
            CharaFocus[i].SetActive(false);
        }
    }
    /// <summary>
    /// Fills the labels, roster and timer from the server result, then starts the background bundle
    /// load. Everything after that runs in callbacks, so ShowWindow returns before the characters
    /// exist.
    /// </summary>
    public void ShowWindow(GetRunningExploreResult result)
    {
        // Releases bundles from any earlier display before the new row is loaded.
        // tamhum_process_end is still false here unless a claim finished earlier.
        UnloadAsset();
        getTamhumDB = OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", result.explore_id.ToString());
        // In review mode the row's background number is overwritten with "1", so the bundle name
        // becomes story_bg_1.unity3d whatever the table holds.
        if (Memory.Instance.ReviewMode)
        {
            getTamhumDB[0]["tamhum_bg_no"] = "1";
        }
        // toLocalizingExtension turns the base column name into the localized column key, so the
        // title comes from the language-specific name field.
        Main_Label_TitleText.text = getTamhumDB[0][msystem.toLocalizingExtension("name")];

        string setAreaName = OwlDataAssetManager.Instance.GetDataById("db_tamhum_map", msystem.toLocalizingExtension("area_name"),getTamhumDB[0]["area_id"]);
        // When the explore is sent with "avata", text 266 is filled with the player's nick,
        // unescaped from URL form. Otherwise it is filled with the character's title and name
        // joined by a space; the area name is the second argument either way.
        if (getTamhumDB[0]["go_mand_id"] == "avata")
        {
            Main_Label_RewardText.text = string.Format(msystem.TextLoad(266), WWW.UnEscapeURL(Memory.Instance.user_nick), setAreaName);
        }else
        {
            Dictionary<string, string> getMand = msystem.GetMandrakeData("0", getTamhumDB[0]["go_mand_id"]);
            string getMandName = string.Format("{0} {1}", getMand[msystem.toLocalizingExtension("character_title")], getMand[msystem.toLocalizingExtension("character_name")]);
            Main_Label_RewardText.text = string.Format(msystem.TextLoad(266), getMandName, setAreaName);
        }

        // 완료 시간
        Finish_Time = System.DateTime.Now.AddSeconds(result.left_complete_in_second);
        // Turns the countdown on. Update keeps refreshing the label until Finish_Time passes, then
        // calls ShowRestTime once.
        ShowTamhumTime = true;

        // 보상 정보
        get_reward_item_type = result.reward_item_type;
        get_reward_item_id = result.reward_item_id;
        get_reward_item_count = result.reward_item_count;
        get_explored_count = result.explred_count;
        // Stored as 0 or 1 because TamhumComplete sends it with int.ToString().
        if (result.is_unlimited_type == true)
        {
            get_is_unlimited_type = 1;
        }else
        {
            get_is_unlimited_type = 0;
        }

        // The loop runs Count + 1 times: i == 0 builds the player entry and i >= 1 reads
        // helper_friend_list[i - 1]. For example, two helpers give keys 0, 1 and 2.
        setUserList = new Dictionary<int, Dictionary<string, string>>();
        for (int i = 0; i <= result.helper_friend_list.Count; i++)
        {
            Dictionary<string, string> setTemp = new Dictionary<string, string>();
            if (i == 0)
            {
                setTemp.Add("user_type", "player");
                setTemp.Add("user_key", Memory.Instance.userkey);
                setTemp.Add("user_nick", Memory.Instance.user_nick);
                // The player's avatar is used only when the explore is sent as "avata". A mix
                // avatar keeps its mandrake id as user_chara; a normal one is mapped to its normal
                // mandrake id.
                if (getTamhumDB[0]["go_mand_id"] == "avata")
                {
                    setTemp.Add("user_avata", Memory.Instance.user_avataid);
                    Dictionary<string, string> getAvataInfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
                    Dictionary<string, string> getMand = msystem.GetMandrakeData(getAvataInfo["m_type"], getAvataInfo["m_id"]);
                    if (getAvataInfo["type"] == "mix")
                    {
                        setTemp.Add("user_chara", getMand["id"]);
                        setTemp.Add("user_avata_type", "mix");
                    }else
                    {
                        setTemp.Add("user_chara", msystem.GetNormalMandIDfromAvata(Memory.Instance.user_avataid));
                        setTemp.Add("user_avata_type", "normal");
                    }
                }else
                {
                    // Scans every avatar row whose m_id matches the sent character and keeps the
                    // last one with type "mand" and m_type "0". If none match, avatar "1" is used.
                    Dictionary<int, Dictionary<string, string>> getAvatainfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "m_id", getTamhumDB[0]["go_mand_id"]);
                    string setAvataId = "1";
                    for (int j = 0; j < getAvatainfo.Count; j++)
                    {
                        if (getAvatainfo[j]["type"] == "mand" && getAvatainfo[j]["m_type"] == "0")
                        {
                            setAvataId = getAvatainfo[j]["id"];
                        }
                    }
                    setTemp.Add("user_avata", setAvataId);
                    setTemp.Add("user_chara", getTamhumDB[0]["go_mand_id"]);
                    setTemp.Add("user_avata_type", "normal");
                }
                // Counts for the player are computed locally, while friends' counts come from the
                // server result.
                setTemp.Add("user_mand_count", msystem.GetAllMandrakeCount().ToString());
                setTemp.Add("user_illust_count", msystem.GetIllustHaveCount().ToString());
                setTemp.Add("user_comment", Memory.Instance.user_comment);
                // The player's friend flag is "0", not "False". TouchedChara therefore skips the
                // request button for the player and shows the "me" icon instead.
                setTemp.Add("user_is_friend", "0");
            }else
            {
                setTemp.Add("user_type", "friend");
                setTemp.Add("user_key", result.helper_friend_list[i-1].user_key.ToString());
                setTemp.Add("user_nick", result.helper_friend_list[i-1].nick);
                setTemp.Add("user_avata", result.helper_friend_list[i-1].avata.ToString());

                // An avatar of 0 is looked up as 1 so FindData returns a row. The raw value is
                // still stored in user_avata and is remapped again in TouchedChara.
                int setAvataId = result.helper_friend_list[i - 1].avata;
                if (setAvataId == 0) setAvataId = 1;

                Dictionary<string, string> getAvataInfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", setAvataId.ToString())[0];
                Dictionary<string, string> getMand = msystem.GetMandrakeData(getAvataInfo["m_type"], getAvataInfo["m_id"]);
                if (getAvataInfo["type"] == "mix")
                {
                    setTemp.Add("user_chara", getMand["id"]);
                    setTemp.Add("user_avata_type", "mix");
                }else
                {
                    // The normal mandrake id is derived from the raw avatar value, not from the
                    // 0-to-1 remapped setAvataId used for the table lookup above.
                    setTemp.Add("user_chara", msystem.GetNormalMandIDfromAvata(result.helper_friend_list[i - 1].avata.ToString()));
                    setTemp.Add("user_avata_type", "normal");
                }

                setTemp.Add("user_mand_count", result.helper_friend_list[i - 1].cnt_mandrake.ToString());
                setTemp.Add("user_illust_count", result.helper_friend_list[i - 1].cnt_illust.ToString());
                setTemp.Add("user_comment", result.helper_friend_list[i - 1].comment);
                // bool.ToString() gives "True" or "False". TouchedChara compares against "False"
                // to decide whether to offer a friend request.
                setTemp.Add("user_is_friend", result.helper_friend_list[i - 1].is_my_friend.ToString());
            }
            setUserList.Add(i, setTemp);
        }

        // The bundle name is built from the row's background number, for example "3" gives
        // story_bg_3.unity3d. LoadBGAssetComplete reads the atlas and sprite with the same number.
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("story_bg_" + getTamhumDB[0]["tamhum_bg_no"] + ".unity3d", LoadBGAssetComplete);
    }

    /// <summary>
    /// Applies the background sprite, fires show_win on the background and the window, plays sound
    /// 9 and BGM 4. It then resets the group caches and starts LoadGroupAsset at index 0.
    /// </summary>
    void LoadBGAssetComplete(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData tmp_SpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_story_bg_" + getTamhumDB[0]["tamhum_bg_no"]);
        Main_Sprite_BG.SetSprite(tmp_SpriteCollectionData, "story_bg_" + getTamhumDB[0]["tamhum_bg_no"]);
        Main_Sprite_BG.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        // Stored in Memory so UnloadAsset can release it, and its non-null value tells UnloadAsset
        // to clear the group caches.
        Memory.Instance.get_AssetBundle_TamhumBG = tmp_AssetBundle;
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ID(4);
        now_load_index = 0;
        // Fresh caches are created here, so the first LoadGroupAsset call sees no group as loaded
        // yet for this window.
        Tamhum_Load_Check = new List<string>();
        Asset_Tamhum_Group_col = new Dictionary<string, tk2dSpriteCollectionData>();
        Asset_Tamhum_Group_clip = new Dictionary<string, tk2dSpriteAnimation>();
        LoadGroupAsset();
    }

    /// <summary>
    /// Handles one roster entry per call. It picks the animation group, queues the voice bundle
    /// name, then loads or reuses the group and hands off to a Set*AniGroupAsset method. Those
    /// methods advance now_load_index and call back here, and once every entry is done the voice
    /// stage starts.
    /// </summary>
    void LoadGroupAsset()
    {
        print("setUserList.Count : " + setUserList.Count);
        // 유저 마스코트 정보 설정
        if (now_load_index < setUserList.Count)
        {
            // Stays "normal" for normal avatars and for mix avatars whose parent is not a mix;
            // only mix sources switch it to "mix".
            string ani_type = "normal";
            // Normal avatars animate from their own "group" column and queue their voice bundle as
            // "normal".
            if (setUserList[now_load_index]["user_avata_type"] == "normal")
            {
                Dictionary<string, string> getMand = msystem.GetMandrakeData("0", setUserList[now_load_index]["user_chara"]);
                now_load_group = getMand["group"];
                // Contains keeps each voice bundle to one entry even when several roster members
                // share it.
                if (!load_voice_dot_id.Contains(getMand["voice_dot_asset"]))
                {
                    load_voice_dot_id.Add(getMand["voice_dot_asset"]);
                    load_voice_type.Add("normal");
                }
            }
            else if (setUserList[now_load_index]["user_avata_type"] == "mix")
            {
                // Mix avatars queue their own voice bundle as "mix", even when the animation comes
                // from the parent below.
                Dictionary<string, string> getMand = msystem.GetMandrakeData("2", setUserList[now_load_index]["user_chara"]);
                if (!load_voice_dot_id.Contains(getMand["voice_dot_asset"]))
                {
                    load_voice_dot_id.Add(getMand["voice_dot_asset"]);
                    load_voice_type.Add("mix");
                }
                // 독립 합성수일 경우 자신의 에셋을 로드
                if (getMand["attribute"] == "1")
                {
                    // An attribute of "1" uses the mix's own anime_asset bundle.
                    now_load_group = getMand["anime_asset"];
                    ani_type = "mix";
                }
                else if (getMand["attribute"] != "1")
                {
                    // Otherwise the parent row is loaded with the parent_type and parent_id
                    // columns.
                    Dictionary<string, string> getParentMand = msystem.GetMandrakeData(getMand["parent_type"], getMand["parent_id"]);
                    if (getMand["parent_type"] == "2")
                    {
                        // 부모가 합성수일경우 부모의 에셋을 로드
                        now_load_group = getParentMand["anime_asset"];
                        // user_chara is replaced with the parent id so SetMixAniGroupAsset, which
                        // looks up type "2", finds the parent's anime_clip.
                        setUserList[now_load_index]["user_chara"] = getParentMand["id"];
                        ani_type = "mix";
                    }else
                    {
                        // 부모가 기본수일경우 부모의 에셋을 로드
                        now_load_group = getParentMand["group"];
                        // Here ani_type stays "normal", so SetAniGroupAsset reads the parent's row
                        // with type "0" through the replaced user_chara.
                        setUserList[now_load_index]["user_chara"] = getParentMand["id"];
                    }
                }
            }
            // Three cases. A group first seen in this window with a Memory-cached bundle reuses
            // that bundle. One first seen without a cache downloads it. One already seen goes
            // straight to setup. For example, if entries 0 and 2 share a group, entry 2 skips the
            // load and reuses the clip library registered for entry 0.
            if (ani_type == "normal")
            {
                if (!Tamhum_Load_Check.Contains(now_load_group))
                {
                    Tamhum_Load_Check.Add(now_load_group);
                    // Memory.get_AniAssetBundle can still hold bundles from another screen, so a
                    // cached bundle is passed in directly instead of being requested again.
                    if (!Memory.Instance.get_AniAssetBundle.ContainsKey(now_load_group))
                    {
                        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("ani_group_" + now_load_group + ".unity3d", LoadAssetAnimation);
                    }else
                    {
                        LoadAssetAnimation(Memory.Instance.get_AniAssetBundle[now_load_group]);
                    }
                }else
                {
                    // The group's library is already in Asset_Tamhum_Group_clip, so only this
                    // slot's animator and FSM need setting up.
                    SetAniGroupAsset();
                }
            }else if (ani_type == "mix")
            {
                if (!Tamhum_Load_Check.Contains(now_load_group))
                {
                    Tamhum_Load_Check.Add(now_load_group);
                    if (!Memory.Instance.get_AniAssetBundleMix.ContainsKey(now_load_group))
                    {
                        // Mix bundles are named by the bare anime_asset value plus ".unity3d",
                        // without the ani_group_ prefix that normal groups use.
                        GetComponent<AssetBundleLoader>().GetSingleAssetBundle(now_load_group + ".unity3d", LoadMixMandAssetEnd);
                    }
                    else
                    {
                        LoadMixMandAssetEnd(Memory.Instance.get_AniAssetBundleMix[now_load_group]);
                    }
                }else
                {
                    SetMixAniGroupAsset();
                }
            }
        }else
        {
            // Every roster entry has been set up; voice bundles load next, one at a time.
            LoadVoiceDotAsset();
        }
    }

    /// <summary>
    /// Registers the sprite collection named "ani_group_" + group and the "clip" library under the
    /// current group. It stores the bundle in Memory unless already there, then sets up the current
    /// slot.
    /// </summary>
    void LoadAssetAnimation(AssetBundle tmp_AssetBundle)
    {
        // Dictionary.Add throws on a duplicate key. LoadGroupAsset adds the group to
        // Tamhum_Load_Check before any load, so each group reaches here once per window.
        Asset_Tamhum_Group_col.Add(now_load_group, Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "ani_group_" + now_load_group));
        Asset_Tamhum_Group_clip.Add(now_load_group, Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip"));
        if (!Memory.Instance.get_AniAssetBundle.ContainsKey(now_load_group))
        {
            Memory.Instance.get_AniAssetBundle.Add(now_load_group, tmp_AssetBundle);
        }
        SetAniGroupAsset();
    }

    /// <summary>
    /// Same as LoadAssetAnimation, but the sprite collection is named by the bare group value and
    /// the bundle goes into the mix cache.
    /// </summary>
    void LoadMixMandAssetEnd(AssetBundle tmp_AssetBundle)
    {
        Asset_Tamhum_Group_col.Add(now_load_group, Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, now_load_group));
        Asset_Tamhum_Group_clip.Add(now_load_group, Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip"));
        if (!Memory.Instance.get_AniAssetBundleMix.ContainsKey(now_load_group))
        {
            Memory.Instance.get_AniAssetBundleMix.Add(now_load_group, tmp_AssetBundle);
        }
        SetMixAniGroupAsset();
    }

    /// <summary>
    /// Walks load_voice_dot_id by index. A "-" entry is skipped by recursing at once; any other
    /// entry requests its bundle and resumes from LoadVoiceDot. Past the end, the loading overlay
    /// closes and the buttons are chosen.
    /// </summary>
    void LoadVoiceDotAsset()
    {
        if (load_voice_dot_index < load_voice_dot_id.Count)
        {
            // "-" names no bundle, so nothing is requested and the index moves on.
            if (load_voice_dot_id[load_voice_dot_index] == "-")
            {
                load_voice_dot_index++;
                LoadVoiceDotAsset();
            }else
            {
                // 보이스독 에셋 번들 로딩
                GetComponent<AssetBundleLoader>().GetSingleAssetBundle(load_voice_dot_id[load_voice_dot_index] + ".unity3d", LoadVoiceDot);
            }
        }else
        {
            // This is the end of the load chain started in ShowWindow. The loading overlay is
            // closed only once the background, all characters and all voices have been handled.
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            ShowRestTime();
        }
    }

    /// <summary>
    /// Copies every voice clip that belongs to the current bundle into Memory.VoiceDot, keyed by
    /// its voice_dot name, then moves to the next bundle. A null bundle is skipped but still
    /// advances the index.
    /// </summary>
    void LoadVoiceDot(AssetBundle tmp_AssetBundle)
    {
        if (tmp_AssetBundle != null)
        {
            // load_voice_type[k] was added with load_voice_dot_id[k], so the type matches the
            // bundle being processed.
            if (load_voice_type[load_voice_dot_index] == "normal")
            {
                Dictionary<int, Dictionary<string, string>> setMand = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
                for (int i = 0; i < setMand.Count; i++)
                {
                    // Normal rows are copied only when their "get" column is not "0". Clips
                    // already in VoiceDot are not loaded again, so a clip shared by two bundles is
                    // kept from the first.
                    if (setMand[i]["get"] != "0" && !Memory.Instance.VoiceDot.ContainsKey(setMand[i]["voice_dot"]))
                    {
                        Memory.Instance.VoiceDot.Add(setMand[i]["voice_dot"], tmp_AssetBundle.LoadAsset(setMand[i]["voice_dot"]) as AudioClip);
                    }
                }
            }
            else
            {
                Dictionary<int, Dictionary<string, string>> setMand = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
                // The mix branch checks for a null lookup result before looping; mix rows need no
                // "get" check.
                if (setMand != null)
                {
                    for (int i = 0; i < setMand.Count; i++)
                    {
                        if (!Memory.Instance.VoiceDot.ContainsKey(setMand[i]["voice_dot"]))
                        {
                            Memory.Instance.VoiceDot.Add(setMand[i]["voice_dot"], tmp_AssetBundle.LoadAsset(setMand[i]["voice_dot"]) as AudioClip);
                        }
                    }
                }
            }
            // Unload(false) frees the bundle but keeps the AudioClips just loaded, so VoiceDot
            // entries stay playable.
            tmp_AssetBundle.Unload(false);
        }
        // Runs on the null path too, so a failed bundle load does not stall the chain.
        load_voice_dot_index++;
        LoadVoiceDotAsset();
    }

    /// <summary>
    /// Configures CharaList slot now_load_index from a normal group: it sets the animator library
    /// and writes the FSM string variables before firing asset_load.
    /// </summary>
    void SetAniGroupAsset()
    {
        // 마스코트에 애니메이션 클립 설정
        CharaList[now_load_index].GetComponent<tk2dSpriteAnimator>().Library = Asset_Tamhum_Group_clip[now_load_group];
        // Uses type "0" because this path serves normal avatars and mix avatars that fell back to
        // a normal parent, whose user_chara now holds the parent id.
        Dictionary<string, string> getMand = msystem.GetMandrakeData("0", setUserList[now_load_index]["user_chara"]);
        // 고고 앤시 이름 설정
        string now_ani = getMand["anime_clip"];
        PlayMakerFSM move_fsm = CharaList[now_load_index].GetComponent<PlayMakerFSM>();
        // The FSM gets the library name "ani_group_" + group plus clip names built from
        // anime_clip. For example, anime_clip "walk" gives "walk_2" for moving and "walk_3" for
        // touch.
        move_fsm.Fsm.Variables.GetFsmString("ani_lib").Value = "ani_group_" + now_load_group;
        move_fsm.Fsm.Variables.GetFsmString("ani_move").Value = now_ani + "_2";
        move_fsm.Fsm.Variables.GetFsmString("ani_touch").Value = now_ani + "_3";
        // Fired after the three variables are set, so the FSM reads the new values when it handles
        // asset_load.
        move_fsm.Fsm.Event("asset_load");
        // Moving the cursor before recursing is what ends the chain. Without it LoadGroupAsset
        // would rebuild the same entry forever.
        now_load_index++;
        LoadGroupAsset();
    }

    /// <summary>
    /// Same as SetAniGroupAsset, but it reads type "2" data and sets ani_lib to the bare group
    /// name, which matches the mix bundle's collection name.
    /// </summary>
    void SetMixAniGroupAsset()
    {
        // Logs the cursor, group, slot count and cache hit before indexing CharaList and the clip
        // dictionary.
        Debug.Log("now_load_index : " + now_load_index);
        Debug.Log("now_load_group : " + now_load_group);
        Debug.Log("CharaList.Length : " + CharaList.Length);
        Debug.Log("Asset_Tamhum_Group_clip.Contains now_load_group? : " + Asset_Tamhum_Group_clip.ContainsKey(now_load_group));
        // 마스코트에 애니메이션 클립 설정
        CharaList[now_load_index].GetComponent<tk2dSpriteAnimator>().Library = Asset_Tamhum_Group_clip[now_load_group];
        Dictionary<string, string> getMand = msystem.GetMandrakeData("2", setUserList[now_load_index]["user_chara"]);
        // 고고 앤시 이름 설정
        string now_ani = getMand["anime_clip"];
        PlayMakerFSM move_fsm = CharaList[now_load_index].GetComponent<PlayMakerFSM>();
        // No "ani_group_" prefix here, unlike the normal path, because mix collections are stored
        // under the bare anime_asset name.
        move_fsm.Fsm.Variables.GetFsmString("ani_lib").Value = now_load_group;
        move_fsm.Fsm.Variables.GetFsmString("ani_move").Value = now_ani + "_2";
        move_fsm.Fsm.Variables.GetFsmString("ani_touch").Value = now_ani + "_3";
        move_fsm.Fsm.Event("asset_load");
        now_load_index++;
        LoadGroupAsset();
    }

    /// <summary>
    /// Chooses the buttons from the remaining time unless the reward was already claimed. Before
    /// the finish time the instant-complete button is shown, plus Cancel or the no-cancel label.
    /// After it, only the Complete button is shown.
    /// </summary>
    void ShowRestTime()
    {
        if (tamhum_process_end == false)
        {
            // Finish_Time was fixed in ShowWindow, so this difference shrinks as real time passes.
            // Exactly zero still counts as running.
            Check_Time = Finish_Time - System.DateTime.Now;
            if (Check_Time.TotalSeconds >= 0)
            {
                // Explores in the area matched by IsItEventExploring keep instant complete but
                // show the no-cancel label in place of Cancel.
                if (IsItEventExploring())
                {
                    EnableCancelButton(false);
                    Main_Button_Instance.SetActive(true);
                    Main_Button_Complete.SetActive(false);
                }
                else
                {
                    EnableCancelButton(true);
                    Main_Button_Instance.SetActive(true);
                    Main_Button_Complete.SetActive(false);
                }
            }
            else
            {
                // Once time is up, the no-cancel label, Cancel and instant complete are all
                // hidden, leaving only Complete.
                Main_Label_DisableCanceling.gameObject.SetActive(false);
                Main_Button_Cancel.SetActive(false);
                Main_Button_Instance.SetActive(false);
                Main_Button_Complete.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 이벤트 탐험 중인지 체크해서 리턴
    /// </summary>
    protected bool IsItEventExploring()
    {
        // Compares the row's area_id, parsed as an int, to msystem.AREA_ID_EXPLORATION.
        if (getTamhumDB[0]["area_id"].ToInt() == msystem.AREA_ID_EXPLORATION) return true;
        return false;
    }

    /// <summary>
    /// 이벤트 탐험 여부에 따른 '취소' 버튼 활성화 설정
    /// </summary>
    protected void EnableCancelButton(bool arg_Flag)
    {
        // Exactly one of the Cancel button and the no-cancel label is active after this call.
        if(arg_Flag == true)
        {
            Main_Label_DisableCanceling.gameObject.SetActive(false);
            Main_Button_Cancel.SetActive(true);
        }
        else
        {
            Main_Label_DisableCanceling.gameObject.SetActive(true);
            Main_Button_Cancel.SetActive(false);
        }
    }

    /// <summary>
    /// Counts down each frame while ShowTamhumTime is set. On the first frame past Finish_Time it
    /// calls ShowRestTime and stops, so the Complete button appears without user input.
    /// </summary>
    void Update()
    {
        if (ShowTamhumTime)
        {
            Check_Time = Finish_Time - System.DateTime.Now;
            if (Check_Time.TotalSeconds < 0)
            {
                ShowRestTime();
                ShowTamhumTime = false;
            }else
            {
                // Only a change in the Seconds component rewrites the label, which cuts text
                // updates to about one per second.
                if (PrevTamhumTime != Check_Time.Seconds)
                {
                    // Hours, Minutes and Seconds are components of the TimeSpan, each padded to
                    // two digits. For example, 1 h 5 min 7 s shows "01:05:07". Whole days are not
                    // part of the text.
                    Main_Label_RestTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Check_Time.Hours, Check_Time.Minutes, Check_Time.Seconds);
                    PrevTamhumTime = Check_Time.Seconds;
                }
            }
        }
    }

    /// <summary>
    /// Shared error callback for the explore requests and for non-zero results. It closes the
    /// loading overlay and shows text 38 with title text 3; its arguments are not used.
    /// </summary>
    void Fail_Connect(int result, string message)
    {
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    /// <summary>
    /// Passed by name as the negative callback of the Confirm and ConfirmMoney dialogs; it only
    /// prints.
    /// </summary>
    void ConfirmCancel()
    {
        print("Confirm Cancel...");
    }

    /// <summary>
    /// Opens a confirm dialog that calls TamhumCancelConfirm by name on this object when accepted.
    /// </summary>
    void TamhumCancel()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(239), msystem.TextLoad(3), base.gameObject, "TamhumCancelConfirm", "ConfirmCancel");
    }

    /// <summary>
    /// Shows loading and posts the cancel request with the explore id and the explored count from
    /// the running result. The reply goes to TamhumCancelComplete or Fail_Connect.
    /// </summary>
    void TamhumCancelConfirm()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        string setUrl = Memory.Instance.serverUrl + "/ajax_CancelExplore.aspx";
        Dictionary<string, string> setData = new Dictionary<string, string>();
        setData.Add("user_key", Memory.Instance.userkey);
        setData.Add("uuid", Memory.Instance.uuid);
        setData.Add("explore_id", getTamhumDB[0]["id"]);
        setData.Add("explored_count", get_explored_count.ToString());
        // The structured requester decodes the reply into RequestCancelExploreResult before
        // calling the success delegate.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestCancelExploreResult>(
            setUrl,
            setData,
            new HttpRequester_ForStructure.Response_Success_Function<RequestCancelExploreResult>(TamhumCancelComplete),
            new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect)
        );
    }

    /// <summary>
    /// A result of 0 means success. On success it clears delivered notifications if a push id was
    /// stored, shows text 240, refreshes the main explore list, resumes the main BGM and closes
    /// this window.
    /// </summary>
    void TamhumCancelComplete(RequestCancelExploreResult result)
    {
        if (result.result == 0)
        {
            // Push ON 상태
            if (Memory.Instance.Push_ID > 0)
            {
                // The reset to 0 is also saved to Storage, so the Push_ID read in Start is 0 next
                // time.
                SA.CrossPlatform.Notifications.UM_iNotificationsClient unotifications_client = SA.CrossPlatform.Notifications.UM_NotificationCenter.Client;
                unotifications_client.RemoveAllDeliveredNotifications();                 // Notification 리스트에서 firebase 메시지 모두 제거.
                Memory.Instance.Push_ID = 0;
                Storage.Save("PUSHID", Memory.Instance.Push_ID);                         // firebase 메시지 id=0 저장.
            }

            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(240), msystem.TextLoad(3), 0, string.Empty);
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            // The main list object is found by its instantiated name "Tamhum_Main(Clone)" and
            // redrawn before this window closes, so it no longer shows the cancelled explore.
            GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ResumeMain();
            CloseWin();
        }else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Prices an instant complete from the time left and asks the player to confirm it with
    /// ConfirmMoney.
    /// </summary>
    void TamhumNowComplete()
    {
        Check_Time = Finish_Time - System.DateTime.Now;
        // TotalSeconds is a double; it is converted to float for Mathf.CeilToInt.
        float Temp = System.Convert.ToSingle(Check_Time.TotalSeconds);
        // The price counts started 30-minute blocks. For example, 2700 s left gives 2700/60/30 =
        // 1.5, rounded up to 2, times the "tamhum_complete_price" setting. 30 s left still costs 1
        // block; a slightly negative time rounds to 0.
        int setPrice = (Mathf.CeilToInt(Temp/60/30)) * msystem.SettingLoad("tamhum_complete_price").ToInt();
        List<string> setPriceList = new List<string>();
        // Entry 0 is the index of the user-data value paid with and entry 1 is the price.
        // TamhumNowCompleteConfirm reads both back from this list.
        setPriceList.Add("2");
        setPriceList.Add(setPrice.ToString());
        GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(setPriceList, msystem.TextLoad(241), msystem.TextLoad(3), base.gameObject, "TamhumNowCompleteConfirm", "ConfirmCancel");
    }

    /// <summary>
    /// Receives the list built by TamhumNowComplete. It completes only if the balance at index
    /// setPriceList[0] covers the price; otherwise it opens the shop.
    /// </summary>
    void TamhumNowCompleteConfirm(List<string> setPriceList)
    {
        // The price string is sent to the server as use_star, and GetRewardItem later applies
        // result.use_star to this same index 2 of the user data.
        if (msystem.LoadUserData()[setPriceList[0].ToInt()] >= setPriceList[1].ToInt())
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            TamhumComplete(setPriceList[1]);
        }else
        {
            // The shop message id is the currency index plus 30, so index 2 uses text 32.
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(setPriceList[0].ToInt() + 30), msystem.TextLoad(3), setPriceList[0].ToInt());
        }
    }

    /// <summary>
    /// Free claim once time is up: it plays sound 9, shows loading and completes with use_star at
    /// its default "0".
    /// </summary>
    void TamhumCompleteTouched()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().ShowLoading();
        TamhumComplete();
    }

    /// <summary>
    /// Posts the complete request with the stored reward fields and the star spend, and hands the
    /// reply to GetRewardItem. Callers show the loading overlay before calling.
    /// </summary>
    void TamhumComplete(string use_star = "0")
    {
        string setUrl = Memory.Instance.serverUrl + "/ajax_CompleteExplore.aspx";
        Dictionary<string, string> setData = new Dictionary<string, string>();
        setData.Add("user_key", Memory.Instance.userkey);
        setData.Add("uuid", Memory.Instance.uuid);
        setData.Add("explore_id", getTamhumDB[0]["id"]);
        setData.Add("explored_count", get_explored_count.ToString());
        setData.Add("is_unlimited_type", get_is_unlimited_type.ToString());
        // "0" for a normal claim, or the confirmed price string for an instant complete.
        setData.Add("use_star", use_star);
        setData.Add("reward_item_type", get_reward_item_type.ToString());
        setData.Add("reward_item_id", get_reward_item_id.ToString());
        setData.Add("reward_item_count", get_reward_item_count.ToString());

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RequestCompleteExploreResult>(
            setUrl,
            setData,
            new HttpRequester_ForStructure.Response_Success_Function<RequestCompleteExploreResult>(GetRewardItem),
            new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect)
        );
    }

    /// <summary>
    /// On result 0 it applies the server reward locally. It builds one line of reward text per
    /// granted item and per story or illust reward, deducts the stars used, saves the explore and
    /// refreshes the top bar and the list. It then shows the summary and marks the explore as
    /// finished.
    /// </summary>
    void GetRewardItem(RequestCompleteExploreResult result)
    {
        if (result.result == 0)
        {
            // Push ON 상태
            if (Memory.Instance.Push_ID > 0)
            {
                SA.CrossPlatform.Notifications.UM_iNotificationsClient unotifications_client = SA.CrossPlatform.Notifications.UM_NotificationCenter.Client;
                unotifications_client.RemoveAllDeliveredNotifications();                 // Notification 리스트에서 firebase 메시지 모두 제거.
                Memory.Instance.Push_ID = 0;
                Storage.Save("PUSHID", Memory.Instance.Push_ID);                         // firebase 메시지 id=0 저장.
            }

            // Each line is appended with a leading newline. For example, a currency reward with id
            // 2 and count 50 gives NewLine followed by text 247 filled with 50.
            string setRewardText = string.Empty;
            Dictionary<string, string> getMandData = new Dictionary<string, string>();
            // Types 3, 4 and 5 save counts under categories 0, 1 and 2 and open the new-find panel
            // with that category as a string. Type 1 changes user data, type 2 changes item
            // counts.
            switch (result.reward_item_type)
            {
                case 1: // 재화
                    msystem.ChangeUserData(result.reward_item_id, result.reward_item_count, true);
                    // Only currency ids 1 and 2 add a line of text; any other id is still granted
                    // but not listed.
                    if (result.reward_item_id == 1)
                    {
                        setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(246), result.reward_item_count);
                    }else if (result.reward_item_id == 2)
                    {
                        setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(247), result.reward_item_count);
                    }
                    break;
                case 2: // 아이템
                    msystem.ChangeItemCount(result.reward_item_id, true, result.reward_item_count);
                    // Only item 140 adds a line of text; other items are granted silently.
                    if (result.reward_item_id == 140)
                    {
                        setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(249), result.reward_item_count);
                    }
                    break;
                case 3: // 기본수
                    msystem.SaveMandrakeCount(0, result.reward_item_id, result.reward_item_count);
                    getMandData = msystem.GetMandrakeData("0", result.reward_item_id.ToString());
                    setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(248), getMandData[msystem.toLocalizingExtension("character_title")], getMandData[msystem.toLocalizingExtension("character_name")]);
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "0");
                    break;
                case 4: // 독립수
                    msystem.SaveMandrakeCount(1, result.reward_item_id, result.reward_item_count);
                    getMandData = msystem.GetMandrakeData("1", result.reward_item_id.ToString());
                    setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(248), getMandData[msystem.toLocalizingExtension("character_title")], getMandData[msystem.toLocalizingExtension("character_name")]);

                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "1");
                    break;
                case 5: // 합성수
                    msystem.SaveMandrakeCount(2, result.reward_item_id, result.reward_item_count);
                    getMandData = msystem.GetMandrakeData("2", result.reward_item_id.ToString());
                    setRewardText = setRewardText + System.Environment.NewLine + string.Format(msystem.TextLoad(248), getMandData[msystem.toLocalizingExtension("character_title")], getMandData[msystem.toLocalizingExtension("character_name")]);
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "2");
                    break;
            }
            // These lines only announce the story and illust. The panels open later, from
            // UnloadAsset, because tamhum_process_end is set below.
            if (getTamhumDB[0]["reward_story"] != "-")
            {
                setRewardText = setRewardText + System.Environment.NewLine + msystem.TextLoad(250);
            }
            if (getTamhumDB[0]["reward_illust"] != "-")
            {
                setRewardText = setRewardText + System.Environment.NewLine + msystem.TextLoad(251);
            }
            // Applies result.use_star to user-data index 2 with the flag false, whereas the reward
            // grant above uses true.
            msystem.ChangeUserData(2, result.use_star, false);
            msystem.SaveTamhumData(result.explore_id);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
            // Both the confirm and cancel callbacks are TamhumCompleteConfirm, so either button
            // resumes the main BGM and closes the window.
            GameObject.Find("mainControl").GetComponent<Main_Control>().CompConfirm(string.Format(msystem.TextLoad(245), setRewardText), msystem.TextLoad(3), base.gameObject, "TamhumCompleteConfirm", "TamhumCompleteConfirm");

            // Records the checkpoint once, the first time the player holds at least one illust.
            if (msystem.GetIllustHaveCount() >= 1 && !Load.LoadBool("CheckPoint_GetIllust_1"))
            {
                Save.SaveBool("CheckPoint_GetIllust_1", true);
            }

            // Removes a stored PlayerPrefs key per platform. On Android the key name is the result
            // of SimpleAES.Encrypt on a fixed string; on iPhone it is Memory.LOCAL_FRIENDDATA_KEY.
            // Other platforms delete nothing.
            switch (ConstructingUtility.GetPlatform())
            {
                case RuntimePlatform.Android:
                    {
                        PlayerPrefs.DeleteKey(new SimpleAES().Encrypt("LFDFL"));

                        break;
                    }
                case RuntimePlatform.IPhonePlayer:
                    {
                        DebuggingUtility.Log("Deleting Key : " + Memory.LOCAL_FRIENDDATA_KEY);
                        PlayerPrefs.DeleteKey(Memory.LOCAL_FRIENDDATA_KEY);
                        break;
                    }
            }

            // Setting this before the window closes makes CloseWin, through UnloadAsset, open the
            // story or illust reward panels. Hiding all three buttons stops a second claim.
            tamhum_process_end = true;
            Main_Button_Cancel.SetActive(false);
            Main_Button_Instance.SetActive(false);
            Main_Button_Complete.SetActive(false);
        }else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Dialog callback after a claim: it resumes the main BGM and closes the window, which opens
    /// any reward panels.
    /// </summary>
    void TamhumCompleteConfirm()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ResumeMain();
        CloseWin();
    }

    /// <summary>
    /// Plays sound 1, clears every focus marker and fires close_friend on the window's FSM.
    /// </summary>
    void CloseFriend()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        CharaFocusOff();
        GetComponent<PlayMakerFSM>().Fsm.Event("close_friend");
    }

    /// <summary>
    /// Fills the info panel for the tapped slot. The object's name is read as a 1-based roster
    /// index. It then loads the avatar icon bundle, and LoadMandrakeIcon shows the panel when it
    /// arrives.
    /// </summary>
    void TouchedChara(GameObject chara_obj)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        CharaFocusOff();
        // The name-to-index mapping assumes names "1".."5" line up with CharaList, CharaFocus and
        // setUserList keys 0..4.
        CharaFocus[chara_obj.name.ToInt()-1].SetActive(true);
        CharaList[chara_obj.name.ToInt() - 1].GetComponent<PlayMakerFSM>().Fsm.Event("touched_anime");
        set_load_avata = setUserList[chara_obj.name.ToInt() - 1]["user_avata"];
        // Avatar "0", which can be stored for friends, is read as "1" so the table lookups below
        // return a row.
        if (set_load_avata == "0") set_load_avata = "1";
        FriendInfo_MandCount.text = setUserList[chara_obj.name.ToInt() - 1]["user_mand_count"];
        FriendInfo_IllustCount.text = setUserList[chara_obj.name.ToInt() - 1]["user_illust_count"];
        FriendInfo_UserName.text = WWW.UnEscapeURL(setUserList[chara_obj.name.ToInt() - 1]["user_nick"]);
        // The comment line shows the avatar's character title and name, not the user_comment value
        // stored in the roster.
        Dictionary<string, string> getAvataInfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", set_load_avata)[0];
        Dictionary<string, string> getMand = msystem.GetMandrakeData(getAvataInfo["m_type"], getAvataInfo["m_id"]);
        FriendInfo_UserComment.text = getMand[msystem.toLocalizingExtension("character_title")] + " " + getMand[msystem.toLocalizingExtension("character_name")];
        // Plays the character's voice clip unless its voice_dot column is "-".
        if (getMand["voice_dot"] != "-")
        {
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_VoiceDot(getMand["voice_dot"]);
        }
        // Only a stored "False" (a helper who is not a friend) shows the request button, tagged
        // with this slot's name for RequestFriend. "True" hides both. The player's "0" shows the
        // "me" icon.
        if (setUserList[chara_obj.name.ToInt() - 1]["user_is_friend"] == "False")
        {
            FriendInfo_RequestButton.SetActive(true);
            FriendInfo_RequestButton.GetComponent<Tamhum_FriendYoChung>().select_chara_no = chara_obj.name;
            FriendInfo_InfoIcon.gameObject.SetActive(true);
            FriendInfo_InfoIcon.ResetLocalizingImage("UI_tamhum_info_choochun");
        } else
        {
            FriendInfo_RequestButton.SetActive(false);
            FriendInfo_InfoIcon.gameObject.SetActive(false);
            if (setUserList[chara_obj.name.ToInt() - 1]["user_type"] == "player")
            {
                FriendInfo_InfoIcon.gameObject.SetActive(true);
                FriendInfo_InfoIcon.ResetLocalizingImage("UI_tamhum_info_me");
            }
        }

        // The avatar row is read again here to get its type, icon and mandrake group for the icon
        // bundle request.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        Dictionary<string, string> setAvataInfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", set_load_avata)[0];
        load_mandrake_type = setAvataInfo["type"];
        load_mandrake_icon = setAvataInfo["icon"];
        load_mandrake_group = msystem.GetMandrakeData(setAvataInfo["m_type"], setAvataInfo["m_id"])["group"];
        // A mix avatar uses the single icon_mix bundle; a mand avatar uses its group's bundle. For
        // example, group "4" gives icon_mand_group4.unity3d. Other types request nothing.
        if (setAvataInfo["type"] == "mix")
        {
            GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
        }else if (setAvataInfo["type"] == "mand")
        {
            GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mand_group" + load_mandrake_group + ".unity3d", LoadMandrakeIcon);
        }
    }

    /// <summary>
    /// Picks the atlas name from the type and group saved by TouchedChara, sets the icon sprite,
    /// closes loading and fires show_friend.
    /// </summary>
    void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData tmp_SpriteCollectionData = null;
        if (load_mandrake_type == "mix")
        {
            tmp_SpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }else 
        {
            tmp_SpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mand_group" + load_mandrake_group);
        }
        // Unload(false) keeps the loaded sprite collection alive for the icon while freeing the
        // bundle itself.
        tmp_AssetBundle.Unload(false);
        FriendInfo_AvataIcon.SetSprite(tmp_SpriteCollectionData, load_mandrake_icon);
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GetComponent<PlayMakerFSM>().Fsm.Event("show_friend");
    }

    /// <summary>
    /// Opens the avatar info view for the avatar remembered by the last TouchedChara call, in
    /// "mand" mode.
    /// </summary>
    void ShowFriendAvataInfo()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().FriendAvataInfo(set_load_avata, "mand");
    }

    /// <summary>
    /// chara_no is the 1-based slot name stored on the request button. Its entry's user_key is sent
    /// as uuid_receiver, and the player's uuid is sent as uuid_sender.
    /// </summary>
    public void RequestFriend(string chara_no)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        string setUrl = Memory.Instance.serverUrl + "/ajax_RequestFriend.aspx";
        Dictionary<string, string> setData = new Dictionary<string, string>();
        setData.Add("user_key", Memory.Instance.userkey);
        setData.Add("uuid_sender", Memory.Instance.uuid);
        setData.Add("uuid_receiver", setUserList[chara_no.ToInt() - 1]["user_key"]);
        // Uses the form requester, which returns XML, unlike the structured requester used for
        // cancel and complete.
        GetComponent<HttpRequester>().Request_Form(setUrl, setData, new HttpRequester.delegate_RecProc(FriendKudasaiCalled), new HttpRequester.delegate_ErrorHandler(Fail_FriendKudasai));
    }
    /// <summary>
    /// Closes loading and shows the same error alert as Fail_Connect.
    /// </summary>
    void Fail_FriendKudasai()
    {
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").gameObject.GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }
    /// <summary>
    /// Reads the "code" attribute of the first error node and shows a message for codes 0 to 3. Any
    /// other code shows nothing, but loading is still closed.
    /// </summary>
    void FriendKudasaiCalled(XmlDocument xmlData)
    {
        switch (xmlData.SelectNodes("//error").Item(0).Attributes.GetNamedItem("code").Value)
        {
            case "0":
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(131), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "1":
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(132), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "2":
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(159), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "3":
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(160), msystem.TextLoad(3), 0, string.Empty);
                break;
        }
        // Runs after every code, so the overlay also closes when no message matched.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
    }
}
