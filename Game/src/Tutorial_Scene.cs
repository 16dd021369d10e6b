/*
 * Runs a scripted tutorial that walks the player through mock garden, expedition, story and shop
 * screens, then registers starting pot timers on the server before loading the main scene. Start
 * loads three voice bundles one after another, and each callback adds that part's clips to
 * Memory.Instance.VoiceTutorial. Control then loops through Memory.Instance.Tutorail_step:
 * StartTutorial asks Main_Control to play the current step, GetTutorialEnd places a touch marker,
 * and FocusTouch applies the scripted screen change, advances the step and calls StartTutorial
 * again. Step 10 opens a story panel, and StoryEnd resumes the loop at step 11. Step 16 starts a
 * fetch-and-create cycle with the server that repeats until pots 1 to 3 all have cool times, and
 * only then does GameStart free the voice bundles and switch scenes. The coin, star and count
 * labels are set to fixed scripted values, not to player data.
 */
using UnityEngine;
using OwlDataAssetComponent;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using System.Xml;

public class Tutorial_Scene : MonoBehaviour {

    /// <summary>
    /// Prefab for the touch marker; Gen_Focus instantiates it once for each tutorial step that
    /// waits for a tap.
    /// </summary>
    public GameObject obj_TouchFocus;

    /// <summary>
    /// Panels in this script are usually shown by setting localScale to (1,1,1) and hidden with
    /// (0,0,1), and are opened or closed through their PlayMakerFSM "show_win" and "close_win"
    /// events.
    /// </summary>
    public GameObject panel_flower_info;
    public UILabel panel_flower_info_title;
    public tk2dBaseSprite    obj_flower;
    public tk2dBaseSprite    obj_pot_icon;
    public GameObject    obj_flower_time;
    public GameObject    obj_fx_mandrake;
    public AudioClip     sound_fx_mandrake;
    public tk2dTextMesh  label_mandrake_count;
    public tk2dTextMesh  label_have_coin;
    public tk2dTextMesh  label_have_star;
    public GameObject menu_bottom;

    public GameObject panel_garden_pot;
    public GameObject panel_tamhum_map;
    public GameObject panel_tamhum_list;
    /// <summary>
    /// ViewTamhumList reads the first four children of this grid and looks up child objects by
    /// fixed names such as "Label_title" and "Condition_Frame", so every row needs that hierarchy.
    /// </summary>
    public GameObject grid_tamhum_list;

    /// <summary>
    /// Filled by ShowFriendInfo in steps 6 and 8: the my_* fields show the player and the friend_*
    /// fields show a fixed sample friend.
    /// </summary>
    public GameObject panel_friend_select;
    public UILabel my_nickname;
    public UILabel my_mandname;
    public tk2dBaseSprite my_avataicon;
    public tk2dTextMesh my_reducetime;
    public UILabel friend_nickname;
    public UILabel friend_mandname;
    public tk2dBaseSprite friend_avataicon;
    public tk2dTextMesh friend_reducetime;
    public GameObject check_friend;
    public GameObject panel_tamhum_gogo;
    public GameObject panel_tamhum_complete;

    /// <summary>
    /// Story prefab instantiated by Open_StoryPanel in step 10; it reports back through StoryEnd.
    /// </summary>
    public GameObject panel_story_view;
    /// <summary>
    /// Holds the most recent marker from Gen_Focus and is overwritten on each call.
    /// </summary>
    GameObject get_TouchFocus;

    /// <summary>
    /// Must carry a Tutorial_SeedList component, because Open_Shop_PotList calls ShowWindow on it.
    /// </summary>
    public GameObject panel_Shop_PotList;
    /// <summary>
    /// Set in step 12 by Open_Shop_PotList and destroyed in step 13.
    /// </summary>
    GameObject get_panel_seedlist;

    public GameObject panel_PotInfo;
    public UILabel PotInfo_titleTxt;
    /// <summary>
    /// Open_Garden_PotInfo fills one child per mandrake and deactivates any children left over.
    /// </summary>
    public GameObject PotInfo_Mand_Grid;
    public tk2dBaseSprite PotInfo_SeedIcon;
    public tk2dBaseSprite PotInfo_SeedGrade;

