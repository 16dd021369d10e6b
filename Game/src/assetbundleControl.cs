using OwlDataAssetComponent;
using Syderex;
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class assetbundleControl : MonoBehaviour
{
	private int load_fx_index;

	private int load_fx_count;

	private List<string> load_fx_group;

	private List<string> load_mand_id;

	/// <summary>
	/// Collects the distinct mand_fx groups for planted flowers and for the six pots with a
	/// cooldown, then loads one bundle at a time; the voice pass starts after the last one.
	/// </summary>
	public void SetAssetBundleFx()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		load_fx_group = new List<string>();
		load_fx_index = 0;
		load_fx_count = 0;
		Memory.Instance.Asset_mand_fx_col.Clear();
		for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
		{
			string[] array = msystem.LoadFlowerTime(i.ToString());
			// A flower entry whose index 3 is "0" has nothing planted and is skipped.
			if (array[3] != "0")
			{
				string item = msystem.GetMandrakeData(array[4], array[3])["group"];
				if (!load_fx_group.Contains(item))
				{
					load_fx_group.Add(item);
				}
			}
		}
		// pot_id is used from 1 to 6, so it needs at least 7 entries.
		for (int j = 1; j <= 6; j++)
		{
			if (msystem.LoadCoolTime(Memory.Instance.pot_id[j]) != null)
			{
				string[] array2 = msystem.LoadCoolTime(Memory.Instance.pot_id[j]);
				if (!load_fx_group.Contains(array2[3]))
				{
					load_fx_group.Add(array2[3]);
				}
			}
		}
		load_fx_count = load_fx_group.Count;
		CheckMandFxAsset();
	}

	private void CheckMandFxAsset()
	{
		if (load_fx_index < load_fx_count)
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"mand_fx_{load_fx_group[load_fx_index]}.unity3d", GetAssetBundleFx);
		}
		else
		{
			SetAssetBundleVoiceHarvest();
		}
	}

	/// <summary>
	/// A null bundle is skipped, but the index still advances so the chain goes on; that group then
	/// has no entry in Asset_mand_fx_col.
	/// </summary>
	private void GetAssetBundleFx(AssetBundle tmp_AssetBundle)
	{
		if (tmp_AssetBundle != null)
		{
			tk2dSpriteCollectionData value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_mand_fx_{load_fx_group[load_fx_index]}");
			Memory.Instance.Asset_mand_fx_col.Add(load_fx_group[load_fx_index], value);
			// Unloading with false keeps the atlas that was already loaded and stored in Memory
			// alive.
			tmp_AssetBundle.Unload(unloadAllLoadedObjects: false);
		}
		load_fx_index++;
		CheckMandFxAsset();
	}

	private void SetAssetBundleVoiceHarvest()
	{
		load_mand_id = new List<string>();
		load_fx_index = 0;
		load_fx_count = 0;
		Memory.Instance.VoiceHarvest.Clear();
		for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
		{
			string[] array = msystem.LoadFlowerTime(i.ToString());
			if (array[3] != "0")
			{
				string item = msystem.GetMandrakeData(array[4], array[3])["voice_asset"];
				// "-" means a mandrake has no voice asset and is never requested.
				if (!load_mand_id.Contains(item) && item != "-")
				{
					load_mand_id.Add(item);
				}
			}
		}
		for (int j = 1; j <= 6; j++)
		{
			if (msystem.LoadCoolTime(Memory.Instance.pot_id[j]) != null)
			{
				string[] array2 = msystem.LoadCoolTime(Memory.Instance.pot_id[j]);
				Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", array2[3]);
				for (int k = 0; k < dictionary.Count; k++)
				{
					// For pots, only mandrakes whose "get" is not "0" add their voice bundle, from
					// both the normal and rare tables.
					if (dictionary[k]["get"] != "0" && !load_mand_id.Contains(dictionary[k]["voice_asset"]) && dictionary[k]["voice_asset"] != "-")
					{
						load_mand_id.Add(dictionary[k]["voice_asset"]);
					}
				}
				Dictionary<int, Dictionary<string, string>> dictionary2 = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", array2[3]);
				for (int l = 0; l < dictionary2.Count; l++)
				{
					if (dictionary2[l]["get"] != "0" && !load_mand_id.Contains(dictionary2[l]["voice_asset"]) && dictionary2[l]["voice_asset"] != "-")
					{
						load_mand_id.Add(dictionary2[l]["voice_asset"]);
					}
				}
			}
		}
		load_fx_count = load_mand_id.Count;
		CheckVoiceHarvestAsset();
	}

	private void CheckVoiceHarvestAsset()
	{
		if (load_fx_index < load_fx_count)
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"{load_mand_id[load_fx_index]}.unity3d", GetAssetBundleVoiceHarvest);
		}
		else
		{
			// The loading overlay from SetAssetBundleFx closes only here, after every voice bundle
			// has been tried.
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		}
	}

	private void GetAssetBundleVoiceHarvest(AssetBundle tmp_AssetBundle)
	{
		if (tmp_AssetBundle != null)
		{
			Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_asset", load_mand_id[load_fx_index]);
			for (int i = 0; i < dictionary.Count; i++)
			{
				// A voice key already present is skipped, because Dictionary.Add throws on a
				// duplicate key.
				if (dictionary[i]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(dictionary[i]["voice"]))
				{
					Memory.Instance.VoiceHarvest.Add(dictionary[i]["voice"], tmp_AssetBundle.LoadAsset(dictionary[i]["voice"]) as AudioClip);
				}
			}
			Dictionary<int, Dictionary<string, string>> dictionary2 = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "voice_asset", load_mand_id[load_fx_index]);
			for (int j = 0; j < dictionary2.Count; j++)
			{
				if (dictionary2[j]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(dictionary2[j]["voice"]))
				{
					Memory.Instance.VoiceHarvest.Add(dictionary2[j]["voice"], tmp_AssetBundle.LoadAsset(dictionary2[j]["voice"]) as AudioClip);
				}
			}
			tmp_AssetBundle.Unload(unloadAllLoadedObjects: false);
		}
		load_fx_index++;
		CheckVoiceHarvestAsset();
	}

	public void SetAssetBundleFriendIllust()
	{
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Friend_Panel();
	}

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
