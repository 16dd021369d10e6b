/*
 * Shows a detail window for one mandrake record: ViewMandrakeStart loads the record into getDB,
 * then chains asset-bundle callbacks (optional harvest voice, then the sprite bundle, then for mix
 * type an optional detail voice) before filling the labels and firing the "show_win" FSM event.
 * getDB and get_mandrake_type are shared state that every later callback and handler reads, so
 * ViewMandrakeStart has to run first. A second path, PlayAnimation, loads an animation bundle
 * (reusing bundles cached in Memory), an optional touch voice, and fires "show_clip"; CloseAniClip
 * and CloseWin undo it, guarded by close_aniclip and isCloseWin. Detail voice playback can first
 * download files, tracked each frame in Update, and sharing composes an image and hands a
 * screenshot to the Android share composer after a storage permission check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;

public class mandrakeDetail : MonoBehaviour {
	
	/// <summary>
	/// Animation sprite collection and clip library for the play-animation view; AniClipAssetUnload
	/// sets both back to null.
	/// </summary>
	private tk2dSpriteCollectionData Asset_Tamhum_Group_col;
	private tk2dSpriteAnimation Asset_Tamhum_Group_clip;
	
	private AudioClip Asset_AudioClip;
	
	/// <summary>
	/// Bundles this class owns and unloads in AniClipAssetUnload; bundles taken from the Memory
	/// caches are not stored here.
	/// </summary>
	private AssetBundle AssetBundle_AniClip;
	private AssetBundle AssetBundle_AudioClip;
	/// <summary>
	/// Set true when the animation bundle came from a Memory cache, which keeps it out of
	/// AssetBundle_AniClip so it is not unloaded.
	/// </summary>
	private bool AleadyLoadAsset;
	
	/// <summary>
	/// True means no animation clip is open: PlayAnimation proceeds only while it is true and flips
	/// it to false, and CloseAniClip proceeds only while it is false and flips it back.
	/// </summary>
	private bool close_aniclip = true;
	
	public tk2dBaseSprite mandrake_panel;
	public GameObject grid_panel;
	
	public GameObject rare_icon;
	public GameObject normal_only;
	//0: normal
	//1: rare
	//2: mix
	public UILabel label_no_group;
	public UILabel label_title;
	public UILabel label_name;
	
	public UILabel label_time;
	public UILabel label_coin_harvest;
	public UILabel label_master;
	public tk2dSlicedSprite gauge_master;
	
	public UILabel label_info1;
	public UILabel label_info2;
	
	public tk2dBaseSprite background;
	
	public GameObject obj_voice_actor;
	public UILabel label_voice_actor;
	
	public GameObject logo_image;
	
	public GameObject sprite_twitter_check;
	
	/// <summary>
	/// Serializable so the collider and sprite can be assigned in the Inspector on the owning
	/// component.
	/// </summary>
	[Serializable]
	public class PostTwitterButtonUIGroup{
		public BoxCollider m_Collider;
		public tk2dSlicedSprite m_Sprite;
		
		private bool m_Enable;
		public bool Enabled{
			get	{
				return m_Enable;
			}
			set	{
				m_Enable = value;
				// Swaps between the on and off button sprite names; it assumes m_Sprite is
				// assigned.
				m_Sprite.SetSprite(value == true ? "UI_Btn_SNS_twitter" : "UI_Btn_SNS_twitter_off");
			}
		}
	}
	public PostTwitterButtonUIGroup m_UI_PostToSNSButtonGroup;
	
	/// <summary>
	/// When the "twitter_post_system_open" setting is "0", the button is moved far out of view (y =
	/// -2000) instead of deactivated, and it is still marked enabled afterwards.
	/// </summary>
	private void CheckTwitterBtn(int mandrake_type, int mandrake_id){
		if(msystem.SettingLoad("twitter_post_system_open") == "0"){
			m_UI_PostToSNSButtonGroup.m_Sprite.transform.localPosition = new Vector3(0,-2000,0); //隠す
		}
		
		m_UI_PostToSNSButtonGroup.Enabled = true;
		sprite_twitter_check.SetActive(false);
	}
	public GameObject btn_play_animation;
	public PlayMakerFSM obj_play_animation;
	
	/// <summary>
	/// Day applies when day_start_time &lt;= server hour &lt; night_start_time, a half-open range
	/// that does not wrap past midnight; with 6 and 18, hour 18 picks night (BGM id 5,
	/// "Garden_BG_1") and hour 6 picks day (BGM id 0, "Garden_BG_0").
	/// </summary>
	private void ChangeBackground(){
		if(msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour 
			&& Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt()){
			Memory.Instance.MainBGM_Play_ID = 0;
			background.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_0");
		}else{
			Memory.Instance.MainBGM_Play_ID = 5;
			background.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_1");
		}
	}
	
	
	
	private int get_mandrake_type;
	private Dictionary<string, string> getDB;
	/// <summary>
	/// Entry point that fills getDB and the share settings, then starts the asynchronous load
	/// chain. A "-" voice_asset skips the harvest voice bundle. A type other than 0, 1 or 2 leaves
	/// MandrakeType and BackgroundImageName at their defaults.
	/// </summary>
	public void ViewMandrakeStart(int mandrake_type, int mandrake_id){
		CheckTwitterBtn(mandrake_type, mandrake_id);
		
		ChangeBackground();
		
		get_mandrake_type = mandrake_type;
		getDB = msystem.GetMandrakeData(mandrake_type.ToString(), mandrake_id.ToString());
		
		twitterImageCommitSettings = new SNSImageCommitter.SettingGroup();
		twitterImageCommitSettings.MandrakeID = mandrake_id.ToString();
		
		if(mandrake_type == 0){
			twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
			twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
		} else if(mandrake_type == 1){
			twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
			twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
		} else if(mandrake_type == 2){
			twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
			twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
		}
		
		if(getDB["voice_asset"] == "-"){
			CheckMandrakeType();
		}else{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("{0}.unity3d", getDB["voice_asset"]), GetAssetBundleVoiceHarvest);
		}
	}
	
	/// <summary>
	/// Loads the harvest clip and unloads the bundle with false, which in Unity frees the bundle
	/// but keeps the already loaded AudioClip usable for VoiceHarvest.
	/// </summary>
	private void GetAssetBundleVoiceHarvest(AssetBundle tmp_AssetBundle){
		if(tmp_AssetBundle != null){
			harvest_clip = tmp_AssetBundle.LoadAsset(getDB["voice"]) as AudioClip;
			
			tmp_AssetBundle.Unload(false);
		}
		
		CheckMandrakeType();
	}
	
	/// <summary>
	/// Mix mandrakes use the bundle named by "asset"; the others use a group bundle, e.g. group "3"
	/// gives "mand_group_3.unity3d", whose collection ShowMandrake opens as "atlas_mand_group3".
	/// </summary>
	private void CheckMandrakeType(){
		CheckPlayAnimation_Button();
		//0: normal
		//1: rare
		//2: mix
		if(get_mandrake_type == 2){
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("{0}.unity3d", getDB["asset"]), ShowMandrakeMix);
		}else{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("mand_group_{0}.unity3d", getDB["group"]), ShowMandrake);
		}
	}
	
	/// <summary>
	/// The bundle stays loaded and is recorded in Memory so UnloadAsset can later free it with
	/// Unload(true); unloading earlier would drop the sprite collection shown on mandrake_panel.
	/// </summary>
	private void ShowMandrakeMix(AssetBundle tmp_AssetBundle){
		tk2dSpriteCollectionData Asset_mandrake_box = Memory.LoadAsset<tk2dSpriteCollectionData>(
			tmp_AssetBundle, string.Format("{0}", getDB["asset"]));
		mandrake_panel.SetSprite(Asset_mandrake_box, getDB["sprite"]);
		
		if(twitterImageCommitSettings != null){
			twitterImageCommitSettings.MandrakeImage = mandrake_panel;
			twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
		}
		
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;
		
		if(getDB["voice_detail"] != "-"){
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("{0}.unity3d", getDB["voice_detail"]), LoadVoiceAssetMix);
		}else{
			ChangeMandrakeMixInfo();
		}
	}
	
	/// <summary>
	/// Keeps the voice bundle open and recorded in Memory. If the bundle is null, voice_clip stays
	/// null and VoicePlay later takes the download path.
	/// </summary>
	private void LoadVoiceAssetMix(AssetBundle tmp_AssetBundle){
		
		if(tmp_AssetBundle != null){
			voice_clip = tmp_AssetBundle.LoadAsset(getDB["voice_detail"]) as AudioClip;
			
			Memory.Instance.get_AssetBundle_VoiceDetail = tmp_AssetBundle;
		}
		
		ChangeMandrakeMixInfo();
	}
	
	private void ShowMandrake(AssetBundle tmp_AssetBundle){
		tk2dSpriteCollectionData Asset_mandrake_box = Memory.LoadAsset<tk2dSpriteCollectionData>(
			tmp_AssetBundle, string.Format("atlas_mand_group{0}", getDB["group"]));
		mandrake_panel.SetSprite(Asset_mandrake_box, getDB["sprite"]);
		
		if(twitterImageCommitSettings != null){
			twitterImageCommitSettings.MandrakeImage = mandrake_panel;
			twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
		}
		
		Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;
		
		ChangeMandrakeInfo();
	}
	
	
	/// <summary>
	/// Fills the window for normal and rare types. A grade of "0" hides the grade row. Otherwise
	/// the first grade children are shown, e.g. grade 3 with 5 children shows children 0 to 2 and
	/// hides 3 and 4, and repositionNow makes UIGrid lay them out again.
	/// </summary>
	private void ChangeMandrakeInfo(){
		if(getDB["grade"] == "0"){
			grid_panel.SetActive(false);
		}else{
			for(int i=1; i<=grid_panel.transform.childCount; i++){
				if(i <= getDB["grade"].ToInt()){
					grid_panel.transform.GetChild(i-1).gameObject.SetActive(true);
				}else{
					grid_panel.transform.GetChild(i-1).gameObject.SetActive(false);
				}
			}
			grid_panel.GetComponent<UIGrid>().repositionNow = true;
		}
		
		// Localized keys come from toLocalizingExtension; the header is text 107 formatted with
		// the number and category name, followed by the group's seed description on a new line.
		string getNo = string.Format(msystem.TextLoad(107), getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]);
		string line_end_Discription = msystem.LoadSeedDataString(getDB["group"], msystem.toLocalizingExtension("discript_1"));
		label_no_group.text = getNo + Environment.NewLine + line_end_Discription;
		label_title.text = getDB[msystem.toLocalizingExtension("character_title")];
		label_name.text = getDB[msystem.toLocalizingExtension("character_name")];
		
		// Text 148 gets the coin value and the current count for this type and id.
		label_coin_harvest.text = 
			string.Format(msystem.TextLoad(148), getDB["coin"], 
						  msystem.GetMandCount(get_mandrake_type, getDB["id"].ToInt()));
		
		// Replaces the literal two-character text "/n" stored in the data, not an escape sequence,
		// with a real line break.
		label_info1.text = getDB[msystem.toLocalizingExtension("dis1")].Replace("/n", Environment.NewLine);
		label_info2.text = getDB[msystem.toLocalizingExtension("dis2")].Replace("/n", Environment.NewLine);
		
		// Values of 60 or more are divided by 60 and rounded up for text 150, e.g. 90 gives 1.5
		// and shows 2. Smaller values such as 45 are shown as they are with text 149.
		if(getDB["time"].ToInt() >= 60){
			label_time.text = string.Format(msystem.TextLoad(150), 
				Mathf.CeilToInt(getDB["time"].ToSingle() / 60));
		}else{
			label_time.text = 
			string.Format(msystem.TextLoad(149), getDB["time"]);
		}

		// Only type 0 shows the mastery gauge. Its width runs from 20 to 150: full at or above
		// master_count, otherwise 20 + 130 * count / max, e.g. 3 of 10 gives 59. Because
		// MAX_Master is a float, the division is not integer division, and a master_count of 0
		// always gives a full gauge.
		if(get_mandrake_type == 0){
			normal_only.SetActive(true);
			rare_icon.SetActive(false);
			int MasterCount = msystem.GetMandCount(get_mandrake_type, getDB["id"].ToInt());
			float MAX_Master = getDB["master_count"].ToSingle();
			
			label_master.text = string.Format(msystem.TextLoad(151), MasterCount, MAX_Master);
			if(MasterCount >= MAX_Master){
				gauge_master.dimensions = new Vector2(150, 18);
			}else{
				gauge_master.dimensions = new Vector2(MasterCount/MAX_Master * 130 + 20, 18);
			}
		}else{
			normal_only.SetActive(false);
			rare_icon.SetActive(true);
		}
		
		// "event" and "special" in the number field swap the rare icon image; for type 0 the icon
		// was just deactivated.
		if(getDB["no"] == "event"){
			rare_icon.GetComponent<LocalizingImage>().ResetLocalizingImage("UI_event_icon");
		}else if(getDB["no"] == "special"){
			rare_icon.GetComponent<LocalizingImage>().ResetLocalizingImage("UI_detail_icon_special");
		}
		
		// The literal string "null" marks a missing logo, in which case the logo object is
		// destroyed.
		if(getDB["ci_logo"] != "null"){
			ReloadTexture(getDB["ci_logo"]);
		}else{
			Destroy(logo_image);
		}
		
		if(getDB["voice_detail"] != "-"){
			obj_voice_actor.SetActive(true);
			label_voice_actor.text = getDB["voice_actor"];
		}else{
			obj_voice_actor.SetActive(false);
		}
		
		// Signals the window FSM that content is ready to show.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	/// <summary>
	/// Mix variant of ChangeMandrakeInfo: it sets the same grade row, texts, logo, icon and
	/// voice-actor fields but has no coin, time or mastery gauge and does not toggle normal_only or
	/// rare_icon.
	/// </summary>
	private void ChangeMandrakeMixInfo(){
		if(getDB["grade"] == "0"){
			grid_panel.SetActive(false);
		}else{
			for(int i=1; i<=grid_panel.transform.childCount; i++){
				if(i <= getDB["grade"].ToInt()){
					grid_panel.transform.GetChild(i-1).gameObject.SetActive(true);
				}else{
					grid_panel.transform.GetChild(i-1).gameObject.SetActive(false);
				}
			}
			grid_panel.GetComponent<UIGrid>().repositionNow = true;
		}
		
		string getNo = string.Format(msystem.TextLoad(107), getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]);
		string line_end_Discription = msystem.LoadSeedDataString(getDB["group"], msystem.toLocalizingExtension("discript_1"));
		label_no_group.text = getNo + Environment.NewLine + line_end_Discription;
		label_title.text = getDB[msystem.toLocalizingExtension("character_title")];
		label_name.text = getDB[msystem.toLocalizingExtension("character_name")];
		
		label_info1.text = getDB[msystem.toLocalizingExtension("dis1")].Replace("/n", Environment.NewLine);
		label_info2.text = getDB[msystem.toLocalizingExtension("dis2")].Replace("/n", Environment.NewLine);
		
		if(getDB["ci_logo"] != "null"){
			ReloadTexture(getDB["ci_logo"]);
		}else{
			Destroy(logo_image);
		}
		
		if(getDB["no"] == "event"){
			rare_icon.GetComponent<LocalizingImage>().ResetLocalizingImage("UI_event_icon");
		}else if(getDB["no"] == "special"){
			rare_icon.GetComponent<LocalizingImage>().ResetLocalizingImage("UI_detail_icon_special");
		}
		
		if(getDB["voice_detail"] != "-"){
			obj_voice_actor.SetActive(true);
			label_voice_actor.text = getDB["voice_actor"];
		}else{
			obj_voice_actor.SetActive(false);
		}
		
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	private bool isCloseWin;
	/// <summary>
	/// While an animation clip is open, the first close request only closes the clip and returns,
	/// leaving the window up; 0.1 s later IsNotYetClosed registers this object as
	/// Memory.Instance.UI_Layer_3 again. isCloseWin then lets the window close only once.
	/// </summary>
	private void CloseWin(){
		if(IsAnimationPlaying){
			IsAnimationPlaying = false;
			CloseAniClip();
			Invoke("IsNotYetClosed", 0.1f);
			return;
		}
		
		if(isCloseWin == true){
			return;
		}else{
			isCloseWin = true;
		}
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	void IsNotYetClosed(){
		Memory.Instance.UI_Layer_3 = this.gameObject;
	}
	
	
	void ResetBackbutton(){
		Memory.Instance.BackButton = false;
	}
	
	/// <summary>
	/// Unload(true) also destroys objects loaded from these bundles, so it must come after the
	/// window no longer shows them.
	/// </summary>
	void UnloadAsset(){
		AniClipAssetUnload();
		
		if(Memory.Instance.get_AssetBundle_MandrakeDetail != null){
			Memory.Instance.get_AssetBundle_MandrakeDetail.Unload(true);
		}
		
		if(Memory.Instance.get_AssetBundle_VoiceDetail != null){
			Memory.Instance.get_AssetBundle_VoiceDetail.Unload(true);
		}
	}
	
	
	/// <summary>
	/// Builds "{localizing resource url}/{LogoResourceFolder}/{logo}.png". On success the texture
	/// goes into the logo FSM's "Texture" variable, followed by "set_texture"; on failure the logo
	/// object is destroyed.
	/// </summary>
	public void ReloadTexture(string load_logo){
		string url = 
			string.Format("{0}/{1}/{2}.png", Memory.Instance.serverUrl_Resource_Localizing
				, msystem.SettingDevLoad("LogoResourceFolder"), load_logo);

		GetComponent<WebImageDownLoader>().Load(url, this.dlg_ReloadTexture, this.dlg_Fail);
	}
	
	void dlg_Fail(string arg_error){
		Destroy(logo_image);
	}
	
	
	void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		logo_image.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
		logo_image.GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
	}
	
	/// <summary>
	/// Uses the same "null" string sentinel as ci_logo.
	/// </summary>
	void OpenLogoLink(){
		if(getDB["url"] != "null"){
			Application.OpenURL(getDB["url"]);
		}
	}
	
	private int get_voice_chanel;
	private AudioClip voice_clip;
	private AudioClip harvest_clip;
	
	
	/// <summary>
	/// Needs both a voice entry and a clip that actually loaded in GetAssetBundleVoiceHarvest; the
	/// channel returned by PlayClip gets the voice volume.
	/// </summary>
	void VoiceHarvest(){
		if(getDB["voice"] != "-" && harvest_clip != null){
			int tmp_play_channel = SoundManager.GetSingleton().PlayClip(harvest_clip, false, 0);
			SoundManager.GetSingleton().SetVolume(tmp_play_channel, Memory.Instance.VolumeVOICE);
		}
	}
	
	/// <summary>
	/// With no clip in memory yet, the detail voice is fetched through the update-list download
	/// first; StartVoicePlay then runs from LoadVoiceAssetComplete.
	/// </summary>
	void VoicePlay(){
		if(getDB["voice_detail"] != "-"){
			if(voice_clip == null){
				UpdateStart_VoiceFiles();
			}else{
				StartVoicePlay();
			}
		}
	}
	
	
	private SNSImageCommitter.SettingGroup twitterImageCommitSettings;
	
	public GameObject Panel_Voice_Check;
	public tk2dSlicedSprite Object_Voice_Check_bar;
	private bool voice_download;
	private bool voice_check;
	
	/// <summary>
	/// Progress panel is hidden by zero scale, not deactivation, so its components keep running.
	/// </summary>
	void Awake(){
		msystem.Font_Reset(this.gameObject);
		
		Panel_Voice_Check.transform.localScale = new Vector3(0,0,0);
	}
	
	private AssetBundleLoader AB_loader_voice;
	/// <summary>
	/// Shows the progress panel, points the loader at "{voice_detail}.cfg" on the global resource
	/// server and starts loading. Setting voice_download makes Update poll the loader from then on.
	/// </summary>
	void UpdateStart_VoiceFiles(){
		Panel_Voice_Check.transform.localScale = new Vector3(1,1,1);
		
		AB_loader_voice = GetComponent<AssetBundleLoader>();
		AB_loader_voice.SetUpdateListFile(
			Memory.Instance.serverUrl_Resource_Global, 
			string.Format("{0}.cfg", getDB["voice_detail"]));
		AB_loader_voice.LoadAssetBundles(this.gameObject, "UpdateStart_VoiceFiles");
		
		voice_download = true;
	}
	
	/// <summary>
	/// Polls the download: the bar width is 20 + 1416 * file progress, e.g. 0.5 gives 728. When
	/// loaded and total file counts match, LoadVoiceAsset runs, and voice_check stops it from
	/// running again.
	/// </summary>
	private void Update(){
		
		if(voice_download == true && voice_check == false){
			if(AB_loader_voice.GetCurrentLoadingFile_Name() != null){
				Object_Voice_Check_bar.dimensions 
					= new Vector2(AB_loader_voice.GetCurrentLoadingFile_Progress() * 1416 + 20, 20);
		}
			if(AB_loader_voice.GetLoadedFileNumber() == AB_loader_voice.GetTotalFileNumberToLoad()){
				LoadVoiceAsset();
				
				voice_check = true;
			}
		}
	}
	
	private void LoadVoiceAsset(){
		Panel_Voice_Check.transform.localScale = new Vector3(0,0,0);
		
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("{0}.unity3d", getDB["voice_detail"]), LoadVoiceAssetComplete);
	}
	
	/// <summary>
	/// Keeps the bundle open in Memory for UnloadAsset, then marks the downloaded files to skip
	/// backup before playing.
	/// </summary>
	private void LoadVoiceAssetComplete(AssetBundle tmp_AssetBundle){
		voice_clip = tmp_AssetBundle.LoadAsset(getDB["voice_detail"]) as AudioClip;
		Memory.Instance.get_AssetBundle_VoiceDetail = tmp_AssetBundle;
		
		//Backupにスキップ属性を付けてるだけ。
		GetComponent<AssetBundleLoader>().MarkingBackupSkipAttr();
		
		StartVoicePlay();
	}
	
	/// <summary>
	/// get_voice_chanel starts at 0, which is treated as no earlier channel; any earlier channel
	/// above 0 is stopped before the new clip plays.
	/// </summary>
	private void StartVoicePlay(){
		if(get_voice_chanel > 0){
			//なんかシステムエラーが起こったこともあったので、
			//強制的に前のを止める(常に前のが終わった頃に通知が出るから問題はない
			SoundManager.GetSingleton().StopChannel(get_voice_chanel);
		}
		get_voice_chanel = SoundManager.GetSingleton().PlayClip(voice_clip, false, 0);
		SoundManager.GetSingleton().SetVolume(get_voice_chanel, Memory.Instance.VolumeVOICE);
	}
	
	/// <summary>
	/// Returns whether enough minutes have passed since the last rewarded post and writes the
	/// elapsed minutes to past. The encrypted timestamp is taken from Memory, or loaded into it if
	/// empty, and no stored timestamp means posting is allowed. Without a synced server clock it
	/// returns false and leaves past unchanged; e.g. a 60-minute minimum with a post 45 minutes ago
	/// returns false with past = 45.
	/// </summary>
	private bool CanPostToSNS(ref double past){
		var delta = msystem.SettingLoad("minimum_twitter_post_mins").ToDouble();
		DateTime previous;
		previous = new DateTime();
		
		//前回のツイート時間の取得。
		if(string.IsNullOrEmpty(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost)){
			Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost = Load.LoadString("EncryptedLastTimeOfRewardingTwitterPost");
		}
		
		if(string.IsNullOrEmpty(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost)){
			return true;
		}

		// Decrypts to a string holding DateTime.ToBinary output, parsed as Int64.
		previous = DateTime.FromBinary(new SimpleAES().Decrypt(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost).ToInt64());
		if(ServerClock.GetInstance().IsSynced){
			
			var timeSpan = ServerClock.GetInstance().Now - previous;
			past = timeSpan.TotalMinutes;
			if(past >= delta){
				return true;
			}else{
				return false;
			}
		}else{
			Debug.Log("please try later...");
			return false;
		}
	}

	private bool isRewardingTwitterPost;
	/// <summary>
	/// Relies on twitterImageCommitSettings from ViewMandrakeStart and on the sprite set by the
	/// show callbacks. comp.Do first puts the composed image on screen, then a screenshot of it is
	/// shared with text 569 plus the Android update link.
	/// </summary>
	private void PostToSNS(){
		
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowSnsScreenShot(true);
		
		var screenShotObject = GameObject.Find("mainControl").GetComponent<Main_Control>().GetSnsScreenShotObject();
		
		SNSImageCommitter comp = screenShotObject.GetComponent<SNSImageCommitter>();
		
		twitterImageCommitSettings.GroupText = string.Format(msystem.TextLoad(107)
			, getDB["no"], getDB[msystem.toLocalizingExtension("category_name")]); 
		twitterImageCommitSettings.CategoryText = getDB[msystem.toLocalizingExtension("character_title")];
		twitterImageCommitSettings.NameText = getDB[msystem.toLocalizingExtension("character_name")];
		
		// ひとまず画面表示する
		
		comp.Do(twitterImageCommitSettings, null, null);

        SA.Foundation.Utility.SA_ScreenUtil.TakeScreenshot(
        screenshot => {
            var sc = new SA.Android.Social.AN_ShareComposer();
            sc.SetTitle(string.Empty);
            var addText = string.Format(msystem.TextLoad(569), msystem.SettingLoad("UpdateLink_ANDROID"));
            sc.SetText(addText);

            // ここに画像を指定する
            sc.AddImage(screenshot);
            // When the user returns from the share flow, OnEndConfirm closes the composed image.
            sc.Share(() => {
                // 現在は直ぐ閉じるようにしている
                comp.OnEndConfirm();

                Debug.Log("Sharing flow is finished, User has retured to the app");
            });
        });
	}

    /// <summary>
    /// Asks for storage write permission before sharing; Result_Check_Permission continues with the
    /// answer.
    /// </summary>
    public void OnTouchPostSNS() {
        AndroidNative_Manager.Instance.Check_Permission("android.permission.WRITE_EXTERNAL_STORAGE", Result_Check_Permission);
    }

    public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state) {
        if (granted) {
            PostToSNS();
        } else {
            // On denial an alert shows texts 594 and 3 and nothing is posted.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594), msystem.TextLoad(3), 0, string.Empty);
        }
    }
    #region MandrakeAnimation

    /// <summary>
    /// Only a mix mandrake without an animation asset hides the play button; for other cases the
    /// button's state is left as is.
    /// </summary>
    private void CheckPlayAnimation_Button(){
		if(get_mandrake_type == 2 && getDB["anime_asset"] == "-"){
			btn_play_animation.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only bundles this class loaded itself are unloaded; cached bundles from Memory are never
	/// stored in these fields.
	/// </summary>
	private void AniClipAssetUnload(){
		Asset_Tamhum_Group_col = null;
		Asset_Tamhum_Group_clip = null;
		if(AssetBundle_AniClip != null){
			AssetBundle_AniClip.Unload(true);
		}
		
		if(AssetBundle_AudioClip != null){
			AssetBundle_AudioClip.Unload(true);
		}
	}
	
	
	
	/// <summary>
	/// Runs at most once per open clip: it plays sound effect 1, stops the animation, closes the
	/// clip view and frees the clip assets.
	/// </summary>
	private void CloseAniClip(){
		
		if(close_aniclip == true){
			return;
		}else{
			close_aniclip = true;
		}
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		
		obj_play_animation.Fsm.Event("stop_anime");
		GetComponent<PlayMakerFSM>().Fsm.Event("close_clip");
		
		AniClipAssetUnload();
	}
	
	/// <summary>
	/// Opening is blocked while a clip is open. The animation bundle is taken from the Memory cache
	/// keyed by anime_asset (mix) or group (other types) when present; otherwise it is loaded and
	/// its callback continues the chain.
	/// </summary>
	private void PlayAnimation(){
		
		if(close_aniclip == false){
			return;
		}else{
			close_aniclip = false;
		}
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		//0: normal
		//1: rare
		//2: mix
		if(get_mandrake_type == 2){
			//混合マンドラのアニメーション
			if(getDB["anime_asset"] != "-"){ //アニメーションは無い場合は何もしない
				if(Memory.Instance.get_AniAssetBundleMix.ContainsKey(getDB["anime_asset"]) == false){
					GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
						string.Format("{0}.unity3d", getDB["anime_asset"]), LoadMixMandAssetEnd);
				}else{
					AleadyLoadAsset = true;
					LoadMixMandAssetEnd(Memory.Instance.get_AniAssetBundleMix[getDB["anime_asset"]]);
				}
			}
		}else{
			if(Memory.Instance.get_AniAssetBundle.ContainsKey(getDB["group"]) == false){
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
					string.Format("ani_group_{0}.unity3d", getDB["group"]), LoadAssetAnimation);
			}else{
				AleadyLoadAsset = true;
				LoadAssetAnimation(Memory.Instance.get_AniAssetBundle[getDB["group"]]);
			}
		}
	}
	
	/// <summary>
	/// Opens collection "ani_group_{group}" and library "clip", e.g. group 3 gives "ani_group_3".
	/// </summary>
	private void LoadAssetAnimation(AssetBundle tmp_AssetBundle){
		Asset_Tamhum_Group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(
			tmp_AssetBundle, string.Format("ani_group_{0}", getDB["group"]));
		Asset_Tamhum_Group_clip = Memory.LoadAsset<tk2dSpriteAnimation>(
			tmp_AssetBundle, "clip");
		
		if(!AleadyLoadAsset){
			AssetBundle_AniClip = tmp_AssetBundle;
		}
		
		SetAniGroupAsset();
	}
	
	private void LoadMixMandAssetEnd(AssetBundle tmp_AssetBundle){
		
		Asset_Tamhum_Group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(
			tmp_AssetBundle, string.Format("{0}", getDB["anime_asset"]));
		Asset_Tamhum_Group_clip = Memory.LoadAsset<tk2dSpriteAnimation>(
			tmp_AssetBundle, "clip");
		
		if(!AleadyLoadAsset){
			AssetBundle_AniClip = tmp_AssetBundle;
		}
		
		SetMixAniGroupAsset();
	}
	
	/// <summary>
	/// The FSM reads clip names built from anime_clip: "X" gives "X_1" for stand, "X_2" for move
	/// and "X_3" for touch.
	/// </summary>
	private void SetAniGroupAsset(){
		//マンドラのアニメーション再生
		obj_play_animation.GetComponent<tk2dSpriteAnimator>().Library 
			= Asset_Tamhum_Group_clip;
		
		obj_play_animation.Fsm.Variables.GetFsmString("ani_lib").Value = 
			string.Format("ani_group_{0}", getDB["group"]);
		
		obj_play_animation.Fsm.Variables.GetFsmString("ani_stand").Value = 
			string.Format("{0}_1", getDB["anime_clip"]);
		obj_play_animation.Fsm.Variables.GetFsmString("ani_move").Value = 
			string.Format("{0}_2", getDB["anime_clip"]);
		obj_play_animation.Fsm.Variables.GetFsmString("ani_touch").Value = 
			string.Format("{0}_3", getDB["anime_clip"]);

		LoadVoiceDotAsset();
	}
	
	private void SetMixAniGroupAsset(){
		//マンドラのアニメーション再生
		obj_play_animation.GetComponent<tk2dSpriteAnimator>().Library 
			= Asset_Tamhum_Group_clip;
		
		obj_play_animation.Fsm.Variables.GetFsmString("ani_lib").Value = 
			string.Format("{0}", getDB["anime_asset"]);
		
		obj_play_animation.Fsm.Variables.GetFsmString("ani_stand").Value = 
			string.Format("{0}_1", getDB["anime_clip"]);
		obj_play_animation.Fsm.Variables.GetFsmString("ani_move").Value = 
			string.Format("{0}_2", getDB["anime_clip"]);
		obj_play_animation.Fsm.Variables.GetFsmString("ani_touch").Value = 
			string.Format("{0}_3", getDB["anime_clip"]);
		
		LoadVoiceDotAsset();
	}
	
	/// <summary>
	/// A "-" voice_dot_asset skips the touch voice and finishes the clip setup at once.
	/// </summary>
	private void LoadVoiceDotAsset(){
		//アニメのアクティブアニメーション音声ロード
		if(getDB["voice_dot_asset"] != "-"){
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("{0}.unity3d", getDB["voice_dot_asset"])
				, LoadVoiceDot);
		}else{
			CompleteDotAnime();
		}
	}
	
	/// <summary>
	/// Keeps the bundle in AssetBundle_AudioClip so AniClipAssetUnload frees it along with the
	/// touch clip.
	/// </summary>
	private void LoadVoiceDot(AssetBundle tmp_AssetBundle){
		if(tmp_AssetBundle != null){
			Asset_AudioClip = tmp_AssetBundle.LoadAsset(getDB["voice_dot"]) as AudioClip;
			
			AssetBundle_AudioClip = tmp_AssetBundle;
		}
		
		CompleteDotAnime();
	}
	
	private bool IsAnimationPlaying = false;
	/// <summary>
	/// Setting IsAnimationPlaying makes the next CloseWin close this clip first instead of the
	/// window.
	/// </summary>
	private void CompleteDotAnime(){
		IsAnimationPlaying = true;
		
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_clip");
	}
	
	/// <summary>
	/// Plays the touch voice only when one loaded, and always sends the touch event to the
	/// animation FSM.
	/// </summary>
	private void TouchedChara(){
		if(Asset_AudioClip != null){
			GameObject.Find("soundControl").GetComponent<System_Sound>()
					.PlaySE_VoiceDot(Asset_AudioClip);
		}
		
		obj_play_animation.Fsm.Event("touched_anime");
	}
	
	#endregion
}