    /// <summary>
    /// Step 1 and an empty voice dictionary are set before the first bundle request, because the
    /// load callbacks add to that dictionary and the tutorial later starts from the stored step.
    /// </summary>
    void Start()
    {
        msystem.Font_Reset(gameObject);
        Memory.Instance.Tutorail_step = 1;
        Memory.Instance.VoiceTutorial = new Dictionary<string, AudioClip>();
        // Begins the chain part 1, then part 2, then part 3: each completion callback requests the
        // next bundle, so the parts load strictly in order and the tutorial starts only after the
        // last one.
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("voice_tutorial_1.unity3d", LoadPart1Complete);
    }

    /// <summary>
    /// Loads every clip named in db_tutorial_detail rows whose voice_part is "1". Rows are read by
    /// the keys 0 to Count-1, so the lookup result must be keyed that way.
    /// </summary>
    void LoadPart1Complete(AssetBundle tmp_AssetBundle)
    {
        Dictionary<int, Dictionary<string, string>> voice_rows = OwlDataAssetManager.Instance.FindData("db_tutorial_detail", "voice_part", "1");

        // An empty result is only logged; the chain still goes on to part 2 with no clips added
        // for part 1.
        if (voice_rows.Count == 0)
        {
            Debug.Log("LoadPart1Complete voice tutorial fail.");
        }
        for (int i = 0; i < voice_rows.Count; i++)
        {
            // Skipping names that are already present keeps Dictionary.Add from throwing on a
            // repeated voice name; the first clip loaded under a name is kept.
            if (!Memory.Instance.VoiceTutorial.ContainsKey(voice_rows[i]["voice"]))
            {
                // The "as" cast stores null when the asset is missing or is not an AudioClip.
                Memory.Instance.VoiceTutorial.Add(voice_rows[i]["voice"], tmp_AssetBundle.LoadAsset(voice_rows[i]["voice"]) as AudioClip);
            }
        }


        // The bundle is kept in Memory so GameStart can unload it once the tutorial ends.
        Memory.Instance.get_AssetBundle_TutoVoice_1 = tmp_AssetBundle;
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("voice_tutorial_2.unity3d", LoadPart2Complete);
    }

    /// <summary>
    /// Same as part 1 for voice_part "2", except that an empty result is not logged.
    /// </summary>
    void LoadPart2Complete(AssetBundle tmp_AssetBundle)
    {
        Dictionary<int, Dictionary<string, string>> voice_rows = OwlDataAssetManager.Instance.FindData("db_tutorial_detail", "voice_part", "2");

        for (int i = 0; i < voice_rows.Count; i++)
        {
            if (!Memory.Instance.VoiceTutorial.ContainsKey(voice_rows[i]["voice"]))
            {
                Memory.Instance.VoiceTutorial.Add(voice_rows[i]["voice"], tmp_AssetBundle.LoadAsset(voice_rows[i]["voice"]) as AudioClip);
            }
        }

        Memory.Instance.get_AssetBundle_TutoVoice_2 = tmp_AssetBundle;

        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("voice_tutorial_3.unity3d", LoadPart3Complete);
    }

    /// <summary>
    /// Last link of the chain: after part 3's clips are added, it removes the loading screen and
    /// starts step 1.
    /// </summary>
    void LoadPart3Complete(AssetBundle tmp_AssetBundle)
    {
        Dictionary<int, Dictionary<string, string>> voice_rows = OwlDataAssetManager.Instance.FindData("db_tutorial_detail", "voice_part", "3");

        for (int i = 0; i < voice_rows.Count; i++)
        {
            if (!Memory.Instance.VoiceTutorial.ContainsKey(voice_rows[i]["voice"]))
            {
                Memory.Instance.VoiceTutorial.Add(voice_rows[i]["voice"], tmp_AssetBundle.LoadAsset(voice_rows[i]["voice"]) as AudioClip);
            }
        }

        Memory.Instance.get_AssetBundle_TutoVoice_3 = tmp_AssetBundle;

        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        StartTutorial();
    }


