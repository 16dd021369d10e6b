/*
 * Builds the house screen through a chain of asynchronous asset-bundle loads, each callback
 * starting the next step. ShowHouse picks a day or night background by server hour, then
 * GetLoadSettingData chooses which character groups to show. LoadGroupAsset and LoadAniGroup then
 * load one animation bundle per chosen group in turn, and voice bundles follow unless low-quality
 * mode is on. SettingBuilding finally lays out the buildings and characters and fires "show_win".
 * The parallel lists setShowGroupList and setShowGroupType and the index now_load_group carry
 * state between callbacks. Bundles are kept in Memory.Instance until UnLoadAsset releases them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

/// <summary>
/// 家 - タウンの管理を行うスクリプト
/// </summary>
public class House_Panel : MonoBehaviour
{
    /// <summary>
    /// SettingBuilding fills the first `building` children of this grid; the child named "EditMenu"
    /// only receives the owned-seed count.
    /// </summary>
    public UIGrid obj_build;
    /// <summary>
    /// Each child must carry House_Chara, tk2dSpriteAnimator and PlayMakerFSM components; children
    /// beyond the number of characters are deactivated.
    /// </summary>
    public GameObject obj_chara;
    public tk2dTiledSprite obj_map;
    public UIWidget obj_drag_area;
    public GameObject obj_Menu;
    public UILabel lbl_set_house_count;
    string LoadGroupGrade;
    /// <summary>
    /// Set only by LoadHouseHiru and LoadHouseYoru from the freshly loaded background bundle;
    /// SettingBuilding takes house sprites from it.
    /// </summary>
    private tk2dSpriteCollectionData load_house_col;
    private List<string> getGroupList;
    /// <summary>
    /// setShowGroupList and setShowGroupType are parallel: index n of both describes the same shown
    /// group, and the type is "normal" or "mix".
    /// </summary>
    private List<string> setShowGroupList;
    private List<string> setShowGroupType;
    /// <summary>
    /// Index into setShowGroupList of the animation bundle being loaded; LoadAniGroup advances it
    /// after storing each result.
    /// </summary>
    private int now_load_group;
    private tk2dSpriteCollectionData[] Asset_ani_group_col;
    /// <summary>
    /// Keyed by group name; SettingBuilding later looks up each character's animation library here.
    /// </summary>
    private Dictionary<string, tk2dSpriteAnimation> Asset_ani_group_clip = new Dictionary<string, tk2dSpriteAnimation>();
    /// <summary>
    /// Upper bound on shown groups, kept between 1 and 4 by ShowHouse.
    /// </summary>
    private int limit_load_group = 4;
    private string getLoadMixMandrakeGroup;
    /// <summary>
    /// Distinct voice bundle names to load, consumed in order through load_voice_dot_index up to
    /// load_voice_dot_count.
    /// </summary>
    private List<string> load_voice_dot_id;
    private int load_voice_dot_index;
    private int load_voice_dot_count;
    public void ShowHouse()
    {
        msystem.Font_Reset(this.gameObject);
        // A fresh dictionary is needed because LoadAniGroup adds each group's bundle to it with
        // Add.
        Memory.Instance.get_AniAssetBundle = new Dictionary<string, AssetBundle>();
        Memory.Instance.TownLowQuality = Load.LoadBool("SET_TOWN");
        // Saved counts outside 1..4 fall back to 4, e.g. 6 becomes 4 and 2 stays 2; low-quality
        // mode then overrides any value to 1.
        limit_load_group = Load.LoadInt("HouseGroupCount");
        if (limit_load_group < 1 || limit_load_group > 4)
        {
            limit_load_group = 4;
        }
        if (Memory.Instance.TownLowQuality == true)
        {
            limit_load_group = 1;
        }

        // The loading overlay stays up through the whole callback chain and is closed at the end
        // of SettingBuilding.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        now_load_group = 0;
        ResetFocus();

        // ここにサブメニュー開閉情報から、subメニューアイテムのアクティブ非アクティブを設定する処理
        Set_SubMenu();
        // A background bundle already held in Memory skips the load and goes straight to group
        // selection.
        if (Memory.Instance.get_AssetBundle_HouseBG == null)
        {
            // Day covers day_start_time <= hour < night_start_time. With day 6 and night 18, hour
            // 17 is day and hour 18 is night, as is any hour before 6.
            if(msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt())
            {
                Memory.Instance.MainBGM_Play_ID = 0;
                GetComponent<AssetBundleLoader>().GetSingleAssetBundle("house_hiru.unity3d", LoadHouseHiru);
            }
            else
            {
                Memory.Instance.MainBGM_Play_ID = 5;
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("house_yoru.unity3d", LoadHouseYoru);
                        break;
                    case RuntimePlatform.Android:
                        if (Memory.Instance.ReviewMode == true)
                        {
                            // レビュー用処理
                            GetComponent<AssetBundleLoader>().GetSingleAssetBundle("house_hiru.unity3d", LoadHouseYoru);
                        }
                        else
                        {
                            GetComponent<AssetBundleLoader>().GetSingleAssetBundle("house_yoru.unity3d", LoadHouseYoru);
                        }
                        break;
                    default:
                        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("house_yoru.unity3d", LoadHouseYoru);
                        break;
                }
            }
        }
        else
        {
            // The cached-bundle path reaches group selection without running either background
            // callback.
            GetLoadSettingData();
        }
    }

    /// <summary>
    /// サブメニューの選出を行う
    /// サブメニューの表示を開始する
    /// </summary>
    void Set_SubMenu()
    {
        // Starts from 3 and loses one for each menu that is switched off, so with all four off it
        // reaches -1 and the clamp below raises it to 0.
        int subCount = 3;
        // Only the exact setting value "0" hides an icon; any other value leaves it active.
        if (msystem.SettingLoad("house_submenu_mand_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_1").gameObject.SetActive(false);
            subCount--;
        }
        if (msystem.SettingLoad("house_submenu_illust_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_2").gameObject.SetActive(false);
            subCount--;
        }
        if (msystem.SettingLoad("house_submenu_story_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_3").gameObject.SetActive(false);
            subCount--;
        }
        if (msystem.SettingLoad("house_submenu_mix_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_4").gameObject.SetActive(false);
            subCount--;
        }

        // The grid is re-laid out so that hidden icons leave no gaps.
        obj_Menu.GetComponent<UIGrid>().repositionNow = true;
        if (subCount < 0)
        {
            subCount = 0;
        }

        // The menu shifts left by 80 per remaining count: all open gives 3 and x = -240, one
        // closed gives -160, and two or more closed give -80 or 0.
        obj_Menu.transform.localPosition = new Vector3(-80 * subCount, 450, -5);
    }

    void LoadHouseHiru(AssetBundle tmp_AssetBundle)
    {
        load_house_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_hiru");
        // Storing the bundle in Memory lets the next ShowHouse skip this load.
        Memory.Instance.get_AssetBundle_HouseBG = tmp_AssetBundle;

        GetLoadSettingData();
    }

    void LoadHouseYoru(AssetBundle tmp_AssetBundle)
    {
        load_house_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_yoru");
        Memory.Instance.get_AssetBundle_HouseBG = tmp_AssetBundle;

        GetLoadSettingData();
    }
    /// <summary>
    /// ロード設定から家に表示するパネルの種類を読み込む
    /// </summary>
    void GetLoadSettingData()
    {
        Debug.Log("GetLoadSettingData()");
        // A null saved list means no choice was saved. In that case candidates come from master
        // rows with get = "1" that the player owns (GetMandCount > 0), each group listed once. A
        // saved list instead contributes every non-empty entry as written.
        string[] loadGroup = Load.LoadStringArray("HOUSELIST");
        getGroupList = new List<string>();
        if (loadGroup == null)
        {   // ロード設定しない場合
            var db = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "get", "1");
            for (int i = 0; i < db.Count; i++)
            {
                if (msystem.GetMandCount(0, db[i]["id"].ToInt()) > 0 && !getGroupList.Contains(db[i]["group"]))
                {
                    getGroupList.Add(db[i]["group"]);
                }
            }
        }
        else
        {
            foreach(var load in loadGroup)
            {
                if (!string.IsNullOrEmpty(load))
                {
                    getGroupList.Add(load);
                }
            }
        }
        setShowGroupList = new List<string>();
        setShowGroupType = new List<string>();

        // The avatar's own mandrake group is placed first unless its m_type is "2"; this lookup
        // expects at least one row for user_avataid.
        var db_avata = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid);
        var db_am_mand = msystem.GetMandrakeData(db_avata[0]["m_type"], db_avata[0]["m_id"]);
        if (db_avata[0]["m_type"] != "2")
        {
            setShowGroupList.Add(db_am_mand["group"]);
            setShowGroupType.Add("normal");
        }

        // With fewer candidates than the limit, all of them are appended without duplicates. For
        // example, limit 4, avatar group A and candidates [B, C] give [A, B, C].
        if (getGroupList.Count < limit_load_group)
        {
            for (int i = 0; i < getGroupList.Count; i++)
            {
                if (!setShowGroupList.Contains(getGroupList[i]))
                {
                    setShowGroupList.Add(getGroupList[i]);
                    setShowGroupType.Add("normal");
                }
            }
        }
        else
        {
            // Otherwise random draws fill the list up to exactly limit_load_group, and a draw
            // already present is drawn again. For example, limit 4 with avatar group A and
            // candidates A..E gives A plus three of B..E. Both branches keep the list at or below
            // the limit, so it never exceeds 4 entries.
            while (setShowGroupList.Count < limit_load_group)
            {
                var picked_group = getGroupList[UnityEngine.Random.Range(0, getGroupList.Count)];
                if (!setShowGroupList.Contains(picked_group))
                {
                    setShowGroupList.Add(picked_group);
                    setShowGroupType.Add("normal");
                }
            }
        }

        // LoadAniGroup writes slots 0 to Count-1 of this array.
        Asset_ani_group_col = new tk2dSpriteCollectionData[setShowGroupList.Count + 1];

        LoadGroupAsset();
    }
    /// <summary>
    /// Acts as the loop of a sequential load: each LoadAniGroup callback advances now_load_group
    /// and calls back here until every group is loaded.
    /// </summary>
    void LoadGroupAsset()
    {
        if (now_load_group < setShowGroupList.Count)
        {
            // Bundle names follow "ani_group_{group}.unity3d".
            GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d", setShowGroupList[now_load_group]), LoadAniGroup);
        }
        else
        {
            Debug.Log(Memory.Instance.get_AniAssetBundle.Count);
            // ここに音声ロード処理
            if (Memory.Instance.TownLowQuality == true)
            {
                SettingBuilding();
            }
            else
            {
                LoadVoiceDotAsset();
            }
        }
    }

    void LoadAniGroup(AssetBundle tmp_AssetBundle)
    {
        Asset_ani_group_col[now_load_group] = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("ani_group_{0}", setShowGroupList[now_load_group]));
        // Dictionary.Add throws on a repeated key; the Contains checks in GetLoadSettingData keep
        // group names distinct within setShowGroupList.
        Asset_ani_group_clip.Add(setShowGroupList[now_load_group], Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip"));
        Debug.Log("Load AniGroup : " + setShowGroupList[now_load_group]);
        Debug.Log("Load AniGroup : " + Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip").name);
        // Because setShowGroupList holds at most 4 entries, cases 0 to 3 record every loaded
        // bundle in Memory for UnLoadAsset.
        switch (now_load_group)
        {
            case 0:
                Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);
                break;
            case 1:
                Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);
                break;
            case 2:
                Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);
                break;
            case 3:
                Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);
                break;
        }
        // The increment must come before the recursive call so the next callback reads the next
        // group's slot.
        now_load_group++;
        LoadGroupAsset();
    }

    void LoadVoiceDotAsset()
    {
        // Clips from an earlier showing are dropped before refilling.
        Memory.Instance.VoiceDot.Clear();
        load_voice_dot_id = new List<string>();

        load_voice_dot_index = 0;
        load_voice_dot_count = 0;

        // Collects each distinct voice_dot_asset name from normal and rare rows of the shown
        // groups. Rows with get = "0" or an asset of "-" are excluded.
        for (int i = 0; i < setShowGroupList.Count; i++)
        {
            var db_normal = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", setShowGroupList[i]);
            for (int n = 0; n < db_normal.Count; n++)
            {
                if (db_normal[n]["get"] != "0"
                    && !load_voice_dot_id.Contains(db_normal[n]["voice_dot_asset"])
                    && db_normal[n]["voice_dot_asset"] != "-")
                {
                    load_voice_dot_id.Add(db_normal[n]["voice_dot_asset"]);
                }
            }
            var db_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", setShowGroupList[i]);
            for (int n = 0; n < db_rare.Count; n++)
            {
                if (db_rare[n]["get"] != "0"
                    && !load_voice_dot_id.Contains(db_rare[n]["voice_dot_asset"])
                    && db_rare[n]["voice_dot_asset"] != "-")
                {
                    load_voice_dot_id.Add(db_rare[n]["voice_dot_asset"]);
                }
            }
        }
        // When no names were collected, the count is 0 and CheckVoiceHarvestAsset goes straight to
        // SettingBuilding.
        load_voice_dot_count = load_voice_dot_id.Count;
        CheckVoiceHarvestAsset();
    }
    /// <summary>
    /// Loads one voice bundle per call; LoadVoiceDot advances the index and calls back here until
    /// all are done.
    /// </summary>
    void CheckVoiceHarvestAsset()
    {
        if (load_voice_dot_index < load_voice_dot_count)
        {
            GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("{0}.unity3d", load_voice_dot_id[load_voice_dot_index]), LoadVoiceDot);
        }
        else
        {
            SettingBuilding();
        }
    }

    void LoadVoiceDot(AssetBundle tmp_AssetBundle)
    {
        // A null bundle is skipped, but the index still advances below so the chain reaches
        // SettingBuilding.
        if (tmp_AssetBundle != null)
        {
            // Rows are looked up again by bundle name to find the clip names inside it; the first
            // clip stored under each voice_dot key is kept.
            var db_normal = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
            for (int n = 0; n < db_normal.Count; n++)
            {
                if (db_normal[n]["get"] != "0"
                    && !Memory.Instance.VoiceDot.ContainsKey(db_normal[n]["voice_dot"]))
                {
                    Memory.Instance.VoiceDot.Add(db_normal[n]["voice_dot"]
                        , tmp_AssetBundle.LoadAsset(db_normal[n]["voice_dot"]) as AudioClip);
                }
            }
            var db_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
            for (int n = 0; n < db_rare.Count; n++)
            {
                if (db_rare[n]["get"] != "0"
                    && !Memory.Instance.VoiceDot.ContainsKey(db_rare[n]["voice_dot"]))
                {
                    Memory.Instance.VoiceDot.Add(db_rare[n]["voice_dot"]
                        , tmp_AssetBundle.LoadAsset(db_rare[n]["voice_dot"]) as AudioClip);
                }
            }
            // Unload(false) releases the bundle itself while the AudioClips already loaded from it
            // stay usable in VoiceDot.
            tmp_AssetBundle.Unload(false);
        }
        load_voice_dot_index++;
        CheckVoiceHarvestAsset();
    }

    public void SettingBuilding()
    {
        // HOUSELIST is read again here. Null uses every owned seed, and otherwise each non-empty
        // saved entry is resolved to its seed data.
        string[] loadGroup = Load.LoadStringArray("HOUSELIST");
        var HaveSeedList = msystem.CreateHaveSeedList(true);
        int HaveSeedCount = HaveSeedList.Count;
        List<Dictionary<string, string>> db = new List<Dictionary<string, string>>();   // <= SettingLoad("HOUSELIST") で設定されたリスト
        if (loadGroup == null)
        {
            db = HaveSeedList;
        }
        else
        {
            foreach (var load in loadGroup)
            {
                if (!string.IsNullOrEmpty(load))
                {
                    db.Add(msystem.LoadSeedDataTypeDictionary(load));
                }
            }
        }
        // Never more than 20 buildings are laid out.
        int building = db.Count;
        if (building >= 20)
        {
            building = 20;
        }

        // Width is 170 per building plus one, plus 100, and at least 720. Three buildings give
        // 4*170+100 = 780, two give 610 which rises to 720, and twenty give 3670.
        int mapSize = (building + 1) * 170 + 100;
        if (mapSize < 720)
        {
            mapSize = 720;
        }

        Color textColor = msystem.SetColor(47, 47, 47);
        if (msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt())
        {
            Memory.Instance.MainBGM_Play_ID = 0;
            // 昼モード
            obj_map.SetSprite("house_bg_0");
        }
        else
        {
            Memory.Instance.MainBGM_Play_ID = 5;
            // 夜モード
            obj_map.SetSprite("house_bg_1");
            textColor = msystem.SetColor(253, 255, 133);   // 夜時はtextColorを変更
        }
        // The sprite width is set to half of mapSize, while the drag area uses the full value.
        obj_map.dimensions = new Vector2(mapSize / 2, 510);
        obj_drag_area.width = mapSize;
        BoxCollider bc = obj_drag_area.GetComponent<BoxCollider>();
        // Centring the collider at half the width makes it span x from 0 to mapSize.
        bc.center = new Vector3(mapSize / 2, -576, 0);
        bc.size = new Vector3(mapSize, 1152, 0);

        // The index i counts every child, EditMenu included, and picks db[i] for house children
        // below `building`.
        for (int i = 0; i < obj_build.transform.childCount; i++)
        {
            GameObject obj_tmp = obj_build.transform.GetChild(i).gameObject;
            if (obj_tmp.name != "EditMenu")
            {
                tk2dBaseSprite tmp_bs = obj_tmp.GetComponent<tk2dBaseSprite>();
                if (i < building)
                {
                    tmp_bs.GetComponent<House_House>().ViewInfo(db[i]["item_id"], textColor);
                    if (load_house_col == null)
                    {
                        Debug.Log("load_house_col : SettingBuilding() : LoadAsset. is null.");
                    }
                    else
                    {
                        Debug.Log("load_house_col : SettingBuilding() : LoadAsset. is loaded.");
                    }
                    // Sprite names follow "house_{house}_{level}", with the level taken from
                    // GetHouseLevel for the item.
                    tmp_bs.SetSprite(load_house_col, string.Format("house_{0}_{1}", db[i]["house"], msystem.GetHouseLevel(db[i]["item_id"])));
                }
                else
                {
                    tmp_bs.gameObject.SetActive(false);
                }
            }
            else
            {
                obj_tmp.GetComponent<House_HouseEditButton>().have_seed_count = HaveSeedCount;
            }
        }

        lbl_set_house_count.text = string.Format(msystem.TextLoad(446), building);

        obj_build.repositionNow = true;

        List<int> chara_types = new List<int>();
        List<string> chara_ids = new List<string>();
        List<string> anime_store = new List<string>();

        ////////////////////////////////
        // ここに例区分チェック
        for (int n = 0; n < setShowGroupList.Count; n++)
        {
            if (setShowGroupType[n] == "normal")
            {
                var sub = msystem.LoadSeedDataTypeDictionaryAllLows(setShowGroupList[n]);
                for (int i = 1; i < 4; i++)
                {
                    if (sub[0]["mid_" + i] != "0"
                        && msystem.GetMandCount(0, sub[0]["mid_" + i].ToInt()) > 0)
                    {
                        if (!chara_ids.Contains(sub[0]["mid_" + i]))
                        {
                            chara_ids.Add(sub[0]["mid_" + i]);
                            chara_types.Add(0);
                            anime_store.Add(setShowGroupList[n]);
                        }
                    }
                }
            }
            else if (setShowGroupType[n] == "mix")
            {
                if (getLoadMixMandrakeGroup != null)
                {
                    var db_mix_sub = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "anime_asset", getLoadMixMandrakeGroup);
                    for (int i = 0; i < db_mix_sub.Count; i++)
                    {
                        if (msystem.GetMandCount(2, db_mix_sub[i]["id"].ToInt()) > 0)
                        {
                            chara_ids.Add(db_mix_sub[i]["id"]);
                            chara_types.Add(2);
                            anime_store.Add("0");
                        }
                    }
                }
            }
        }
        for (int i = 0; i < obj_chara.transform.childCount; i++)
        {
            GameObject obj_tmp = obj_chara.transform.GetChild(i).gameObject;
            if (i < chara_ids.Count)
            {
                // Characters are spread evenly over mapSize - 80. With mapSize 780 and four
                // characters, the step is 175, giving x = 0, 175, 350 and 525.
                obj_tmp.transform.localPosition = new Vector3((mapSize - 80f) / chara_ids.Count * i, obj_tmp.transform.localPosition.y, obj_tmp.transform.localPosition.z);
                obj_tmp.GetComponent<House_Chara>().house_size = mapSize - 80;

                obj_tmp.GetComponent<House_Chara>().mandrake_type = chara_types[i];
                obj_tmp.GetComponent<House_Chara>().mandrake_id = chara_ids[i];

                var mand_data = msystem.GetMandrakeData(chara_types[i].ToString(), chara_ids[i]);

                if (chara_types[i] == 0)
                {
                    // Type 0 uses the clip library loaded for its group. The FSM receives clip
                    // names ending in _1, _2 and _3 for stop, move and touch.
                    obj_tmp.GetComponent<tk2dSpriteAnimator>().Library = Asset_ani_group_clip[anime_store[i]];
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("ani_group_{0}", anime_store[i]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1", mand_data["anime_clip"]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", mand_data["anime_clip"]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", mand_data["anime_clip"]);
                }
                else if (chara_types[i] == 2)
                {
                    // Mix characters look up their library by their own anime_asset value.
                    obj_tmp.GetComponent<tk2dSpriteAnimator>().Library = Asset_ani_group_clip[mand_data["anime_asset"]];
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}", mand_data["anime_asset"]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1", mand_data["anime_clip"]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", mand_data["anime_clip"]);
                    obj_tmp.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", mand_data["anime_clip"]);
                }
                obj_tmp.GetComponent<House_Chara>().mandrake_voice = mand_data["voice_dot"];
                obj_tmp.GetComponent<House_Chara>().PlayAction();
            }
            else
            {
                // Children beyond the character count are hidden; characters beyond the child
                // count are not shown.
                obj_tmp.SetActive(false);
            }
        }

        // The window opens only after all buildings and characters are set.
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
    }

    /// <summary>
    /// メニュー関連
    /// </summary>
    public void TouchedMenu(GameObject arg_Btn)
    {
        // The sound plays for every button, even one whose name matches no case below.
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
        switch (arg_Btn.name)
        {
            case "Menu_Icon_1":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Mand("1", null,null); // マンぴたー#1を開く
                break;
            case "Menu_Icon_2":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Illust(null,null); // illust
                break;
            case "Menu_Icon_3":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("0"); // ストーリー
                break;
            case "Menu_Icon_4":
                GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_House_Mix();
                break;
        }
    }

    /// <summary>
    /// Hides the first child of every grid child named "house".
    /// </summary>
    public void ResetFocus()
    {
        for (int i = 0; i < obj_build.transform.childCount; i++)
        {
            GameObject obj_tmp = obj_build.transform.GetChild(i).gameObject;
            if (obj_tmp.name == "house")
            {
                obj_tmp.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unload(true) also destroys objects loaded from each bundle, so every use of these sprites,
    /// clips and sounds must end before this call.
    /// </summary>
    public void UnLoadAsset()
    {
        Memory.Instance.VoiceDot.Clear();
        if (Memory.Instance.get_AssetBundle_HouseBG != null)
        {
            Memory.Instance.get_AssetBundle_HouseBG.Unload(true);
        }
        for (int i = 0; i < obj_chara.transform.childCount; i++)
        {
            // With the character parent inactive, no StopAction call is made.
            if (!obj_chara.activeSelf)
            {
                break;
            }
            obj_chara.transform.GetChild(i).GetComponent<House_Chara>().StopAction();
        }

        if (Memory.Instance.get_AniAssetBundle.Count > 0)
        {
            // Entries are unloaded while iterating and the dictionary is cleared only afterwards,
            // because changing a Dictionary during foreach throws.
            foreach (var entry in Memory.Instance.get_AniAssetBundle)
            {
                Memory.Instance.get_AniAssetBundle[entry.Key].Unload(true);
            }
            Memory.Instance.get_AniAssetBundle.Clear();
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
    }
}
