/*
 * Shows a popup for a found or mastered mandrake, a mix mandrake, a mandrake from mail, or a
 * received item. The mandrake paths look up a data row into getDB and request a sprite asset
 * bundle; its load callback fills the sprite and labels, plays a sound and fires the PlayMaker
 * event show_win, while ShowGetItem does this at once from a shared icon collection. getDB,
 * load_asset and twitterImageCommitSettings carry state from the show call to the voice download,
 * polled in Update, and to the Android share flow. AcceptRain unloads the bundles and, for plain
 * mandrakes, starts follow-up work.
 */
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;
using SA.Android.Social;
using SA.Foundation.Serialization;
using SA.Foundation.Utility;
using UnityEngine;

public class NewFind_Mandrake : MonoBehaviour
{
	public LocalizingImage Object_type_title;

	public GameObject Object_background2;

	public GameObject Object_mandrake;

	public GameObject Object_info_no;

	public GameObject Object_info_title;

	public GameObject Object_info_name;

	public GameObject TwitterCommitCheck;

	public GameObject TwitterCommitButton;

	public GameObject TwitterCommitButtonText;

	private string mandrake_type;

	private string mandrake_id;

	private Dictionary<string, string> getDB;

	private AssetBundle voice_asset;

	private bool load_asset;

	private string set_type;

	/// <summary>
	/// Built only when a mandrake is shown with show_type 0; the bundle callbacks add the sprite
	/// and PostToSNS adds the texts, so sharing depends on it being non-null.
	/// </summary>
	private SNSImageCommitter.SettingGroup twitterImageCommitSettings;

