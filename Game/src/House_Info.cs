/*
 * Fills a group's info window in stages. ShowHouseInfo stores the group id and the opener's focus
 * object, then loads a shared illustration bundle; its callback loads a second bundle whose name
 * includes the id. Only the second callback fills the title and the collection, illustration and
 * story grids, then closes the loading overlay and shows the window. get_id and get_Toggle carry
 * state between these steps, so ShowHouseInfo must run before the callbacks and before CloseWin.
 * Collection slots unlock when an owned count is positive; illustration and story slots unlock
 * when LoadTamhumData on their check_tamhurm value is positive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OwlDataAssetComponent;
using Syderex.CodeExtensions;

/// <summary>
/// Shows a group's collection, illustration and story slots, each marked as unlocked or locked.
/// </summary>
public class House_Info : MonoBehaviour {

    /// <summary>
    /// Receives the group's localized "discript_1" text when the grids are filled.
    /// </summary>
    public UILabel Object_titleTxt;
    /// <summary>
    /// Each of the three grids holds pre-made child slots, so the number of children caps how many
    /// entries can appear.
    /// </summary>
    public UIGrid Object_Mand_Grid;
    public UIGrid Object_Illust_Grid;
    public UIGrid Object_Story_Grid;    

    /// <summary>
    /// The focus object passed in by the tile that opened this window; CloseWin hides it.
    /// </summary>
    private GameObject get_Toggle;
    /// <summary>
    /// Kept between the callback stages and built into bundle and atlas names; for id "3" the
    /// second load asks for "icon_mand_group3.unity3d" and the atlas "atlas_icon_mand_group3".
    /// </summary>
    private string get_id;
    /// <summary>
    /// Set in the first callback and read in the second one for unlocked illustrations, so the
    /// chained order of the two loads matters.
    /// </summary>
    private tk2dSpriteCollectionData icon_illust_col;

  /// <summary>
  /// Loads two asset bundles one after the other through callbacks; the loading overlay stays up
  /// until the second one has filled the grids.
  /// </summary>
  public void ShowHouseInfo(GameObject a_toggle, string a_id)
  {

    msystem.Font_Reset(gameObject);        
        GetComponent<PlayMakerFSM>().Fsm.Event("reset_pos");

        // The callbacks receive only the bundle, so they must read the id and toggle from these
        // fields.
        get_id = a_id;
        get_Toggle = a_toggle;

        // Paired with CloseLoading at the end of GetAssetBundleMandrakeIcon.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_illust.unity3d",new AssetBundleLoader.dlg_LoadAB(LoadIllustIcon));
    }

    private void LoadIllustIcon(AssetBundle tmp_AssetBundle){
    
        icon_illust_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_icon_illust");        
        // Unload(false) frees the bundle but keeps the loaded atlas, which is still used for the
        // illustration icons.
        tmp_AssetBundle.Unload(false);
        // Starting the second load only from this callback ensures icon_illust_col is set before
        // any grid is drawn.
        GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",get_id),new AssetBundleLoader.dlg_LoadAB(GetAssetBundleMandrakeIcon));
    }

  private void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle)
  {
    // The group atlas is kept only in this local and is used just for owned collection icons in
    // this pass.
    tk2dSpriteCollectionData icon_mand_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,string.Format("atlas_icon_mand_group{0}",get_id));       
    tmp_AssetBundle.Unload(false);

    // 하우스 정보
    Object_titleTxt.text = msystem.LoadSeedDataString(get_id,msystem.toLocalizingExtension("discript_1"));

            // 도감 정보
            Dictionary<int, Dictionary<string, string>> get_mandList = msystem.MandrakeListCreate(get_id);
            // Grid children are fixed slots; entries beyond the child count are not shown and
            // leftover slots are hidden.
            for (int i = 0; i < Object_Mand_Grid.transform.childCount; i++)
            {
                GameObject node = Object_Mand_Grid.transform.GetChild(i).gameObject;

                if (i < get_mandList.Count)
                {
                    node.SetActive(true);
                    tk2dBaseSprite spr_img = node.GetComponent<tk2dBaseSprite>();
                    // Any positive owned count for this type and id counts as unlocked.
                    int have = msystem.GetMandCount(get_mandList[i]["type"].ToInt(),get_mandList[i]["id"].ToInt());
                    if (have > 0)
                    {
                        // The sprite name comes from LoadMandrakeSpriteName with the entry's type
                        // and id, looked up in the group atlas.
                        spr_img.SetSprite(icon_mand_col, msystem.LoadMandrakeSpriteName(get_mandList[i]["type"].ToInt(), get_mandList[i]["id"].ToInt()));
                        // Owned entries fill the icon's data and allow it to be tapped; locked
                        // ones only block taps.
                        node.GetComponent<CollectionBook_Icon>().item_id = get_mandList[i]["id"].ToInt();
                        // item_id and mandrake_id both receive the same "id" value.
                        node.GetComponent<CollectionBook_Icon>().mandrake_id = get_mandList[i]["id"].ToInt();
                        node.GetComponent<CollectionBook_Icon>().mandrake_type = get_mandList[i]["type"].ToInt();
                        node.GetComponent<CollectionBook_Icon>().item_type = "mand";
                        node.GetComponent<CollectionBook_Icon>().touched = true;
                    }
                    else
                    {
                        node.GetComponent<CollectionBook_Icon>().touched = false;
                        // Locked entries show the empty icon chosen by their type.
                        if (get_mandList[i]["type"] == "0")
                        {
                            // Type "0" gets the "n" empty icon; every other type falls to the "r"
                            // one.
                            spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                        }
                        else
                        {
                            spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                        }
                    }
                }
                else
                {
                    node.SetActive(false);
                }
            }


            // repositionNow asks the UIGrid to lay out its children again after some were shown or
            // hidden.
            Object_Mand_Grid.GetComponent<UIGrid>().repositionNow = true;

            // Illustration rows come from "db_illust_list_v2" where "group" equals the id, and are
            // read by keys 0 to Count - 1.
            Dictionary<int, Dictionary<string, string>> get_illustList = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "group", get_id);
            // 일러스트 정보
            for (int i = 0; i < Object_Illust_Grid.transform.childCount; i++)
            {
                GameObject node = Object_Illust_Grid.transform.GetChild(i).gameObject;

                if (i < get_illustList.Count)
                {
                    node.SetActive(true);
                    tk2dBaseSprite spr_img = node.GetComponent<tk2dBaseSprite>();
                    // An illustration unlocks when LoadTamhumData for its check_tamhurm value is
                    // positive.
                    if (msystem.LoadTamhumData(get_illustList[i]["check_tamhurm"].ToInt()) > 0)
                    {
                        node.GetComponent<CollectionBook_Icon>().item_id = get_illustList[i]["id"].ToInt();
                        node.GetComponent<CollectionBook_Icon>().item_type = "illust";
                        node.GetComponent<CollectionBook_Icon>().touched = true;
                        // Unlocked illustrations are drawn from the first bundle's atlas, using
                        // file_name as the sprite name.
                        spr_img.SetSprite(icon_illust_col, get_illustList[i]["file_name"]);
                    }
                    else
                    {
                        node.GetComponent<CollectionBook_Icon>().touched = false;
                        // Locked illustrations pick their empty icon by info2; any other value
                        // leaves the sprite unchanged.
                        if (get_illustList[i]["info2"] == "1")
                        {
                            // For locked illustrations, info2 values "1" and "3" both map to the
                            // "n" empty icon and "2" maps to the "r" one.
                            spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                        }
                        else if (get_illustList[i]["info2"] == "2")
                        {
                            spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                        }
                        else if (get_illustList[i]["info2"] == "3")
                        {
                            spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                        }
                    }
                }
                else
                {
                    node.SetActive(false);
                }
            }

            // Story rows come from "db_story_list" filtered the same way by group id.
            Dictionary<int, Dictionary<string, string>> get_storyList = OwlDataAssetManager.Instance.FindData("db_story_list", "group", get_id);
            // 스토리 정보
            for (int i = 0; i < Object_Story_Grid.transform.childCount; i++)
            {
                GameObject node = Object_Story_Grid.transform.GetChild(i).gameObject;

                if (i < get_storyList.Count)
                {
                    node.SetActive(true);
                    tk2dBaseSprite spr_img = node.GetComponent<tk2dBaseSprite>();
                    // The sprite is first set to the first entry of the shared collection, so the
                    // named sprites below are looked up there.
                    spr_img.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);
                    if (msystem.LoadTamhumData(get_storyList[i]["check_tamhurm"].ToInt()) > 0)
                    {
                        // The title child is shown only for unlocked stories and is filled with
                        // icon_title.
                        spr_img.transform.Find("title").gameObject.SetActive(true);
                        node.GetComponent<CollectionBook_Icon>().item_id = get_storyList[i]["id"].ToInt();
                        node.GetComponent<CollectionBook_Icon>().item_type = "story";
                        node.GetComponent<CollectionBook_Icon>().touched = true;
                        spr_img.transform.Find("title").GetComponent<tk2dTextMesh>().text = get_storyList[i]["icon_title"];

                        // The sprite name is built from the story type and whether it is unlocked
                        // (_1) or locked (_0); unknown types keep that first sprite.
                        switch (get_storyList[i]["type"])
                        {
                            case "0":
                                // For an unlocked story of type "0" the name becomes "story_n_1";
                                // types "1" to "4" map to r, a, b and c.
                                spr_img.SetSprite("story_n_1");
                                break;
                            case "1":
                                spr_img.SetSprite("story_r_1");
                                break;
                            case "2":
                                spr_img.SetSprite("story_a_1");
                                break;
                            case "3":
                                spr_img.SetSprite("story_b_1");
                                break;
                            case "4":
                                spr_img.SetSprite("story_c_1");
                                break;
                        }
                    }
                    else
                    {
                        // Locked stories hide the title and set touched to false, so the icon does
                        // not respond as unlocked.
                        spr_img.transform.Find("title").gameObject.SetActive(false);
                        node.GetComponent<CollectionBook_Icon>().touched = false;
                        switch (get_storyList[i]["type"])
                        {
                            case "0":
                                // Locked names end in _0; for type "2" this gives "story_a_0".
                                spr_img.SetSprite("story_n_0");
                                break;
                            case "1":
                                spr_img.SetSprite("story_r_0");
                                break;
                            case "2":
                                spr_img.SetSprite("story_a_0");
                                break;
                            case "3":
                                spr_img.SetSprite("story_b_0");
                                break;
                            case "4":
                                spr_img.SetSprite("story_c_0");
                                break;
                        }
                    }
                }
                else
                {
                    node.SetActive(false);
                }
            }

            // The overlay closes and "show_win" fires only after all three grids are filled, so
            // the window never shows half-built grids.
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        }

    /// <summary>
    /// Closes the window through the "close_win" event after hiding the opener's focus marker.
    /// </summary>
    public void CloseWin()
{
      // Hides the focus marker of the tile that opened this window.
      get_Toggle.SetActive(false);       

      // Sound 1 is the same effect the edit panel plays when it closes.
      GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    /// <summary>
    /// Clears the shared Memory.Instance.BackButton flag.
    /// </summary>
    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
}
