/*
 * Loads the harvest-effect sprite atlases and harvest voice clips for the flowers now planted and
 * for the pots that have cool-time entries, and caches them in Memory.Instance. SetAssetBundleFx
 * shows the loading screen, builds a list of groups with no repeats, and starts a callback chain.
 * CheckMandFxAsset requests one bundle, GetAssetBundleFx stores its atlas and advances load_index,
 * and the check runs again until the list is used up. The voice pass then resets the same index
 * and count fields, runs the same way, and closes the loading screen. Both passes share those
 * fields, so the chain relies on nothing resetting them before it ends.
 */
using OwlDataAssetComponent;
using Syderex;
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class assetbundleControl : MonoBehaviour
{
	/// <summary>
	/// Position in the current pass's list; the effect pass and the voice pass both use it, and
	/// each resets it to 0.
	/// </summary>
	private int load_index;

	/// <summary>
	/// Size of the current pass's list, taken once the list is fully built.
	/// </summary>
	private int load_count;

	private List<string> load_fx_group;

	/// <summary>
	/// Voice bundle names for the second pass; entries of "-" are never added.
	/// </summary>
	private List<string> load_voice_asset;

	public void SetAssetBundleFx()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		load_fx_group = new List<string>();
		load_index = 0;
		load_count = 0;
		Memory.Instance.Asset_mand_fx_col.Clear();
		// Slots run from 1 to use_flower_count inclusive. A slot whose fourth field is "0" is
		// skipped; otherwise its fifth and fourth fields select the mandrake record whose group is
		// collected.
		for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
		{
			string[] flower_time = msystem.LoadFlowerTime(i.ToString());
			if (flower_time[3] != "0")
			{
				string group = msystem.GetMandrakeData(flower_time[4], flower_time[3])["group"];
				if (!load_fx_group.Contains(group))
				{
					load_fx_group.Add(group);
				}
			}
		}
		// Pot indices 1 through 6 of pot_id are checked. For a pot, the fourth cool-time field is
		// taken directly as the group.
		for (int j = 1; j <= 6; j++)
		{
			if (msystem.LoadCoolTime(Memory.Instance.pot_id[j]) != null)
			{
				string[] cool_time = msystem.LoadCoolTime(Memory.Instance.pot_id[j]);
				if (!load_fx_group.Contains(cool_time[3]))
				{
					load_fx_group.Add(cool_time[3]);
				}
			}
		}
		// Example: flowers in groups A, A and B plus a pot in group B give the list [A, B], so
		// load_count is 2 and two bundles are requested.
		load_count = load_fx_group.Count;
		CheckMandFxAsset();
	}

	private void CheckMandFxAsset()
	{
		// With an empty list, load_count is 0 and control passes straight to the voice pass.
		if (load_index < load_count)
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"mand_fx_{load_fx_group[load_index]}.unity3d", GetAssetBundleFx);
		}
		else
		{
			SetAssetBundleVoiceHarvest();
		}
	}

	private void GetAssetBundleFx(AssetBundle tmp_AssetBundle)
	{
		// A null bundle stores nothing, but the index still advances, so one missing bundle does
		// not stall the chain.
		if (tmp_AssetBundle != null)
		{
			tk2dSpriteCollectionData fx_atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_mand_fx_{load_fx_group[load_index]}");
			// The group names are unique and the cache was cleared at the start, so Add meets no
			// duplicate key here.
			Memory.Instance.Asset_mand_fx_col.Add(load_fx_group[load_index], fx_atlas);
			// Unload(false) frees the bundle itself while the atlas already loaded from it stays
			// usable.
			tmp_AssetBundle.Unload(unloadAllLoadedObjects: false);
		}
		load_index++;
		CheckMandFxAsset();
	}

	private void SetAssetBundleVoiceHarvest()
	{
		load_voice_asset = new List<string>();
		load_index = 0;
		load_count = 0;
		Memory.Instance.VoiceHarvest.Clear();
		for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
		{
			string[] flower_time = msystem.LoadFlowerTime(i.ToString());
			if (flower_time[3] != "0")
			{
				string voice_asset = msystem.GetMandrakeData(flower_time[4], flower_time[3])["voice_asset"];
				if (!load_voice_asset.Contains(voice_asset) && voice_asset != "-")
				{
					load_voice_asset.Add(voice_asset);
				}
			}
		}
		for (int j = 1; j <= 6; j++)
		{
			if (msystem.LoadCoolTime(Memory.Instance.pot_id[j]) != null)
			{
				string[] cool_time = msystem.LoadCoolTime(Memory.Instance.pot_id[j]);
				// For a pot, every normal and rare row in its group whose "get" is not "0" adds
				// its voice bundle, not only one mandrake's.
				Dictionary<int, Dictionary<string, string>> normal_rows = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", cool_time[3]);
				for (int k = 0; k < normal_rows.Count; k++)
				{
					if (normal_rows[k]["get"] != "0" && !load_voice_asset.Contains(normal_rows[k]["voice_asset"]) && normal_rows[k]["voice_asset"] != "-")
					{
						load_voice_asset.Add(normal_rows[k]["voice_asset"]);
					}
				}
				Dictionary<int, Dictionary<string, string>> rare_rows = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", cool_time[3]);
				for (int l = 0; l < rare_rows.Count; l++)
				{
					if (rare_rows[l]["get"] != "0" && !load_voice_asset.Contains(rare_rows[l]["voice_asset"]) && rare_rows[l]["voice_asset"] != "-")
					{
						load_voice_asset.Add(rare_rows[l]["voice_asset"]);
					}
				}
			}
		}
		load_count = load_voice_asset.Count;
		CheckVoiceHarvestAsset();
	}

	private void CheckVoiceHarvestAsset()
	{
		if (load_index < load_count)
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"{load_voice_asset[load_index]}.unity3d", GetAssetBundleVoiceHarvest);
		}
		else
		{
			// This is the end of both passes started by SetAssetBundleFx.
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		}
	}

	private void GetAssetBundleVoiceHarvest(AssetBundle tmp_AssetBundle)
	{
		if (tmp_AssetBundle != null)
		{
			// Rows are looked up by bundle name, so every clip in this bundle with "get" not "0"
			// is loaded. ContainsKey on the voice name stops duplicates across the two tables and
			// across bundles.
			Dictionary<int, Dictionary<string, string>> normal_rows = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_asset", load_voice_asset[load_index]);
			for (int i = 0; i < normal_rows.Count; i++)
			{
				if (normal_rows[i]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(normal_rows[i]["voice"]))
				{
					// If the asset is not an AudioClip, the as cast gives null, and that null is
					// what gets stored.
					Memory.Instance.VoiceHarvest.Add(normal_rows[i]["voice"], tmp_AssetBundle.LoadAsset(normal_rows[i]["voice"]) as AudioClip);
				}
			}
			Dictionary<int, Dictionary<string, string>> rare_rows = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "voice_asset", load_voice_asset[load_index]);
			for (int j = 0; j < rare_rows.Count; j++)
			{
				if (rare_rows[j]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(rare_rows[j]["voice"]))
				{
					Memory.Instance.VoiceHarvest.Add(rare_rows[j]["voice"], tmp_AssetBundle.LoadAsset(rare_rows[j]["voice"]) as AudioClip);
				}
			}
			tmp_AssetBundle.Unload(unloadAllLoadedObjects: false);
		}
		load_index++;
		CheckVoiceHarvestAsset();
	}

	public void SetAssetBundleFriendIllust()
	{
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Friend_Panel();
	}

	/// <summary>
	/// Unload(true) also destroys the objects loaded from the mix-icon bundle. Both caches filled
	/// above are emptied, so SetAssetBundleFx must run again before they are read.
	/// </summary>
	public void DestroyAssetBundle()
	{
		if (Memory.Instance.get_AssetBundle_MixIcon != null)
		{
			Memory.Instance.get_AssetBundle_MixIcon.Unload(unloadAllLoadedObjects: true);
		}
		Memory.Instance.Asset_mand_fx_col.Clear();
		Memory.Instance.VoiceHarvest.Clear();
	}
}
