/*
 * Popup that shows a mandrake or illust icon together with its seed name, group text and grade
 * star. ShowWin and ShowWinByMandId fill the labels at once from data tables. They store the icon
 * sprite name, and for mandrakes the mandrake row, in fields, then ask for an asset bundle. The
 * load callback reads those fields to set the icon, unloads the bundle, closes the loading overlay
 * and fires the "show_win" FSM event. So the window opens only after the bundle has arrived.
 * ShowCollectionRewardInfo sets labels directly, with no bundle load and no FSM event.
 */
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using UnityEngine;

public class Friend_AvataInfo : MonoBehaviour
{
	public tk2dBaseSprite Object_SeedIcon;

	public tk2dBaseSprite Object_SeedGrade;

	public tk2dBaseSprite Object_MandIcon;

	public UILabel Lbl_GroupName;

	public UILabel Lbl_SeedName;

	public UILabel Lbl_MandName;

	public UILabel Lbl_Info1;

	/// <summary>
	/// Sprite name chosen before the bundle request and applied by the load callback. It must be
	/// set before the request starts.
	/// </summary>
	private string set_icon_sprite;

	/// <summary>
	/// Mandrake row from the last mandrake request. LoadMandrakeIcon picks its atlas from this
	/// row's "mandType" and "group", so the row must match the bundle that was requested. The
	/// illust path does not update it.
	/// </summary>
	private Dictionary<string, string> load_mand = new Dictionary<string, string>();

	public void ShowWin(string a_avata_id, string a_type)
	{
		msystem.Font_Reset(base.gameObject);
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		// Avatar id "0" falls back to row "1".
		if (a_avata_id == "0")
		{
			a_avata_id = "1";
		}
		string seedGroup = null;
		if (a_type == "illust")
		{
			Dictionary<string, string> illustRow = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", a_avata_id)[0];
			set_icon_sprite = illustRow["file_name"];
			seedGroup = illustRow["group"];
			// For illusts, the name label shows the localized "info1" column instead of the
			// category and title.
			Lbl_MandName.text = illustRow[msystem.toLocalizingExtension("info1")];
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_illust.unity3d", LoadIllustIcon);
		}
		else
		{
			Dictionary<string, string> avataRow = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", a_avata_id)[0];
			set_icon_sprite = avataRow["icon"];
			load_mand = msystem.GetMandrakeData(avataRow["m_type"], avataRow["m_id"]);
			seedGroup = load_mand["group"];
			Lbl_MandName.text = load_mand[msystem.toLocalizingExtension("category_name")] + Environment.NewLine + load_mand[msystem.toLocalizingExtension("character_title")] + " " + load_mand[msystem.toLocalizingExtension("character_name")];
			// Mandrake type "2" uses the shared mix bundle. Other types use a bundle per group, so
			// group 3 loads "icon_mand_group3.unity3d".
			if (load_mand["mandType"] == "2")
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
			}
			else
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"icon_mand_group{load_mand["group"]}.unity3d", LoadMandrakeIcon);
			}
		}
		// Seed details come from the group chosen by whichever branch ran.
		Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionary(seedGroup);
		Lbl_SeedName.text = seedData[msystem.toLocalizingExtension("name")];
		Lbl_GroupName.text = seedData[msystem.toLocalizingExtension("discript_1")];
		Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedData["sprite"]);
		// A grade of "0" or "-" hides the star. Otherwise the sprite name is built from the grade,
		// so 3 gives "UI_grade_star_3".
		if (seedData["seed_grade"] == "0" || seedData["seed_grade"] == "-")
		{
			Object_SeedGrade.gameObject.SetActive(false);
		}
		else
		{
			Object_SeedGrade.gameObject.SetActive(true);
			Object_SeedGrade.SetSprite($"UI_grade_star_{seedData["seed_grade"]}");
		}
	}

	/// <summary>
	/// Like the mandrake branch of ShowWin, but keyed directly by type and id, and the icon sprite
	/// comes from the row's "sprite" column. It can also fill an optional info label.
	/// </summary>
	public void ShowWinByMandId(string a_mand_type, string a_mand_id, string a_info1)
	{
		msystem.Font_Reset(base.gameObject);
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string seedGroup = null;
		load_mand = msystem.GetMandrakeData(a_mand_type, a_mand_id);
		set_icon_sprite = load_mand["sprite"];
		seedGroup = load_mand["group"];
		Lbl_MandName.text = load_mand[msystem.toLocalizingExtension("category_name")] + Environment.NewLine + load_mand[msystem.toLocalizingExtension("character_title")] + " " + load_mand[msystem.toLocalizingExtension("character_name")];
		if (load_mand["mandType"] == "2")
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
		}
		else
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"icon_mand_group{load_mand["group"]}.unity3d", LoadMandrakeIcon);
		}
		Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionary(seedGroup);
		Lbl_SeedName.text = seedData[msystem.toLocalizingExtension("name")];
		Lbl_GroupName.text = seedData[msystem.toLocalizingExtension("discript_1")];
		Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedData["sprite"]);
		if (seedData["seed_grade"] == "0" || seedData["seed_grade"] == "-")
		{
			Object_SeedGrade.gameObject.SetActive(false);
		}
		else
		{
			Object_SeedGrade.gameObject.SetActive(true);
			Object_SeedGrade.SetSprite($"UI_grade_star_{seedData["seed_grade"]}");
		}
		if (Lbl_Info1 != null)
		{
			// A null value hides the label. A non-null value only sets the text and does not show
			// the label again if an earlier call hid it.
			if (a_info1 == null)
			{
				Lbl_Info1.gameObject.SetActive(false);
			}
			else
			{
				Lbl_Info1.text = a_info1;
			}
		}
	}

	/// <summary>
	/// Fills the group, seed icon and seed name at once and plays the sound straight away. Type "4"
	/// or "5" sets empty strings, and any other type leaves the group and sprite null.
	/// </summary>
	public void ShowCollectionRewardInfo(string a_type, string a_mand_id, string a_info1 = null)
	{
		msystem.Font_Reset(base.gameObject);
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		string groupName = null;
		string spriteId = null;
		if (a_type == "4")
		{
			groupName = string.Empty;
			spriteId = string.Empty;
		}
		else if (a_type == "5")
		{
			groupName = string.Empty;
			spriteId = string.Empty;
		}
		Lbl_GroupName.text = groupName;
		Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, spriteId);
		Lbl_SeedName.text = a_info1;
	}

	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData asset = null;
		if (load_mand["mandType"] == "2")
		{
			asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		}
		else
		{
			asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{load_mand["group"]}");
		}
		Object_MandIcon.SetSprite(asset, set_icon_sprite);
		// Unload(false) frees the bundle but keeps the atlas that was loaded from it, so the icon
		// stays drawn.
		tmp_AssetBundle.Unload(false);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		// The window is shown only now, once the icon is in place.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Callback for the illust path: loads the fixed illust atlas, then finishes the same way as
	/// LoadMandrakeIcon.
	/// </summary>
	private void LoadIllustIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_illust");
		Object_MandIcon.SetSprite(asset, set_icon_sprite);
		tmp_AssetBundle.Unload(false);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