    /// <summary>
    /// Hands the step stored in Memory to Main_Control together with this object and the callback
    /// name "GetTutorialEnd". The callback is passed as a string, so renaming GetTutorialEnd breaks
    /// the loop. The depth is 80 by default and 6 when called from StoryEnd.
    /// </summary>
    void StartTutorial(int z_depth = 80)
    {

        GameObject.Find("mainControl").GetComponent<Main_Control>().Tutorial(Memory.Instance.Tutorail_step, gameObject, "GetTutorialEnd", z_depth);
    }


    /// <summary>
    /// Receives the step whose dialog has finished and places a marker at a fixed screen position
    /// for it; the id is passed on as a string so FocusTouch can tell which step was tapped. Ids
    /// outside 1 to 16 do nothing.
    /// </summary>
    void GetTutorialEnd(int tuto_id)
    {
        switch (tuto_id)
        {
            case 1:
                    Gen_Focus(new Vector3(-270, -20 , 0), "FocusTouch", tuto_id.ToString());
                break;

            case 2:
                    Gen_Focus(new Vector3(150, 200, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 3:
                    Gen_Focus(new Vector3(-270, -20, 0), "FocusTouch", tuto_id.ToString());
                break;
            // Step 4 also brings up the bottom menu so the marker at (-60,-509) sits over it.
            case 4:
                    Gen_Focus(new Vector3(-60, -509, 0), "FocusTouch", tuto_id.ToString());
                    menu_bottom.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
                break;

            case 5:
                    Gen_Focus(new Vector3(0, 50, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 6:
                    Gen_Focus(new Vector3(198, 197, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 7:
                    Gen_Focus(new Vector3(224, 200, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 8:
                    Gen_Focus(new Vector3(0, -440, 0), "FocusTouch", tuto_id.ToString());
                break;

            // Step 9 plays sound 4 and sets the star label to 30 before the player taps.
            case 9:
                    Gen_Focus(new Vector3(170, -360, 0), "FocusTouch", tuto_id.ToString());
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(4);
                    label_have_star.text = "30";
                break;

            // Step 10 is reached only by the direct call in FocusTouch case 9, not through
            // Main_Control, because Tutorail_step is never set to 10.
            case 10:
                    Gen_Focus(new Vector3(0, -180, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 11:
                    Gen_Focus(new Vector3(-300, -509, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 12:
                    Gen_Focus(new Vector3(-180, -95, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 13:
                    Gen_Focus(new Vector3(153, -343, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 14:
                    Gen_Focus(new Vector3(-180, -95, 0), "FocusTouch", tuto_id.ToString());
                break;

            case 15:
                    Gen_Focus(new Vector3(0, 46, 0), "FocusTouch", tuto_id.ToString());
                break;

            // Final step: no marker is placed. It shows the loading screen and starts the server
            // cool-time cycle, which ends in GameStart.
            case 16:
                    GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(7);
                    GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
                    CheckCoolTime();
                break;
        }

    }

    /// <summary>
    /// Called by Tutorial_Focus through the message name "FocusTouch" when the marker is tapped. It
    /// parses the step id, applies that step's scripted screen change, and in most cases stores the
    /// next step and calls StartTutorial. Case 9 jumps straight to GetTutorialEnd(10), and case 10
    /// waits for StoryEnd instead of advancing the step.
    /// </summary>
    void FocusTouch(string t_tuto_id)
    {
        switch (t_tuto_id.ToInt())
        {
               case 1:

                    // The title uses the localized name of seed "1", the same seed that
                    // Open_Garden_PotInfo shows later.
                    panel_flower_info_title.text = msystem.LoadSeedDataString("1", msystem.toLocalizingExtension("name"));

                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
                    panel_flower_info.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

                    Memory.Instance.Tutorail_step = 2;
                    StartTutorial();
                break;


                case 2:

                    panel_flower_info.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
                    // Switching to "flower_0_4" and hiding the timer shows the watered flower as
                    // ready, and the pot icon appears as the next target to tap.
                    obj_flower.SetSprite("flower_0_4");

                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(6);
                    GameObject.Find("effectControl").GetComponent<effectControl>().Fx_WaterCanUse(obj_flower.transform, 40);
                    obj_flower_time.SetActive(false);
                    obj_pot_icon.gameObject.SetActive(true);
                    Memory.Instance.Tutorail_step = 3;
                    StartTutorial();

                break;

                case 3:

                    // The harvest sets the mandrake count to 1 and resets the flower to its
                    // "flower_0_1" sprite with the timer shown again.
                    label_mandrake_count.text = "1";
                    GameObject.Find("effectControl").GetComponent<effectControl>().Fx_Dust(obj_flower.transform.position);

                    obj_fx_mandrake.GetComponent<PlayMakerFSM>().Fsm.Event("harvest");

                    {
                        // SoundManager returns a handle, and the volume is set on that handle so
                        // the harvest sound follows the player's effect volume setting.
                        int repaly_sound_handle = SoundManager.GetSingleton().PlayClip(sound_fx_mandrake, false, 0);
                        SoundManager.GetSingleton().SetVolume(repaly_sound_handle, Memory.Instance.VolumeSE);
                    }

                    obj_flower.SetSprite("flower_0_1");
                    obj_flower_time.SetActive(true);
                    obj_pot_icon.gameObject.SetActive(false);

                    Memory.Instance.Tutorail_step = 4;
                    StartTutorial();
                break;

                    case 4:

                    // Hides the garden and shows the expedition map.
                    panel_garden_pot.transform.localScale = new Vector3(0, 0, 1);
                    panel_tamhum_map.transform.localScale = new Vector3(1, 1, 1);
                    panel_tamhum_map.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

                    Memory.Instance.Tutorail_step = 5;
                    StartTutorial();
                break;


                case 5:

                    panel_tamhum_map.transform.localScale = new Vector3(0, 0, 1);
                    // The list rows are filled before the list panel is scaled up and shown.
                    ViewTamhumList();
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

                    panel_tamhum_list.transform.localScale = new Vector3(1, 1, 1);
                    panel_tamhum_list.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

                    Memory.Instance.Tutorail_step = 6;
                    StartTutorial();
                break;

                case 6:

                    panel_tamhum_list.transform.localScale = new Vector3(0, 0, 1);
                    // The friend cards are filled before the selection panel is shown.
                    ShowFriendInfo();
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

                    panel_friend_select.transform.localScale = new Vector3(1, 1, 1);
                    panel_friend_select.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

                    Memory.Instance.Tutorail_step = 7;
                    StartTutorial();
                break;

                    case 7:

                    check_friend.SetActive(true);

                    Memory.Instance.Tutorail_step = 8;
                    StartTutorial();
                break;

                case 8:
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(5);

                    // Coin label 0 represents paying the expedition start price.
                    label_have_coin.text = "0";

                    panel_friend_select.transform.localScale = new Vector3(0, 0, 1);

                    ShowFriendInfo();
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);

                    panel_tamhum_gogo.transform.localScale = new Vector3(1, 1, 1);
                    // Puts the background scroll found under the first child of panel_tamhum_gogo
                    // at the fixed position (375,210).
                    panel_tamhum_gogo.transform.GetChild(0).GetComponentInChildren<Tamhum_BgScroll>().transform.localPosition = new Vector2(375, 210);


                    Memory.Instance.Tutorail_step = 9;
                    StartTutorial();
                break;

                case 9:
                    panel_tamhum_complete.transform.localScale = new Vector3(1, 1, 1);
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
                    panel_tamhum_complete.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

                    // Goes straight to the step 10 marker with no Main_Control dialog in between.
                    GetTutorialEnd(10);
                break;

                case 10:
                    GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(5);

                    obj_flower.SetSprite("flower_0_2");
                    label_have_star.text = "2";

                    // All expedition panels except the map are destroyed here, and the map is
                    // shown again behind the story. Case 11 later destroys the map itself.
                    Destroy(panel_tamhum_complete);
                    Destroy(panel_friend_select);
                    Destroy(panel_tamhum_gogo);
                    Destroy(panel_tamhum_list);
                    panel_tamhum_map.transform.localScale= new Vector3(1, 1, 1);
                    // Opens story item 1; Story_Panel calls StoryEnd when it closes, which resumes
                    // the tutorial at step 11.
                    Open_StoryPanel(1,0);


                    break;

                case 11:

                    // Back in the garden, the pot icon switches to its seeding sprite to lead to
                    // the shop in step 12.
                    panel_garden_pot.transform.localScale = new Vector3(1, 1, 1);
                    Destroy(panel_tamhum_map);
                    obj_pot_icon.SetSprite("UI_Pot_Seeding");
                    obj_pot_icon.gameObject.SetActive(true);

                    Memory.Instance.Tutorail_step = 12;
                    StartTutorial();
                break;

                case 12:
                    Open_Shop_PotList(0);

                    Memory.Instance.Tutorail_step = 13;
                    StartTutorial();
                    break;


                    case 13:
                    // Closes the seed list from step 12 and shows a message box built from text
                    // ids 291 and 3.
                    Destroy(get_panel_seedlist);
                    obj_pot_icon.gameObject.SetActive(false);

                    GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(291), msystem.TextLoad(3), 0);

                    Memory.Instance.Tutorail_step = 14;
                    StartTutorial();
                break;

                    case 14:
                    // The pot info panel is scaled up before Open_Garden_PotInfo fills it and
                    // sends "show_win".
                    panel_PotInfo.transform.localScale = new Vector3(1, 1, 1);
                    Open_Garden_PotInfo();

                    Memory.Instance.Tutorail_step = 15;
                    StartTutorial();
                break;

                case 15:
                    // Scripted balances after the step, coin 50 and star 20, before the pot info
                    // panel closes.
                    label_have_coin.text = "50";
                    label_have_star.text = "20";

                    GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
                    panel_PotInfo.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

                    Memory.Instance.Tutorail_step = 16;
                    StartTutorial();
                break;

        }

    }


    /// <summary>
    /// Called by name from Story_Panel, given "StoryEnd" in Open_StoryPanel. It resumes at step 11
    /// with depth 6 instead of the default 80.
    /// </summary>
    void StoryEnd()
    {
        Memory.Instance.Tutorail_step = 11;
        StartTutorial(6);
    }

    /// <summary>
    /// Spawns a marker at gen_pos; Tutorial_Focus later sends Touch_msg to this object with Tuto_id
    /// as its argument.
    /// </summary>
    void Gen_Focus(Vector3 gen_pos,string Touch_msg,string Tuto_id)
    {
        get_TouchFocus = Instantiate(obj_TouchFocus, gen_pos, Quaternion.identity);
        get_TouchFocus.GetComponent<Tutorial_Focus>().ShowFocus(gameObject, Touch_msg, Tuto_id);
    }


    /// <summary>
    /// Fills exactly four list rows from db_tutorial_tamhum_list entries whose "get" is "1". There
    /// must be at least four such rows keyed 0 to 3 and at least four grid children, or the lookups
    /// throw.
    /// </summary>
    void ViewTamhumList()
    {
        // 타멍 리스트를 보여준다.
        Dictionary<int, Dictionary<string, string>> tmp_List = OwlDataAssetManager.Instance.FindData("db_tutorial_tamhum_list", "get", "1");

        for (int i = 0; i < 4; i++)
        {
            GameObject temp_Tamhum_Item = grid_tamhum_list.transform.GetChild(i).gameObject;
            temp_Tamhum_Item.transform.Find("Label_title").GetComponent<UILabel>().text = tmp_List[i][msystem.toLocalizingExtension("name")];
            // Literal "/n" sequences in the reward text are turned into real line breaks.
            temp_Tamhum_Item.transform.Find("Label_reward").GetComponent<UILabel>().text = tmp_List[i][msystem.toLocalizingExtension("reward_text")].Replace("/n", System.Environment.NewLine);

            // Each row's mandrake is looked up with type "0" and the row's go_mand_id, and its
            // title and name are joined with a space for text 267.
            Dictionary<string, string> tmp_mandrake = msystem.GetMandrakeData("0", tmp_List[i]["go_mand_id"]);
            string manname = string.Format("{0} {1}", tmp_mandrake[msystem.toLocalizingExtension("character_title")], tmp_mandrake[msystem.toLocalizingExtension("character_name")]);

            temp_Tamhum_Item.transform.Find("Label_text").GetComponent<UILabel>().text = string.Format(msystem.TextLoad(267), manname);

            tk2dBaseSprite tmp_sprite = temp_Tamhum_Item.transform.Find("Sprite_Mandrake").GetComponent<tk2dBaseSprite>();
            GameObject tmp_btn = temp_Tamhum_Item.transform.Find("Button_Start").gameObject;

            // Rows with open "1" show the mandrake sprite, text 219 and pink frame colors; any
            // other value shows a locked sprite, text 220 and grey colors.
            if (tmp_List[i]["open"] == "1")
            {
                tmp_sprite.SetSprite(msystem.LoadMandrakeSpriteName(0, tmp_List[i]["go_mand_id"].ToInt()));
                tmp_btn.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(219);
                temp_Tamhum_Item.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(231, 144, 156);
                temp_Tamhum_Item.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(255, 214, 221);
            }
            else
            {
                tmp_sprite.SetSprite("mandrake_lock");
                tmp_btn.transform.Find("Label").GetComponent<UILabel>().text = msystem.TextLoad(220);
                temp_Tamhum_Item.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(144, 144, 144);
                temp_Tamhum_Item.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(201, 201, 201);
            }

            GameObject condition_frame = temp_Tamhum_Item.transform.Find("Condition_Frame").gameObject;

            tk2dBaseSprite tmp_priceicon = condition_frame.transform.Find("Icon_price").GetComponent<tk2dBaseSprite>();
            tmp_priceicon.SetSprite(msystem.GetIconFromPriceType(tmp_List[i]["start_price_type"]));
            condition_frame.transform.Find("Label_price").GetComponent<tk2dTextMesh>().text = tmp_List[i]["start_price"];

            condition_frame.transform.Find("Label_friend").GetComponent<tk2dTextMesh>().text = tmp_List[i]["friend"];
            LocalizingImage time_icon = condition_frame.transform.Find("Icon_time").GetComponent<LocalizingImage>();

            // Values above 60 are divided by 60, rounded up and shown with the "UI_time_h" icon;
            // for example 90 gives 1.5, shown as 2. A value of exactly 60 or less is shown as is
            // with "UI_time_m".
            if (tmp_List[i]["time"].ToInt() > 60)
            {
                int hours = Mathf.CeilToInt(tmp_List[i]["time"].ToInt() / 60f);
                condition_frame.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = hours.ToString();
                time_icon.ResetLocalizingImage("UI_time_h");

            }
            else
            {
                condition_frame.transform.Find("Label_time").GetComponent<tk2dTextMesh>().text = tmp_List[i]["time"];
                time_icon.ResetLocalizingImage("UI_time_m");
            }
        }
    }


    /// <summary>
    /// Fills the player card from the avatar row that matches Memory.Instance.user_avataid and the
    /// friend card from avatar row "3". Each lookup takes element [0], so that row must exist.
    /// </summary>
    void ShowFriendInfo()
    {
        Dictionary<string, string> getAvatainfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
        Dictionary<string, string> getMandInfo = msystem.GetMandrakeData(getAvatainfo["m_type"], getAvatainfo["m_id"]);
        // The stored nickname is URL-encoded, so it is unescaped before display.
        my_nickname.text = WWW.UnEscapeURL(Memory.Instance.user_nick);
        my_mandname.text = getMandInfo[msystem.toLocalizingExtension("character_title")] + " " + getMandInfo[msystem.toLocalizingExtension("character_name")];
        my_avataicon.SetSprite(getAvatainfo["icon"]);
        // Both reduce-time labels show a fixed "-1".
        my_reducetime.text = "-1";


        Dictionary<string, string> getFriendAvatainfo = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", "3")[0];
        Dictionary<string, string> getFriendMandInfo = msystem.GetMandrakeData(getFriendAvatainfo["m_type"], getFriendAvatainfo["m_id"]);
        // The friend's nickname is the localized text 286, not an account name.
        friend_nickname.text = msystem.TextLoad(286);
        friend_mandname.text = getFriendMandInfo[msystem.toLocalizingExtension("character_title")] + " " + getFriendMandInfo[msystem.toLocalizingExtension("character_name")];
        friend_avataicon.SetSprite(getFriendAvatainfo["icon"]);
        friend_reducetime.text = "-1";
    }



    /// <summary>
    /// Instantiates the story prefab at z -50 and tells it to call StoryEnd on this object when it
    /// finishes.
    /// </summary>
    void Open_StoryPanel(int item_id, int after_illust_id = 0)
    {
        GameObject story_panel = Instantiate(panel_story_view, new Vector3(0, 0, -50), Quaternion.identity);
        story_panel.GetComponent<Story_Panel>().ShowStoryTypeMsg(item_id, after_illust_id, gameObject,"StoryEnd");
    }


    /// <summary>
    /// The instance is kept in get_panel_seedlist so step 13 can destroy it.
    /// </summary>
    void Open_Shop_PotList(int pot_id)
    {
        get_panel_seedlist = Instantiate(panel_Shop_PotList, new Vector3(0, 0, 260), Quaternion.identity);
        get_panel_seedlist.GetComponent<Tutorial_SeedList>().ShowWindow();
    }

    /// <summary>
    /// Shows pot info for seed type "1": the title is text 83 with the seed name, and the grade
    /// sprite name is built from seed_grade.
    /// </summary>
    void Open_Garden_PotInfo()
    {
        Dictionary<string, string> seed_data = msystem.LoadSeedDataTypeDictionary("1");
        PotInfo_titleTxt.text = string.Format(msystem.TextLoad(83), seed_data[msystem.toLocalizingExtension("name")]);
        PotInfo_SeedGrade.SetSprite(string.Format("UI_grade_star_{0}",seed_data["seed_grade"]));

        Dictionary<int, Dictionary<string, string>> MandList = msystem.MandrakeListCreate("1");

        // Walks every grid child. Children with an index below MandList.Count show a mandrake and
        // the rest are deactivated; for example, six children and four mandrakes hides children 4
        // and 5.
        for (int i = 0; i < PotInfo_Mand_Grid.transform.childCount; i++)
        {

            GameObject item = PotInfo_Mand_Grid.transform.GetChild(i).gameObject;
            if (i < MandList.Count)
            {
                tk2dBaseSprite sprite = item.GetComponent<tk2dBaseSprite>();
                int have_cnt = msystem.GetMandCount(MandList[i]["type"].ToInt(), MandList[i]["id"].ToInt());
                // Owned mandrakes show their own sprite. Unowned ones show "mandrake_n_empty" when
                // their type is "0" and "mandrake_r_empty" for any other type.
                if (have_cnt > 0)
                {
                    sprite.SetSprite(msystem.LoadMandrakeSpriteName(MandList[i]["type"].ToInt(), MandList[i]["id"].ToInt()));
                }
                else if (MandList[i]["type"] == "0")
                {
                    sprite.SetSprite("mandrake_n_empty");
                }
                else
                {
                    sprite.SetSprite("mandrake_r_empty");
                }
            }
            else
            {
                item.SetActive(false);
            }
        }


        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        panel_PotInfo.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Fetches the player's cool times from the server. Both callbacks lead back here: failure
    /// calls this method again at once, and success in LoadCooltimeData either creates one missing
    /// pot timer and returns here, or ends in GameStart. Repeated failures repeat the request with
    /// no delay and no limit.
    /// </summary>
    void CheckCoolTime()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("UUID", Memory.Instance.uuid);
        form.Add("user_key", Memory.Instance.userkey);

        GetComponent<HttpRequester>().Request_Form(url, form, LoadCooltimeData, Fail_CooltimeData);


    }

    void Fail_CooltimeData()
    {
        CheckCoolTime();
    }
    /// <summary>
    /// Saves every returned row, then checks pots 1, 2 and 3 in order and creates only the first
    /// one that has no cool time. Each create returns here through CheckCoolTime. With no timers on
    /// the server, the sequence is fetch, create pot 1, fetch, create pot 2, fetch, create pot 3,
    /// fetch, then GameStart.
    /// </summary>
    void LoadCooltimeData(XmlDocument xmldata)
    {
        XmlNodeList dataList = xmldata.SelectNodes("//row");
        for (int i = 0; i < dataList.Count; i++)
        {
            // Each row must have the id, endtime_scalar_origin, resttime_scalar and item_id
            // attributes; if one is missing, GetNamedItem returns null and reading Value throws.
            string tmp_ListId = dataList.Item(i).Attributes.GetNamedItem("id").Value;
            string tmp_EndTime = dataList.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
            string tmp_Resttime = dataList.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
            string tmp_itemid = dataList.Item(i).Attributes.GetNamedItem("item_id").Value;


            msystem.SaveCoolTimeFromServer(tmp_ListId.ToInt(), tmp_Resttime, tmp_EndTime, tmp_itemid);

        }

        {
            if (msystem.LoadCoolTime(Memory.Instance.pot_id[1]) == null)
            {
                SetPot1CoolTime();
            }
            else if (msystem.LoadCoolTime(Memory.Instance.pot_id[2]) == null)
            {
                SetPot2CoolTime();
            }
            else if (msystem.LoadCoolTime(Memory.Instance.pot_id[3]) == null)
            {
                SetPot3CoolTime();
            }
            else
            {
                GameStart();
            }
        }
    }

    /// <summary>
    /// Registers pot 1's timer for item 1001 at zero star and money cost, with the end time read
    /// from row 0 of db_seed_list, column "sinsundo". Pots 2 and 3 send a fixed endtime of "1"
    /// instead.
    /// </summary>
    void SetPot1CoolTime()
    {
        string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);
        form.Add("id", Memory.Instance.pot_id[1].ToString());
        form.Add("item_id", "1001");
        form.Add("star", "0");
        form.Add("money", "0");
        form.Add("endtime", OwlDataAssetManager.Instance.GetStringData("db_seed_list", "sinsundo", 0));

        // This request goes through UnDisposableObjectsManager's shared requester rather than this
        // object's HttpRequester component.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, form, SetPotCoolTimeAccept, Fail_SetCoolTime);
    }

    void SetPot2CoolTime()
    {
        string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);
        form.Add("id", Memory.Instance.pot_id[2].ToString());
        form.Add("item_id", "1001");
        form.Add("star", "0");
        form.Add("money", "0");
        form.Add("endtime", "1");

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, form, SetPotCoolTimeAccept, Fail_SetCoolTime);
    }

    void SetPot3CoolTime()
    {
        string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);
        form.Add("id", Memory.Instance.pot_id[3].ToString());
        form.Add("item_id", "1001");
        form.Add("star", "0");
        form.Add("money", "0");
        form.Add("endtime", "1");

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, form, SetPotCoolTimeAccept, Fail_SetCoolTime);
    }

    /// <summary>
    /// Ignores the error code and message and restarts from CheckCoolTime, so the server list is
    /// read again before another create is tried.
    /// </summary>
    void Fail_SetCoolTime(int result, string msg)
    {
        CheckCoolTime();
    }

    /// <summary>
    /// On success the new timer is saved locally, with the returned endtime passed as both the rest
    /// time and the end time, and the cycle is checked again. A response without is_success takes
    /// the same path as a request failure.
    /// </summary>
    void SetPotCoolTimeAccept(AddNewCoolTimeResult result)
    {

        if (result.is_success)
        {
            msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());
            CheckCoolTime();
        }
        else
        {
            Fail_SetCoolTime(0, "error");
        }

    }

    /// <summary>
    /// Leaves the tutorial. The dictionary is cleared before the bundles are unloaded with true,
    /// because that call also destroys the clips loaded from them. It then records the
    /// "Tutorial_Complete" session event and starts loading the "4_main" scene.
    /// </summary>
    void GameStart()
    {
        if (Memory.Instance.VoiceTutorial != null)
        {
            Memory.Instance.VoiceTutorial.Clear();
        }

        if (Memory.Instance.get_AssetBundle_TutoVoice_1 != null)
        {
            Memory.Instance.get_AssetBundle_TutoVoice_1.Unload(true);
        }

        if (Memory.Instance.get_AssetBundle_TutoVoice_2 != null)
        {
            Memory.Instance.get_AssetBundle_TutoVoice_2.Unload(true);
        }

        if (Memory.Instance.get_AssetBundle_TutoVoice_3 != null)
        {
            Memory.Instance.get_AssetBundle_TutoVoice_3.Unload(true);
        }

        IGAWorks_Manager.Instance.NewUserSession("Tutorial_Complete");
        Application.LoadLevelAsync("4_main");

    }


}
