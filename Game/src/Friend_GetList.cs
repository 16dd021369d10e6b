/*
 * Runs the friend screen as a chain of server and asset-bundle callbacks. ShowList adjusts the
 * menu and shows the loading overlay. SetUserState stores the player's profile in Memory, then
 * ShowFriendList fetches the friend XML into loadXmlData. CreateFriendList and CheckFriendIconLoad
 * load one avatar icon atlas per needed group, in turn, followed by the badge animation library;
 * ViewFriendList then fills the grid slots. ShowRequestFriendCount and the optional explore-reward
 * claim come last, and only they close the overlay and fire "show_win", so each step depends on
 * the one before it having finished.
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Friend_GetList : MonoBehaviour
{
    /// <summary>
    /// Child 0 must be named "0_user" and holds the player's own slot. Children 1 and up show one
    /// friend each, in XML order, and any surplus slots are hidden.
    /// </summary>
    public GameObject Object_Friend_Grid;

    /// <summary>
    /// Shown only while requestCount is above zero.
    /// </summary>
    public GameObject Object_Request_Badge;

    public tk2dTextMesh Object_Request_Count;

    /// <summary>
    /// Filled as "friendcount / friendMax" from the friend list response.
    /// </summary>
    public UILabel Object_Friend_Count;

    /// <summary>
    /// Shows held watering pots against the "water_limit_from_friend" setting, e.g. "12 / 30".
    /// </summary>
    public UILabel Object_Water_Count;

    /// <summary>
    /// Its enabled flag mirrors Mode_delete so the remove button shows whether delete mode is on.
    /// </summary>
    public SpriteRenderer Object_Btn_RemoveToggle;

    public GameObject Btn_PresentTake;

    public GameObject Btn_PresentGive;

    /// <summary>
    /// Its x position is recomputed in ShowList from the number of menu buttons left visible.
    /// </summary>
    public UIGrid Object_MenuGrid;

    public GameObject Btn_MoonBanGoo;

    public GameObject Btn_ShareUrl;

    /// <summary>
    /// Kept so CreateFriendList and ViewFriendList can reread the "//friend" nodes, which lets
    /// Button_2 redraw the list without a new request.
    /// </summary>
    private XmlDocument loadXmlData;

    /// <summary>
    /// While true, slots show their user_del control and hide present buttons. ShowFriendList
    /// resets it to false, so every fresh fetch starts in normal mode.
    /// </summary>
    private bool Mode_delete;

    /// <summary>
    /// Stays 0 until GetRequestCount has parsed a response, so Button_1 shows the alert until then.
    /// </summary>
    private int requestCount;

    /// <summary>
    /// Filled by ViewFriendList with the fuuid of each friend whose is_explore_help_reward is "1".
    /// </summary>
    private List<string> SetTamhumPresent = new List<string>();

    //icon atlas 관련
    private List<string> load_group_list = new List<string>();

    /// <summary>
    /// Maps a group name ("mix" or a mandrake group) to its loaded sprite collection, which
    /// ListSlot uses to draw avatars. Entries build up across refreshes and are never removed.
    /// </summary>
    private Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();

    /// <summary>
    /// Index of the next group in load_group_list to load. It is never reset, so a later
    /// CreateFriendList run loads only the groups appended since the last run, and
    /// load_icon_col.Add never sees a key twice.
    /// </summary>
    private int load_group_index = 0;

    /// <summary>
    /// Snapshot of load_group_list.Count taken at the end of CreateFriendList, which is where
    /// loading stops.
    /// </summary>
    private int load_group_count = 0;

    private static Dictionary<string, int> jh;

    //배지관련
    public GameObject Button_badge;

    /// <summary>
    /// Set in ShowList: any value of "friend_badge_open_android" other than "0" turns badges on.
    /// Only the player's own slot reads it.
    /// </summary>
    public bool IsActive_badge;

    /// <summary>
    /// 추천 친구
    /// </summary>
    public GameObject Panel_RecommendFriendInput;

    /// <summary>
    /// 배지 활성화 리소스
    /// </summary>
    UnityEngine.Object Asset_EquipItem_clip;

    /// <summary>
    /// Entry point of the screen. Buttons are hidden only when their setting is exactly "0".
    /// tmp_count starts at the menu grid's child count and drops by one for each hidden button.
    /// Example: 7 children, MoonBanGoo and ShareUrl both off and review mode on gives 7 - 1 - 1 - 2
    /// = 3, so x = (3 - 1) * -58 = -116.
    /// </summary>
    public void ShowList()
    {
        msystem.Font_Reset(this.gameObject);

        string state_SocialSystem = "";
        string state_BadgeSystem = "";
        string state_ShareUrl = "";

        state_SocialSystem = msystem.SettingLoad("friend_moonbangoo_open_android");
        state_BadgeSystem = msystem.SettingLoad("friend_badge_open_android");
        state_ShareUrl = msystem.SettingLoad("share_url_open_android");

        int tmp_count = Object_MenuGrid.transform.childCount;

        if (state_SocialSystem == "0")
        {
            Btn_MoonBanGoo.SetActive(false);
            tmp_count--;
        }

        if (state_ShareUrl == "0")
        {
            Btn_ShareUrl.SetActive(false);
            tmp_count--;
        }

       
        if (state_BadgeSystem == "0")
        {
            IsActive_badge = false;
        }
        else
        {
            IsActive_badge = true;
        }

        //리뷰모드 수정
        if (Memory.Instance.ReviewMode)
        {
            Btn_PresentTake.SetActive(false);
            Btn_PresentGive.SetActive(false);
            tmp_count -= 2;
        }


        Object_MenuGrid.repositionNow = true;

        // Moves the grid 58 units left for each visible button beyond the first; y and z are
        // fixed.
        Object_MenuGrid.transform.localPosition = new Vector3(((tmp_count - 1) * -58), 300f, -30f);


        // This overlay stays up through the whole load chain. Only GetRequestCount, ConfirmCancel
        // or TamhumPresentGetComplete close it.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        SetUserState();
    }

    /// <summary>
    /// Plays sound effect 1, then lets the PlayMaker state machine close the window through
    /// "close_win".
    /// </summary>
    private void CloseWin()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    /// <summary>
    /// Dispatches on the tapped button's GameObject name, "Button_0" to "Button_6". Any other name
    /// only plays the click sound.
    /// </summary>
    private void TouchMenuBtn(GameObject a_btn)
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

        switch (a_btn.name)
        {
            case "Button_0":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FriendFind_Panel();
                break;
            case "Button_1":
                //친구 요청 목록 확인
                if(requestCount > 0)
                {
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FriendRequest_Panel();
                }
                else
                {
                    GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(133), msystem.TextLoad(3));
                }
                
                break;
            case "Button_2":
                tk2dBaseSprite tmp_button = a_btn.GetComponent<tk2dBaseSprite>();

                // Toggles delete mode. The list is then redrawn from the stored XML rather than
                // fetched again.
                if (!Mode_delete)
                {
                    Mode_delete = true;
                    Object_Btn_RemoveToggle.enabled = true;
                }
                else
                {
                    Mode_delete = false;
                    Object_Btn_RemoveToggle.enabled = false;
                }

                // ListSlot adds one for every slot with a present to take, so the count must start
                // from zero before a redraw or it would double.
                Memory.Instance.WaterGetCount = 0;

                CreateFriendList();

                break;
            case "Button_3":
                //전체 선물 보내기
                GetComponent<Friend_Present>().PresentSendAll();

                break;
            case "Button_4":
                //전체 선물 받기

                //물 갯수가 초과했을 때 경고창 출력 
                if (Memory.Instance.WaterGetCount + msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID) > msystem.SettingLoad("water_limit_from_friend").ToInt())
                {
                    GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(145), msystem.TextLoad(3));
                }
                else
                {
                    GetComponent<Friend_Present>().PresentTakeAll();
                }

                break;
            case "Button_5":
                // Passes the badge animation library loaded in GetComplete_EquilItem to the shop
                // panel.
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_ShopMoonBanGoo(0, Asset_EquipItem_clip);
                break;
            case "Button_6":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_ShopShareUrl_Invite();
                break;
        }
    }

    /// <summary>
    /// First server step. It sends the player's current mandrake and illust counts and passes
    /// itself as the second callback, so a failed request is simply sent again.
    /// </summary>
    private void SetUserState()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);
        dic.Add("cnt_Mandrake", msystem.GetAllMandrakeCount().ToString());
        dic.Add("cnt_Illust", msystem.GetIllustHaveCount().ToString());

        GetComponent<HttpRequester>().Request_Form(url, dic, GetUserData, SetUserState);
    }

    /// <summary>
    /// Copies the first match of each element into Memory. Badge slot 2 is stored as the emoticon
    /// and slot 3 as the pet.
    /// </summary>
    private void GetUserData(XmlDocument xmlUserData)
    {
        Memory.Instance.user_nick = xmlUserData.SelectNodes("//nickname")[0].InnerText;
        Memory.Instance.user_comment = xmlUserData.SelectNodes("//comment")[0].InnerText;
        Memory.Instance.user_avataid = xmlUserData.SelectNodes("//avata")[0].InnerText;
        Memory.Instance.user_illustid = xmlUserData.SelectNodes("//avataillust")[0].InnerText;
        Memory.Instance.user_cntmandrake = xmlUserData.SelectNodes("//cntmandrake")[0].InnerText;
        Memory.Instance.user_cntillust = xmlUserData.SelectNodes("//cntillust")[0].InnerText;

        Memory.Instance.user_Equip_slot_1_badge = xmlUserData.SelectNodes("//badge_slot_1")[0].InnerText;
        Memory.Instance.user_Equip_slot_2_emoti = xmlUserData.SelectNodes("//badge_slot_2")[0].InnerText;
        Memory.Instance.user_Equip_slot_3_pet = xmlUserData.SelectNodes("//badge_slot_3")[0].InnerText;

        // Avatar id "0" is mapped to "1" so the avatar table lookups in CreateFriendList and
        // ListSlot always get a real row. Friend avatars get the same mapping.
        if (Memory.Instance.user_avataid == "0")
        {
            Memory.Instance.user_avataid = "1";
        }

        ShowFriendList();
    }

    /// <summary>
    /// Public, so the list can be refetched from outside. It clears delete mode and the water count
    /// first because the redraw that follows rebuilds both.
    /// </summary>
    public void ShowFriendList()
    {
        Mode_delete = false;
        Memory.Instance.WaterGetCount = 0;
        Object_Btn_RemoveToggle.enabled = false;

        string url = Memory.Instance.serverUrl + "/ajax_GetFriendList_v2.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);

        // On failure this method is passed back in, so the same request is sent again.
        GetComponent<HttpRequester>().Request_Form(url, dic, GetFriendList, ShowFriendList);
    }
    
    /// <summary>
    /// Stores the response for later rereads, then shows both counters before icon loading begins.
    /// </summary>
    private void GetFriendList(XmlDocument xmlFriendList)
    {
        loadXmlData = xmlFriendList;

        Memory.Instance.friendcount = int.Parse(loadXmlData.SelectNodes("//friend_count")[0].InnerText);
        Memory.Instance.friendMax = int.Parse(xmlFriendList.SelectNodes("//maxfriend_count")[0].InnerText);

        Object_Friend_Count.text = string.Format("{0} / {1}", Memory.Instance.friendcount, Memory.Instance.friendMax);
        Object_Water_Count.text = string.Format("{0} / {1}", msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID),
                                                            msystem.SettingLoad("water_limit_from_friend"));

        CreateFriendList();
    }

    /// <summary>
    /// Collects the icon atlas group needed by the player's avatar and by each friend's avatar. A
    /// row whose m_type is "2" needs the "mix" atlas; any other row needs the "group" field of its
    /// mandrake data. The Contains checks keep each group in the list only once.
    /// </summary>
    private void CreateFriendList()
    {
        string itemid = Memory.Instance.user_avataid;

        //db에서 암드레이크 타입정보를 찾아낸다.
        Dictionary<string, string> dr_avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", itemid)[0];

        //자신의 아바타 아이콘을 로딩해야하는 그룹목록에 추가
        if (dr_avata_icon["m_type"] == "2")
        {
            //mix타입인 경우 mix그룹에 추가
            if (!load_group_list.Contains("mix"))
                load_group_list.Add("mix");
        }
        else
        {
            string drak_group = msystem.GetMandrakeData(dr_avata_icon["m_type"], dr_avata_icon["m_id"])["group"];

            //그룹이름을 체크하여 해당 암드레이크의 그룹을 추가
            if (!load_group_list.Contains(drak_group))
                load_group_list.Add(drak_group);
        }

        XmlNodeList nodelist = loadXmlData.SelectNodes("//friend");

        //친구들의 암드레이크 타입정보를 찾아낸다. 중복방지
        foreach (XmlNode node in nodelist)
        {
            string friend_avata = ((XmlElement)node).GetAttributeNode("friendavata").Value;

            if (friend_avata == "0")
            {
                friend_avata = "1";
            }

            // Takes the first row of the avatar table whose id matches.
            Dictionary<string, string> dr_avata_icon_temp = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", friend_avata)[0];

            //친구의 아바타 아이콘을 로딩해야하는 그룹목록에 추가
            string friend_group = null;

            if (dr_avata_icon_temp["m_type"] == "2")
            {
                friend_group = "mix";
            }
            else
            {
                friend_group = msystem.GetMandrakeData(dr_avata_icon_temp["m_type"], dr_avata_icon_temp["m_id"])["group"];
            }

            if (!load_group_list.Contains(friend_group))
                load_group_list.Add(friend_group);
        }

        load_group_count = load_group_list.Count;

        // Starts at load_group_index rather than 0, so groups loaded in an earlier pass are
        // skipped.
        CheckFriendIconLoad();


    }
    /// <summary>
    /// 암드레이크 타입정보에 대한 아이콘 리스트를 로딩한다.
    /// </summary>
    private void CheckFriendIconLoad()
    {
        // Loads one bundle per call. LoadFriendsIcon advances the index and calls back here, so
        // bundles load strictly one after another. Example: groups ["3", "mix"] load
        // icon_mand_group3.unity3d, then icon_mix.unity3d, then the badge bundle.
        if (load_group_index < load_group_count)
        {
            //mix타입인 경우는 mix타입에 대한 로딩. 아닌 경우 해당 암드레이크 타입에 대해 로딩한다.
            if (load_group_list[load_group_index] == "mix")
            {
                GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
            }
            else
            {
                GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_group_list[load_group_index]), LoadFriendsIcon);
            }
        }
        else
        {
            GetAssetBundle_EquipItem();
        }
    }

    /// <summary>
    /// The atlas name inside a bundle matches its bundle name: icon_mix holds atlas_icon_mix, and
    /// icon_mand_groupN holds atlas_icon_mand_groupN.
    /// </summary>
    private void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData load_table = null;

        //mix타입은 mix타입의 icon 테이블에서 로딩한다.
        if (load_group_list[load_group_index] == "mix")
        {
            load_table = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }
        else
        {
            load_table = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_group_list[load_group_index]));
        }

        load_icon_col.Add(load_group_list[load_group_index], load_table);

        // Unloading with false frees the bundle but keeps the loaded sprite collection in use.
        tmp_AssetBundle.Unload(false);

        // Must come before the recursive call, or the same group would load again and the Add
        // above would throw on the duplicate key.
        load_group_index++;

        CheckFriendIconLoad();
    }

    //배지 추가
    private void GetAssetBundle_EquipItem()
    {
        Asset_EquipItem_clip = null;
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_badge.unity3d", GetComplete_EquilItem);
    }

    /// <summary>
    /// Loads the "clip" animation library that the badge, effect and emoticon animators use, then
    /// draws the list.
    /// </summary>
    private void GetComplete_EquilItem(AssetBundle tmp_AssetBundle)
    {
        Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");

        tmp_AssetBundle.Unload(false);

        ViewFriendList();
    }

    /// <summary>
    /// Fills slot 0 with the player's own data and slot i with friend node i - 1. The player's slot
    /// passes "null" for login and present data, so ListSlot skips those parts for it. Example:
    /// five children and two friends fill slots 1 and 2 and hide slots 3 and 4.
    /// </summary>
    public void ViewFriendList()
    {
        XmlNodeList nodelist = loadXmlData.SelectNodes("//friend");

        ListSlot(true, Object_Friend_Grid.transform.Find("0_user").gameObject,
                                    Memory.Instance.user_nick, Memory.Instance.user_comment, Memory.Instance.user_avataid,
                                    Memory.Instance.user_cntmandrake, Memory.Instance.user_cntillust, Memory.Instance.user_illustid,
                                    "null", "null", "null", Memory.Instance.user_Equip_slot_1_badge,
                                    Memory.Instance.user_Equip_slot_2_emoti);

        for (int i = 1; i < Object_Friend_Grid.transform.childCount; i++)
        {
            GameObject obj_Slot = Object_Friend_Grid.transform.GetChild(i).gameObject;

            if (i <= nodelist.Count)
            {
                obj_Slot.SetActive(true);

                string fuuid = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("fuuid").Value;
                string friendname = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("friendname").Value;
                string comment = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("comment").Value;
                string friendavata = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("friendavata").Value;
                string avataillust = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("avataillust").Value;
                string cntmandrake = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("cntmandrake").Value;
                string cntillust = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("cntillust").Value;
                string didisendapresent = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("didisendapresent").Value;
                string istheremypresent = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("istheremypresent").Value;
                string logintime = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("logintime").Value;

                string badge_slot_1 = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("badge_slot_1").Value;
                string badge_slot_2 = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("badge_slot_2").Value;
                string badge_slot_3 = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("badge_slot_3").Value;

                string is_explore_help_reward = ((XmlElement)nodelist.Item(i - 1)).GetAttributeNode("is_explore_help_reward").Value;

                if (is_explore_help_reward == "1")
                {
                    // The reward request sends only uuid and user_key, so only whether the list
                    // is non-empty matters; GetRequestCount empties it when it asks.
                    SetTamhumPresent.Add(fuuid);
                }

                ListSlot(false, obj_Slot,
                                    friendname, comment, friendavata,
                                    cntmandrake, cntillust, avataillust,
                                    logintime, didisendapresent,
                                    istheremypresent, badge_slot_1, badge_slot_2);

                // Stored on the slot so its per-friend actions know which friend and which avatar
                // and illust it shows.
                obj_Slot.GetComponent<Friend_Slot>().friend_key = fuuid;
                obj_Slot.GetComponent<Friend_Slot>().friend_avata = friendavata;
                obj_Slot.GetComponent<Friend_Slot>().friend_illust = avataillust;
            }
            else
            {
                obj_Slot.SetActive(false);
            }
        }

        Object_Friend_Grid.GetComponent<UIGrid>().repositionNow = true;


        // Carries the chain on to the request count, where loading ends and the window is shown.
        ShowRequestFriendCount();

        // The recommendation check runs alongside the request count and only when the setting is
        // exactly "1".
        if (msystem.SettingLoad("recommend_friend_open") == "1")
        {
            Check_Recommend();
        }
    }
    /// <summary>
    /// 추천 친구 
    /// </summary>
    private void Check_Recommend()
    {
        string url = Memory.Instance.serverUrl + "/ajax_RecommandV2_CheckRecommand.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("user_key", Memory.Instance.userkey);
        dic.Add("uuid", Memory.Instance.uuid);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            dic.Add("device_type", "0");
        }
        else
        {
            dic.Add("device_type", "1");
        }

        if (!string.IsNullOrEmpty(Memory.Instance.ADID))
        {
            dic.Add("adid", Memory.Instance.ADID);
        }
        else
        {
            dic.Add("adid", string.Empty);
        }

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RecommandV2_CheckRecommandResponse>(url, dic, Result_Check_Recommend, Fail_Check_Recommend);
    }

    /// <summary>
    /// Opens the recommend-friend input panel only when result is 0 and IsRecommendable is true.
    /// Codes 2, 502 and all others do nothing.
    /// </summary>
    private void Result_Check_Recommend(RecommandV2_CheckRecommandResponse result)
    {
        Debug.Log("Result_Check_Recommend : IsRecommendable : " + result.IsRecommendable.ToString());
        switch (result.result)
        {
            case 0:
                if (result.IsRecommendable == true)
                {
                    GameObject Obj_RecommendFriendInput = GameObject.Instantiate(Panel_RecommendFriendInput, new Vector3(0, 0, -30), Quaternion.identity);
                    Obj_RecommendFriendInput.GetComponent<System_RecommendFriendInput>().Show_Window();
                }
                return;

            case 2:
            case 502:
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Failure is only logged, so the friend screen carries on unaffected.
    /// </summary>
    private void Fail_Check_Recommend(int code, string message)
    {
        Debug.Log("Fail_Check_Recommend : " + code.ToString() + ", " + message);
    }

    /// <summary>
    /// Draws one slot. a_me picks the player's own layout. The string "null" in lastLogin or
    /// present_send skips the login-time section or the present and delete section.
    /// </summary>
    private void ListSlot(bool a_me, GameObject Slot, string nickname, string comment, string avata_id, string cntmandrake, string cntillust, string illust_id, string lastLogin, string present_send, string present_take, string badge_id1, string badge_id2)
    {
        //프래임 설정 부분
        string state_SocialSystem = "";
        state_SocialSystem = msystem.SettingLoad("social_item_system_android");

        // With the social item system off, emoticons are hidden on every slot.
        if (state_SocialSystem == "0")
        {
            badge_id2 = "0";
        }

        tk2dBaseSprite tmp_character = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();

        Slot.transform.Find("user_name").GetComponent<UILabel>().text = WWW.UnEscapeURL(nickname);
        Slot.transform.Find("user_comment").GetComponent<UILabel>().text = WWW.UnEscapeURL(comment);
        Slot.transform.Find("user_mand_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
        Slot.transform.Find("user_illust_count").GetComponent<tk2dTextMesh>().text = cntillust;

        // On the player's own slot, an empty badge or emoticon slot shows the "0_add_button"
        // animation as an invitation to equip one, but only while social items are on ("1").
        if (a_me)
        {
            string state_SocialSystem_native = "";
            state_SocialSystem_native = msystem.SettingLoad("social_item_system_android");

            if (IsActive_badge == true)
            {

                if ((badge_id1) == "0" && state_SocialSystem_native == "1")
                {
                    Slot.transform.Find("user_effect").gameObject.SetActive(false);
                    tk2dSpriteAnimator tmp_badge = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
                    tmp_badge.gameObject.SetActive(true);
                    tmp_badge.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
                    tmp_badge.Play("0_add_button");
                }
                else
                {
                    ShowBadgeIcon(Slot, badge_id1);
                }
            }
            else
            {
                ShowBadgeIcon(Slot, "0");
            }

            if ((badge_id2) == "0" && state_SocialSystem_native == "1")
            {
                tk2dSpriteAnimator tmp_badge = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
                tmp_badge.gameObject.SetActive(true);
                tmp_badge.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
                tmp_badge.Play("0_add_button");
                // The add button plays at full scale, while real emoticons play at 0.8 in
                // ShowBadgeEmoticon.
                tmp_badge.Sprite.scale = new Vector2(1, 1);
            }
            else
            {
                ShowBadgeEmoticon(Slot, badge_id2);
            }

        }
        else
        {
            ShowBadgeIcon(Slot, badge_id1);
            ShowBadgeEmoticon(Slot, badge_id2);
        }

        if (avata_id == "0")
        {
            avata_id = "1";
        }
        // Sprite lookup by the avatar row's "type". "mand" reads load_icon_col under the
        // mandrake's group and "mix" reads the "mix" collection, so that group must already have
        // been loaded by CreateFriendList. Other types leave the sprite unchanged.
        Dictionary<string, string> dr_avata_icon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];

        if (dr_avata_icon["type"] == "mand")
        {
            Dictionary<string, string> dr_mand = msystem.GetMandrakeData(dr_avata_icon["m_type"], dr_avata_icon["m_id"]);
            tmp_character.SetSprite(load_icon_col[dr_mand["group"]], dr_avata_icon["icon"]);
        }
        else if (dr_avata_icon["type"] == "mix")
        {
            tmp_character.SetSprite(load_icon_col["mix"], dr_avata_icon["icon"]);
        }


        //일러스트
        Slot.transform.Find("user_illust").GetComponent<Friend_Illust>().LoadTextureIllustFriend(illust_id);

        // lastLogin is treated as minutes and turned into whole days with floor(minutes / 60 /
        // 24). Example: 2000 gives 1.39 and so 1 day; anything under 1440 uses text 116; 20000
        // gives 13 days, which is capped at 7.
        if (lastLogin != "null")
        {
            int days = 0;
            float tmpTime = System.Convert.ToSingle(lastLogin);
            string strLastLogin = string.Empty;
            days = Mathf.FloorToInt((tmpTime / 60f) / 24f);

            if (days < 1)
            {
                strLastLogin = msystem.TextLoad(116);
            }
            else if (days >= 1 && days < 8)
            {
                strLastLogin = string.Format(msystem.TextLoad(117), days);
            }
            else
            {
                strLastLogin = string.Format(msystem.TextLoad(117), 7);
            }

            Slot.transform.Find("user_time").GetComponent<UILabel>().text = strLastLogin;
        }

        //-1:on send 0:sen  not 1:send complete
        if (present_send != "null")
        {
            // Review mode hides both present buttons no matter what the friend data says.
            GameObject btn_sender = Slot.transform.Find("present_send").gameObject;
            GameObject btn_getter = Slot.transform.Find("present_take").gameObject;

            if (Memory.Instance.ReviewMode)
            {
                btn_sender.SetActive(false);
                btn_getter.SetActive(false);
            }
            else
            {
                tk2dBaseSprite button_present_Sender = btn_sender.GetComponent<tk2dBaseSprite>();

                // "0" means not yet sent, so the send sprite gets a 70x70 collider. Any other
                // value shows the sent sprite with a zero-size collider, so it can't be tapped.
                if (present_send == "0")
                {
                    button_present_Sender.SetSprite("UI_Btn_present_send");
                    button_present_Sender.GetComponent<BoxCollider>().size = new Vector3(70f, 70f, 1f);
                }
                else
                {
                    button_present_Sender.SetSprite("UI_Btn_present_sended");
                    button_present_Sender.GetComponent<BoxCollider>().size = new Vector3(0f, 0f, 0f);
                }

                btn_sender.SetActive(!Mode_delete);

                // Any value other than "0" counts as a present to take and raises WaterGetCount
                // even in delete mode. The button's final state is !Mode_delete.
                if (present_take == "0")
                {
                    btn_getter.SetActive(false);
                }
                else
                {
                    Memory.Instance.WaterGetCount++;
                    btn_getter.SetActive(true);
                    btn_getter.SetActive(!Mode_delete);
                }
            }

            // Only friend slots reach this line, since the player's slot passes "null".
            Slot.transform.Find("user_del").gameObject.SetActive(Mode_delete);
        }
    }
    /// <summary>
    /// 배지 아이콘을 보여준다.
    /// </summary>
    private void ShowBadgeIcon(GameObject Slot, string badge_id)
    {
        if (badge_id == "0")
        {
            Slot.transform.Find("user_badge").gameObject.SetActive(false);
            Slot.transform.Find("user_effect").gameObject.SetActive(false);
        }
        else
        {
            Dictionary<string, string> dr_header_badge = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];

            tk2dSpriteAnimator tmp_badge = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
            tmp_badge.gameObject.SetActive(true);
            tmp_badge.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
            tmp_badge.Play(dr_header_badge["clip_name"]);

            if (dr_header_badge["effect_clip"] == "-")
            {
                Slot.transform.Find("user_effect").gameObject.SetActive(false);
            }
            else
            {
                tk2dSpriteAnimator tmp_back_badge = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator>();
                tmp_back_badge.gameObject.SetActive(true);
                tmp_back_badge.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
                tmp_back_badge.Play(dr_header_badge["effect_clip"]);
            }
        }
    }

    /// <summary>
    /// "0" hides the emoticon. Any other id plays its db_equip_item clip at 0.8 scale.
    /// </summary>
    private void ShowBadgeEmoticon(GameObject Slot, string badge_id2)
    {
        if (badge_id2 == "0")
        {
            Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
        }
        else
        {
            Dictionary<string, string> dr_header_emoticon = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0];

            tk2dSpriteAnimator tmp_emoticon = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
            tmp_emoticon.gameObject.SetActive(true);
            tmp_emoticon.Library = this.Asset_EquipItem_clip as tk2dSpriteAnimation;
            tmp_emoticon.Play(dr_header_emoticon["clip_name"]);
            tmp_emoticon.Sprite.scale = new Vector2(0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Acts only when the social item system setting is exactly "1". A tap on the badge or emoticon
    /// opens the matching change panel with the loaded animation library. Other names only play the
    /// sound.
    /// </summary>
    public void OpenBadgeItem(GameObject a_btn)
    {
        string state_SocialSystem = "";
        state_SocialSystem = msystem.SettingLoad("social_item_system_android");

        if (state_SocialSystem == "1")
        {
            GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

            switch (a_btn.name)
            {
                case "user_badge":
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FriendChangeBadge(Asset_EquipItem_clip);
                    break;
                case "user_emoticon":
                    GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FriendChangeEmoticon(Asset_EquipItem_clip);
                    break;
            }
        }
    }

    /// <summary>
    /// 친구 요청 수 확인
    /// </summary>
    public void ShowRequestFriendCount()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetRequestedFriendList.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);
        dic.Add("CurrentPage", "1");
        
        GetComponent<HttpRequester>().Request_Form(url, dic, GetRequestCount, Fail_ShowRequestFriend);
    }

    private void Fail_ShowRequestFriend()
    {
        ShowRequestFriendCount();
    }

    /// <summary>
    /// Reads the count by position: the document's second child node, then that node's second
    /// child. int.Parse throws if the text isn't a number.
    /// </summary>
    private void GetRequestCount(XmlDocument xmlData)
    {
        XmlNode node = xmlData.ChildNodes[1];

        requestCount = int.Parse(node.ChildNodes[1].InnerText);

        if(requestCount > 0)
        {
            Object_Request_Badge.SetActive(true);
            Object_Request_Count.text = requestCount.ToString();
        }
        else
        {
            Object_Request_Badge.SetActive(false);
        }
        

        // With rewards pending, the list is cleared and loading stays up until the reward request
        // ends. Otherwise the screen is shown now.
        if (SetTamhumPresent.Count > 0)
        {
            SetTamhumPresent.Clear();
            TamhumPresentGet();
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        }
    }

    /// <summary>
    /// Also invoked by name from the retry dialog in Fail_Connect.
    /// </summary>
    private void TamhumPresentGet()
    {
        string url = Memory.Instance.serverUrl + "/ajax_RecvHelpExploreReward.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RecvHelpExploreRewardResult>(url, dic, TamhumPresentGetComplete, Fail_Connect);
    }

    private void Fail_Connect(int result, string message)
    {
        // On confirm, the reward request is sent again by method name. ConfirmCancel closes the
        // loading overlay and shows the window.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(278),
                                                                        msystem.TextLoad(279),
                                                                        this.gameObject,
                                                                        "TamhumPresentGet",
                                                                        "ConfirmCancel");
    }

    /// <summary>
    /// Ends the load chain just like the no-reward path, leaving the reward unclaimed.
    /// </summary>
    private void ConfirmCancel()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Closes loading and shows the window whatever the result. Only result 0 adds reward_money
    /// through ChangeUserData, refreshes the top menu and shows text 238 with the reward count and
    /// the money.
    /// </summary>
    private void TamhumPresentGetComplete(RecvHelpExploreRewardResult result)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

        if (result.result == 0)
        {
            msystem.ChangeUserData(1, result.reward_money, true);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            string msg = string.Format(msystem.TextLoad(238), result.recv_reward_count, result.reward_money);
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msg, msystem.TextLoad(3));
        }
    }
}