	public void ShowMandrake(int item_type, int item_id, int show_type)
	{
		msystem.Font_Reset(gameObject);
		set_type = "mandrake";
		Object_background2.SetActive(false);
		// show_type picks the title image: 0 the NewFind title, 1 the Master title, any other
		// value leaves the current title; only 0 also records achievements and the leaderboard and
		// prepares sharing.
		if (show_type == 0)
		{
			Object_type_title.ResetLocalizingImage("UI_NewFind_Title_Mand");
		}
		else if (show_type == 1)
		{
			Object_type_title.ResetLocalizingImage("UI_Master_Title_Mand");
		}
		mandrake_type = item_type.ToString();
		mandrake_id = item_id.ToString();
		getDB = msystem.GetMandrakeData(mandrake_type, mandrake_id);
		// The bundle name comes from the row's group, so group 4 loads mand_group_4.unity3d; the
		// rest of the display waits for AssetLoadMandrake.
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"mand_group_{getDB["group"]}.unity3d", AssetLoadMandrake);
		// All share controls are hidden first and shown again below only when the
		// twitter_post_system_open setting reads "1".
		TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);
		if (show_type == 0)
		{
			// The total mandrake count drives both the achievement unlocks and the leaderboard
			// score.
			int allMandrakeCount = msystem.GetAllMandrakeCount();
			Achivement_Mandrake(allMandrakeCount);
			GameServies_Manager.Instance.LeaderBoard_Regist("leaderboard001", allMandrakeCount, null);
			if (msystem.SettingLoad("twitter_post_system_open") == "1")
			{
				TwitterCommitButton.SetActive(value: true);
				TwitterCommitButtonText.SetActive(value: true);
				// The check marker appears only when CheckSNSResult is true for this type and id.
				if (msystem.CheckSNSResult(mandrake_type.ToInt(), mandrake_id.ToInt()))
				{
					TwitterCommitCheck.SetActive(value: true);
				}
			}
			twitterImageCommitSettings = new SNSImageCommitter.SettingGroup();
			twitterImageCommitSettings.MandrakeID = mandrake_id;
			// Types "0", "1" and "2" each map to a reward record type and a frame image; any other
			// type leaves both at their defaults.
			if (mandrake_type == "0")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
			}
			else if (mandrake_type == "1")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
			}
			else if (mandrake_type == "2")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
			}
		}
	}

	/// <summary>
	/// Only exact milestone counts unlock anything: 10, 20, 50, 100 and 200 become 2 to 6, any
	/// count of 300 or more becomes 7, and every other count returns early. The loop unlocks ids
	/// from achievement001 up to one below that value, so 50 becomes 4 and unlocks achievement001
	/// to achievement003, and 300 unlocks achievement001 to achievement006.
	/// </summary>
	private void Achivement_Mandrake(int count)
	{
		if (count >= 300)
		{
			count = 7;
		}
		else
		{
			switch (count)
			{
			case 10:
				count = 2;
				break;
			case 20:
				count = 3;
				break;
			case 50:
				count = 4;
				break;
			case 100:
				count = 5;
				break;
			case 200:
				count = 6;
				break;
			default:
				return;
			}
		}
		string achievementPrefix = "achievement";
		for (int i = 1; i < count; i++)
		{
			// D3 pads the index to three digits, giving achievement001 rather than achievement1.
			GameServies_Manager.Instance.Achivement_Unlock($"{achievementPrefix}{i:D3}");
		}
	}

	/// <summary>
	/// Callback for the group bundle. The bundle is kept on Memory so UnloadAsset can release it
	/// later, and load_asset set here lets SetVoiceAsset fetch a voice.
	/// </summary>
	private void AssetLoadMandrake(AssetBundle tmp_AssetBundle)
	{
		// The atlas name has no underscore before the group number, unlike the bundle name: group
		// 4 gives atlas_mand_group4 inside mand_group_4.unity3d.
		tk2dSpriteCollectionData spriteCollection = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_mand_group{getDB["group"]}");
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;
		tk2dBaseSprite mandrakeSprite = Object_mandrake.GetComponent<tk2dBaseSprite>();
		mandrakeSprite.SetSprite(spriteCollection, getDB["sprite"]);
		// Scale is reset to 1 because ShowGetItem enlarges the same sprite to 1.5.
		mandrakeSprite.scale = new Vector3(1f, 1f, 1f);
		// Null unless a show_type 0 call built it and no ShowGetItem has cleared it since.
		if (twitterImageCommitSettings != null)
		{
			twitterImageCommitSettings.MandrakeImage = mandrakeSprite;
			twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
		}
		// Formats the row's no and localized category name into text 107; PostToSNS builds the
		// same string for the share image.
		Object_info_no.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(107), getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]);
		Object_info_title.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("character_title")];
		Object_info_name.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("character_name")];
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(11);
		load_asset = true;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Same flow as ShowMandrake, but the bundle is named directly by the row's asset field and no
	/// achievements or leaderboard score are recorded.
	/// </summary>
	public void ShowMandrakeMix(int item_type, int item_id, int show_type)
	{
		set_type = "mix_mandrake";
		if (show_type == 0)
		{
			Object_type_title.ResetLocalizingImage("UI_NewFind_Title_Mand");
		}
		else if (show_type == 1)
		{
			Object_type_title.ResetLocalizingImage("UI_Master_Title_Mand");
		}
		mandrake_type = item_type.ToString();
		mandrake_id = item_id.ToString();
		getDB = msystem.GetMandrakeData(mandrake_type, mandrake_id);
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"{getDB["asset"]}.unity3d", AssetLoadMandrakeMix);
		TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);
		if (show_type == 0)
		{
			if (msystem.SettingLoad("twitter_post_system_open") == "1")
			{
				TwitterCommitButton.SetActive(value: true);
				TwitterCommitButtonText.SetActive(value: true);
				if (msystem.CheckSNSResult(mandrake_type.ToInt(), mandrake_id.ToInt()))
				{
					TwitterCommitCheck.SetActive(value: true);
				}
			}
			twitterImageCommitSettings = new SNSImageCommitter.SettingGroup();
			twitterImageCommitSettings.MandrakeID = mandrake_id;
			if (mandrake_type == "0")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
			}
			else if (mandrake_type == "1")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
			}
			else if (mandrake_type == "2")
			{
				twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
				twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
			}
		}
	}

	/// <summary>
	/// Mail mandrakes get no share controls and no new share settings; mand_type "2" goes through
	/// the mix bundle path and any other type through the group bundle path.
	/// </summary>
	public void ShowMandrakeMail(string item_type, string item_id, string mand_type)
	{
		TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);
		set_type = "mail_mandrake";
		Object_type_title.ResetLocalizingImage("UI_NewFind_Title_Mand");
		getDB = msystem.GetMandrakeData(mand_type, item_id);
		if (mand_type == "2")
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"{getDB["asset"]}.unity3d", AssetLoadMandrakeMix);
		}
		else
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"mand_group_{getDB["group"]}.unity3d", AssetLoadMandrake);
		}
	}

	private void AssetLoadMandrakeMix(AssetBundle tmp_AssetBundle)
	{
		// Unlike the group path, the sprite collection has the same name as the bundle, the row's
		// asset field.
		tk2dSpriteCollectionData spriteCollection = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"{getDB["asset"]}");
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;
		tk2dBaseSprite mandrakeSprite = Object_mandrake.GetComponent<tk2dBaseSprite>();
		mandrakeSprite.SetSprite(spriteCollection, getDB["sprite"]);
		mandrakeSprite.scale = new Vector3(1f, 1f, 1f);
		if (twitterImageCommitSettings != null)
		{
			twitterImageCommitSettings.MandrakeImage = mandrakeSprite;
			twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
		}
		Object_info_no.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(107), getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]);
		Object_info_title.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("character_title")];
		Object_info_name.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("character_name")];
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(11);
		load_asset = true;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Fills the popup directly from the shared icon collection, so no bundle is loaded and the
	/// window opens at once.
	/// </summary>
	public void ShowGetItem(string item_type, string item_id, string get_count)
	{
		// Clearing the share settings here and setting load_asset to false below keep a later
		// share or voice download from using the previous mandrake's data.
		twitterImageCommitSettings = null;
		TwitterCommitCheck.SetActive(false);
		TwitterCommitButton.SetActive(false);
		TwitterCommitButtonText.SetActive(false);
		// The title image is hidden by shrinking it to zero scale.
		Object_type_title.transform.localScale = new Vector3(0f, 0f, 0f);
		tk2dBaseSprite mandrakeSprite = Object_mandrake.GetComponent<tk2dBaseSprite>();
		set_type = item_type;
		if (item_type == "material")
		{
			// Takes the first row whose id matches in the combine material table.
			getDB = OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", item_id)[0];
			mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
			mandrakeSprite.scale = new Vector3(1.5f, 1.5f, 1f);
			Object_info_no.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("name")];
			Object_info_title.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(357), get_count);
			Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(356);
		}
		else if (item_type == "1")
		{
			// Ids "1" and "2" pick the coin or star icon; any other id leaves the sprite and the
			// name label as they were.
			switch (item_id)
			{
			case "1":
				mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_04");
				Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(87);
				break;
			case "2":
				mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_star_05");
				Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(88);
				break;
			}
			Object_info_no.GetComponent<UILabel>().text = msystem.TextLoad(356);
			Object_info_title.GetComponent<UILabel>().text = get_count;
		}
		else if (item_type == "2")
		{
			// Only ids 140, 141 and 142 are handled; any other id changes nothing here, and the
			// sound and window event below still run.
			switch (item_id)
			{
			case "140":
				mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_water_01");
				Object_info_no.GetComponent<UILabel>().text = msystem.TextLoad(356);
				Object_info_title.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(90);
				break;
			case "141":
				mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_141");
				Object_info_no.GetComponent<UILabel>().text = msystem.TextLoad(356);
				Object_info_title.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(387);
				break;
			case "142":
				mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_142");
				Object_info_no.GetComponent<UILabel>().text = msystem.TextLoad(356);
				Object_info_title.GetComponent<UILabel>().text = string.Format(msystem.TextLoad(357), get_count);
				Object_info_name.GetComponent<UILabel>().text = msystem.TextLoad(388);
				break;
			}
		}
		else if (item_type == "9")
		{
			getDB = msystem.LoadSeedDataTypeDictionary(item_id);
			mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["sprite"]);
			mandrakeSprite.scale = new Vector3(1.5f, 1.5f, 1f);
			Object_info_no.GetComponent<UILabel>().text = msystem.TextLoad(356);
			Object_info_title.GetComponent<UILabel>().text = string.Empty;
			Object_info_name.GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("name")];
		}
		else
		{
			// Any other item type falls back to a generic present icon with only one label filled.
			mandrakeSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "UI_present_icon");
			Object_info_no.GetComponent<UILabel>().text = string.Empty;
			Object_info_title.GetComponent<UILabel>().text = msystem.TextLoad(356);
			Object_info_name.GetComponent<UILabel>().text = string.Empty;
		}
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(11);
		load_asset = false;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void SetVoiceAsset()
	{
		// Starts a voice download only after a bundle callback has set load_asset and when the row
		// names a voice file, "-" meaning none.
		if (load_asset && getDB["voice_detail"] != "-")
		{
			UpdateStart_VoiceFiles();
		}
	}

	public GameObject Panel_Voice_Check;

	public tk2dSlicedSprite Object_Voice_Check_bar;

	private bool voice_download;

	private bool voice_check;

	private AssetBundleLoader AB_loader_voice;

	private void Awake()
	{
		// The voice progress panel starts hidden by scaling it to zero.
		Panel_Voice_Check.transform.localScale = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Shows the progress panel and asks the loader to fetch the files listed in the voice's .cfg
	/// from the global resource server; Update then polls the loader.
	/// </summary>
	private void UpdateStart_VoiceFiles()
	{
		Panel_Voice_Check.transform.localScale = new Vector3(1f, 1f, 1f);
		AB_loader_voice = GetComponent<AssetBundleLoader>();
		AB_loader_voice.SetUpdateListFile(Memory.Instance.serverUrl_Resource_Global, $"{getDB["voice_detail"]}.cfg");
		AB_loader_voice.LoadAssetBundles(base.gameObject, "UpdateStart_VoiceFiles");
		voice_download = true;
	}

	/// <summary>
	/// Polls only while a download runs and has not finished. The bar width is progress times 1416
	/// plus 20, so a progress of 0.5 gives 728 wide by 20 high. When the loaded count reaches the
	/// total, the voice is loaded and voice_check stops further polling, so LoadVoiceAsset runs at
	/// most once per instance.
	/// </summary>
	private void Update()
	{
		if (voice_download && !voice_check)
		{
			if (AB_loader_voice.GetCurrentLoadingFile_Name() != null)
			{
				Object_Voice_Check_bar.dimensions = new Vector2(AB_loader_voice.GetCurrentLoadingFile_Progress() * 1416f + 20f, 20f);
			}
			if (AB_loader_voice.GetLoadedFileNumber() == AB_loader_voice.GetTotalFileNumberToLoad())
			{
				LoadVoiceAsset();
				voice_check = true;
			}
		}
	}

	private void LoadVoiceAsset()
	{
		// Hides the progress panel before loading the downloaded voice bundle.
		Panel_Voice_Check.transform.localScale = new Vector3(0f, 0f, 0f);
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"{getDB["voice_detail"]}.unity3d", LoadVoiceAssetComplete);
	}

	/// <summary>
	/// The bundle is kept in voice_asset so UnloadAsset can release it; the clip, named like the
	/// bundle, plays at the sound-effect volume only when it was found in the bundle.
	/// </summary>
	private void LoadVoiceAssetComplete(AssetBundle tmp_AssetBundle)
	{
		AudioClip audioClip = Memory.LoadAsset(tmp_AssetBundle, getDB["voice_detail"]);
		voice_asset = tmp_AssetBundle;
		GetComponent<AssetBundleLoader>().MarkingBackupSkipAttr();
		if ((bool)audioClip)
		{
			int id = SoundManager.GetSingleton().PlayClip(audioClip);
			SoundManager.GetSingleton().SetVolume(id, Memory.Instance.VolumeSE);
		}
	}

	/// <summary>
	/// Plays a sound and lets the PlayMaker FSM close the window through its close_win event.
	/// </summary>
	private void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	/// <summary>
	/// Unloads the voice bundle and the mandrake bundle together with every object loaded from
	/// them, so the sprite and clip taken from them go too.
	/// </summary>
	private void UnloadAsset()
	{
		if (voice_asset != null)
		{
			voice_asset.Unload(unloadAllLoadedObjects: true);
		}
		if (Memory.Instance.get_AssetBundle_MandrakeDetail != null)
		{
			Memory.Instance.get_AssetBundle_MandrakeDetail.Unload(unloadAllLoadedObjects: true);
		}
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Always releases the bundles; the follow-up steps run only when the popup was opened by
	/// ShowMandrake, whose set_type is "mandrake".
	/// </summary>
	public void AcceptRain()
	{
		UnloadAsset();
		if (set_type == "mandrake")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
			GameObject.Find("0_Sprinkler").GetComponent<Garden_item_sprinker>().FindNewReduceTime();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Show_New_Info = false;
		}
	}

	/// <summary>
	/// Sharing needs write access to external storage; the answer arrives in
	/// Result_Check_Permission.
	/// </summary>
	public void OnTouchPostSNS()
	{
		AndroidNative_Manager.Instance.Check_Permission("android.permission.WRITE_EXTERNAL_STORAGE", Result_Check_Permission);
	}

	public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state)
	{
		// A refusal shows an alert instead of sharing.
		if (!granted)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PostToSNS();
		}
	}

	/// <summary>
	/// Needs twitterImageCommitSettings from a show_type 0 mandrake call. The screenshot view is
	/// shown and filled with the same texts as the popup labels, then captured; the capture goes to
	/// the Android share sheet with a text holding the UpdateLink_ANDROID setting, and OnEndConfirm
	/// runs once the user returns.
	/// </summary>
	public void PostToSNS()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowSnsScreenShot(true);
		GameObject snsScreenShotObject = GameObject.Find("mainControl").GetComponent<Main_Control>().GetSnsScreenShotObject();
		SNSImageCommitter snsCommitter = snsScreenShotObject.GetComponent<SNSImageCommitter>();
		twitterImageCommitSettings.GroupText = string.Format(msystem.TextLoad(107), getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]);
		twitterImageCommitSettings.CategoryText = getDB[msystem.toLocalizingExtension("character_title")];
		twitterImageCommitSettings.NameText = getDB[msystem.toLocalizingExtension("character_name")];
		snsCommitter.Do(twitterImageCommitSettings);
		SA_ScreenUtil.TakeScreenshot(delegate(Texture2D screenshot)
		{
			AN_ShareComposer shareComposer = new AN_ShareComposer();
			shareComposer.SetTitle(string.Empty);
			shareComposer.SetText(string.Format(msystem.TextLoad(569), msystem.SettingLoad("UpdateLink_ANDROID")));
			shareComposer.AddImage(screenshot);
			shareComposer.Share(delegate
			{
				snsCommitter.OnEndConfirm();
				Debug.Log("Sharing flow is finished, User has retured to the app");
			});
		});
	}

	public void OnInstallTwitterConfirm()
	{
		// Opens the address stored in the url_twitter_android setting.
		Application.OpenURL(msystem.SettingLoad("url_twitter_android"));
	}

	public void OnInstallTwitterCancel()
	{
	}
}
