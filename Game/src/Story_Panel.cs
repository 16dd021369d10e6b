/*
 * Runs one main story scene from its data row to its close. ShowStory resets the panel, loads the
 * story's row and its per-page detail rows, and then shows start buttons based on whether a voice
 * bundle is needed and already on disk. Each start path ends in a chain of asset-bundle callbacks
 * (optional voice download polled in Update, then background, then character atlas) that finishes
 * in StartStory. Pages are then drawn from Story_Page by ShowStoryDetail and advanced by StoryNext
 * or StorySkip. The story_end flag stops further input, and UnloadAsset releases the bundles kept
 * in Memory and sends the stored close message.
 */
using UnityEngine;
using System.Collections.Generic;

public class Story_Panel : MonoBehaviour {

	public UILabel Object_Title_title;
	public GameObject Object_Story_Panel;
	public tk2dBaseSprite Object_Story_BG;
	public tk2dBaseSprite Object_Story_Mandrake_1;
	public tk2dBaseSprite Object_Story_Mandrake_2;
	public tk2dBaseSprite Object_Story_Mandrake_3;
	public UILabel Object_Story_Name;
	public UILabel Object_Story_Talk;
	public UILabel Object_Story_Title;
	public GameObject Object_Finish_Panel;

	//起始畫面
	public GameObject Object_Button_Start_DownAsset;
	public GameObject Object_Button_Start_NotDownAsset;
	public GameObject Object_Button_Start_AleadyDownAsset;

	/// <summary>
	/// Story list rows matching the requested id; only row 0 is ever read, for title, voice bundle,
	/// background number and character group.
	/// </summary>
	Dictionary<int,Dictionary<string, string>> getDB;
	/// <summary>
	/// One row per page, indexed from 0 by Story_Page, so the code relies on keys running 0 to
	/// Count-1.
	/// </summary>
	Dictionary<int,Dictionary<string, string>> getDetailDB;
	/// <summary>
	/// Index of the page on screen; it starts at 0 and StoryNext increments before drawing, so page
	/// 0 is shown only by a direct ShowStoryDetail call.
	/// </summary>
	int Story_Page;

	/// <summary>
	/// Zero means no illustration is reopened when the story closes (see CloseWin).
	/// </summary>
	int get_after_illust_id; //回到原插畫
	/// <summary>
	/// Set once the finish panel is reached or the story is closed; StoryNext, StorySkip and
	/// StoryClose do nothing after that.
	/// </summary>
	bool story_end;
	bool get_illust_first; //判斷是否觀看過插畫，用於觀看第一次插畫的顯示方式

	/// <summary>
	/// Receiver and method name that UnloadAsset sends to, then clears; set only by
	/// ShowStoryTypeMsg.
	/// </summary>
	GameObject set_target;
	string set_msg;

	/// <summary>
	/// Together with voice_check this gates the polling in Update: it polls only while
	/// voice_download is true and voice_check is false.
	/// </summary>
	bool voice_download;
	bool voice_check;
	public GameObject Panel_Voice_Check;
	public tk2dSlicedSprite Object_Voice_Check_bar;
	AssetBundleLoader AB_loader_voice;

	int now_story_id; //用來判別是否為第一章(內建了語音資料)

	//fn 故事關閉後會觸發一些東西
	public void ShowStoryTypeMsg(int item_id, int after_illust_id, GameObject a_target, string a_msg)
	{
		// These are kept across the whole story and delivered only in UnloadAsset, after the
		// bundles are released.
		set_target = a_target;
		set_msg = a_msg;
		ShowStory (item_id, after_illust_id,false);
	}

	void HideStartButton()
	{
		Object_Button_Start_DownAsset.SetActive (false);
		Object_Button_Start_NotDownAsset.SetActive (false);
		Object_Button_Start_AleadyDownAsset.SetActive (false);
	}

	public void ShowStory(int item_id, int after_illust_id, bool illust_first = false){
		msystem.Font_Reset (this.gameObject);
		Memory.Instance.VoicePlayState = false;
		// Scale 0 hides the voice download progress panel until a download starts.
		Panel_Voice_Check.transform.localScale = new Vector3(0,0,0);

		Object_Finish_Panel.SetActive(false);
		HideStartButton ();

		get_illust_first = illust_first;
		story_end = false;


		get_after_illust_id = after_illust_id;
		Story_Page = 0;

		// Drops the main BGM channel to 0.0001, near silent, while the story runs; CloseWin
		// resumes it.
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().SetVolume(Memory.Instance.MainBGM_Chanel,0.0001f,0);
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(11);

		// The story row supplies the name of the detail table (db_set) and the key that selects
		// this story's pages from it.
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_story_list", "id", item_id.ToString ());
		getDetailDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData (getDB [0]["db_set"], "key", getDB [0]["key"]);

		now_story_id = item_id; //用來判別是否為第一章(內建了語音資料)

		//確認語系
		Object_Title_title.text = getDB[0][msystem.toLocalizingExtension("name")];
		Object_Story_Title.text = getDB[0][msystem.toLocalizingExtension("name")];

		// Button display continues in VoiceAssetFileResult, which may run later if a local file
		// check is needed.
		CheckVoiceFile ();

		//achievement
		Achivement_Story (msystem.GetStoryCount());
	}

	/// <summary>
	/// Maps the story count to an exclusive upper bound and unlocks every achievement from 012 up
	/// to it. For example, a count of 50 becomes 14 and unlocks achievement012 and achievement013,
	/// while 400 or more becomes 18 and unlocks 012 to 017. Counts below 10, or between 10 and 399
	/// that are not exactly 10, 50, 100, 200 or 300, unlock nothing.
	/// </summary>
	void Achivement_Story(int count)
	{
		if (count >= 10) {
			if (count >= 400) {
				count = 18;
			} else {
				switch (count) {
				case 10:
					count = 13;
					break;
				case 50:
					count = 14;
					break;
				case 100:
					count = 15;
					break;
				case 200:
					count = 16;
					break;
				case 300:
					count = 17;
					break;
				default:
					return;
				}
			}
		} else {
			return;
		}

		//執行迴圈
		string target = "achievement";
		for (int i = 12; i < count; i++) {
			// D3 pads the index to three digits, so 12 becomes "achievement012".
			GameServies_Manager.Instance.Achivement_Unlock (string.Format (@"{0}{1:D3}", target, i));
		}
	}

	/// <summary>
	/// Decides which start buttons appear: story 1 and stories whose voice_asset is "-" go straight
	/// to the "already have it" result, and any other story waits on an asynchronous local-file
	/// check of the voice bundle.
	/// </summary>
	void CheckVoiceFile()
	{
		//查看有無中文語音
		if (now_story_id == 1) {
			VoiceAssetFileResult (true);
			Debug.Log ("now_story_id = 1");
		}else if (getDB [0]["voice_asset"] == "-")
		{
			VoiceAssetFileResult (true);
			Debug.Log ("if(getDB[0][\"voice_asset\"] == \"-\")");
		}
		else
		{
			//確認AssetBundle是否有存在
			string get_name = string.Format ("{0}.unity3d",getDB[0]["voice_asset"]);
			GetComponent<CheckLocalFile> ().CheckFile (get_name, VoiceAssetFileResult);
			Debug.Log ("Local_VoiceAssetFile check");
		}
	}

	/// <summary>
	/// True shows only the button that starts without downloading; false offers both downloading
	/// the voice bundle and skipping it. Either way the window's PlayMaker FSM then receives
	/// show_win.
	/// </summary>
	void VoiceAssetFileResult(bool arg_result)
	{
		//顯示按鈕
		if (arg_result) {
			Object_Button_Start_AleadyDownAsset.SetActive (true);
		} else {
			Object_Button_Start_DownAsset.SetActive (true);
			Object_Button_Start_NotDownAsset.SetActive (true);
		}
		GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	void StartStory_AleadyDownAsset()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		HideStartButton ();

		// Story 1 uses the voice clips held in Memory.VoiceStory01 instead of a downloaded bundle.
		if (now_story_id == 1) {
			Memory.Instance.VoiceStory = Memory.Instance.VoiceStory01;
			DownloadStoryBG ();
		} else if (getDB [0]["voice_asset"] == "-") {
			DownloadStoryBG ();
		} else {
			UpdateStart_VoiceFiles ();
		}
	}

	void StartStory_DownAsset()
	{
		// Opens a confirmation dialog with text entries 402 and 3 and passes
		// UpdateStart_VoiceFiles and CheckVoiceFile by name as its two outcomes; CheckVoiceFile
		// runs the file check again and shows the buttons again.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(402),msystem.TextLoad(3),this.gameObject,"UpdateStart_VoiceFiles","CheckVoiceFile",0);
	}

	void StartStory_NotDownAsset()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		HideStartButton ();

		DownloadStoryBG ();
	}

	/// <summary>
	/// Starts the voice download and arms the polling in Update. VoicePlayState is set true here,
	/// which later lets ShowStoryDetail play lines and lets ShowFinish stop them.
	/// </summary>
	void UpdateStart_VoiceFiles()
	{
		HideStartButton ();
		Memory.Instance.VoicePlayState = true;
		Panel_Voice_Check.transform.localScale = new Vector3(1,1,1);

		AB_loader_voice = GetComponent<AssetBundleLoader> ();
		// The list of files to fetch comes from a .cfg named after the story's voice_asset on the
		// global resource server.
		AB_loader_voice.SetUpdateListFile (Memory.Instance.serverUrl_Resource_Global,string.Format("{0}.cfg",getDB [0]["voice_asset"]) );
		AB_loader_voice.LoadAssetBundles (this.gameObject, "UpdateStart_VoiceFiles");

		voice_check = false;
		voice_download = true;
	}

	/// <summary>
	/// Restarts loading on the loader that UpdateStart_VoiceFiles stored, so that method must have
	/// run first.
	/// </summary>
	void UpdateForce_VoiceFiles()
	{
		voice_download = true;
		voice_check = false;
		AB_loader_voice.ForceLoadAssetBundles ();
	}

	/// <summary>
	/// Each frame during a download this widens the progress bar and, once the loaded count equals
	/// the total, calls LoadVoiceAsset one time; setting voice_check stops further polling.
	/// </summary>
	void Update()
	{
		if (voice_download && !voice_check) {
			if (AB_loader_voice.GetCurrentLoadingFile_Name () != null) {
				
				// The bar width is progress times 1416 plus a 20 pixel minimum, so a progress of
				// 0.5 gives 728.
				Object_Voice_Check_bar.dimensions = new Vector2 (AB_loader_voice.GetCurrentLoadingFile_Progress () * 1416 + 20, 20);

			}

			if (AB_loader_voice.GetLoadedFileNumber () == AB_loader_voice.GetTotalFileNumberToLoad ()) {
				LoadVoiceAsset ();
				voice_check = true;
			}
		}
	}

	void LoadVoiceAsset()
	{
		GetComponent<AssetBundleLoader>().MarkingBackupSkipAttr();
		// Forces the bar to full width, 1436, because the last file may finish before Update sees
		// its full progress.
		Object_Voice_Check_bar.dimensions = new Vector2 (1416+20, 20);

		GetComponent<AssetBundleLoader> ().GetSingleAssetBundle (string.Format("{0}.unity3d",getDB [0]["voice_asset"]), LoadVoiceAssetComplete);
	}

	/// <summary>
	/// Builds Memory.VoiceStory from the bundle with one clip per distinct voice name in the detail
	/// rows. The ContainsKey check keeps a name used on several pages from being added twice, which
	/// Dictionary.Add would reject.
	/// </summary>
	void LoadVoiceAssetComplete(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.VoiceStory = new Dictionary<string, AudioClip> ();
		for (int i = 0; i < getDetailDB.Count; i++) {
			if (!Memory.Instance.VoiceStory.ContainsKey (getDetailDB [i] ["voice"])) {
				Memory.Instance.VoiceStory.Add (getDetailDB [i] ["voice"], tmp_AssetBundle.LoadAsset (getDetailDB [i] ["voice"]) as AudioClip);
			}
		}
		// Stored in Memory so UnloadAsset can release it when the story ends.
		Memory.Instance.get_AssetBundle_StoryVoice = tmp_AssetBundle;

		DownloadStoryBG ();
	}

	/// <summary>
	/// Every start path passes through here, so the progress panel is hidden whether or not a
	/// download took place.
	/// </summary>
	void DownloadStoryBG()
	{
		//強制歸零
		Panel_Voice_Check.transform.localScale = new Vector3(0,0,0);

		// For example, story_bg_no "5" loads story_bg_5.unity3d, whose atlas atlas_story_bg_5
		// holds the sprite story_bg_5.
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle (string.Format("story_bg_{0}.unity3d",getDB[0]["story_bg_no"]) , LoadBGAssetComplete);
	}



	void LoadBGAssetComplete(AssetBundle tmp_AssetBundle){

		tk2dSpriteCollectionData tmp_SpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_story_bg_{0}",getDB[0]["story_bg_no"]));
		Object_Story_BG.SetSprite (tmp_SpriteCollectionData,string.Format("story_bg_{0}",getDB[0]["story_bg_no"]));
		Memory.Instance.get_AssetBundle_StoryBG = tmp_AssetBundle;

		// The character bundle follows only after the background has loaded, so StartStory runs
		// only after both are in place.
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle (string.Format("mand_group_{0}.unity3d",getDB[0]["group"]) , ShowMandrake);
	}

	void ShowMandrake(AssetBundle tmp_AssetBundle){

		// The atlas name has no underscore before the group number, unlike the bundle file name.
		tk2dSpriteCollectionData tmp_SpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_mand_group{0}",getDB[0]["group"]));
	
		// Binds all three cut-in slots to the group's atlas at index 0, so that ShowStoryDetail
		// can later switch them by sprite name.
		Object_Story_Mandrake_1.SetSprite (tmp_SpriteCollectionData,0);
		Object_Story_Mandrake_2.SetSprite (tmp_SpriteCollectionData,0);
		Object_Story_Mandrake_3.SetSprite (tmp_SpriteCollectionData,0);
		Memory.Instance.get_AssetBundle_StoryMand = tmp_AssetBundle;
		StartStory ();
	}

	void StartStory(){
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ID(3);
		GetComponent<PlayMakerFSM>().Fsm.Event("start_story");
	}
	///故事開始線
	void ShowStoryDetail(){

		if (Story_Page >= getDetailDB.Count) {
			ShowFinish ();
			story_end = true;
		} else {
			//顯示第一人物
			if (getDetailDB [Story_Page] ["cutin_image1"] != "-") {
				if (getDetailDB [Story_Page] ["cutin_fx1"] != "-"){
						

					if (getDetailDB [Story_Page] ["cutin_fx1"] == "fade_in") {
						Object_Story_Mandrake_1.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
					} else {
						Object_Story_Mandrake_1.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					}
					Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event (getDetailDB [Story_Page] ["cutin_fx1"]);
				} else {
					Object_Story_Mandrake_1.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
				}
				Object_Story_Mandrake_1.SetSprite(getDetailDB [Story_Page]["cutin_image1"]);
			} else {
				Object_Story_Mandrake_1.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
				Object_Story_Mandrake_1.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
			}

			//顯示第二人物
			if (getDetailDB [Story_Page] ["cutin_image2"] != "-") {
				if (getDetailDB [Story_Page] ["cutin_fx2"] != "-"){


					if (getDetailDB [Story_Page] ["cutin_fx2"] == "fade_in") {
						Object_Story_Mandrake_2.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
					} else {
						Object_Story_Mandrake_2.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					}
					Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event (getDetailDB [Story_Page]  ["cutin_fx2"]);
				} else {
					Object_Story_Mandrake_2.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
				}
				Object_Story_Mandrake_2.SetSprite(getDetailDB [Story_Page]["cutin_image2"]);
			} else {
				Object_Story_Mandrake_2.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
				Object_Story_Mandrake_2.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
			}

			//顯示第三人物
			if (getDetailDB [Story_Page] ["cutin_image3"] != "-") {
				if (getDetailDB [Story_Page] ["cutin_fx3"] != "-"){


					if (getDetailDB [Story_Page] ["cutin_fx3"] == "fade_in") {
						Object_Story_Mandrake_3.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
					} else {
						Object_Story_Mandrake_3.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					}
					Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event (getDetailDB [Story_Page]  ["cutin_fx3"]);
				} else {
					Object_Story_Mandrake_3.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
				}
				Object_Story_Mandrake_3.SetSprite(getDetailDB [Story_Page]["cutin_image3"]);
			} else {
				Object_Story_Mandrake_3.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
				Object_Story_Mandrake_3.GetComponent<PlayMakerFSM>().Fsm.Event ("default");
			}

			//執行對話
			Object_Story_Panel.GetComponent<PlayMakerFSM>().Fsm.Event(getDetailDB [Story_Page]["talk_target"]);

			// "[user]" in the name or text is replaced by the URL-unescaped player nickname, and
			// the two characters "/n" in the text become a real newline.
			Object_Story_Name.text = getDetailDB [Story_Page][msystem.toLocalizingExtension("name")].Replace("[user]",WWW.UnEscapeURL(Memory.Instance.user_nick)) ;

			string DB_Talk = getDetailDB [Story_Page][msystem.toLocalizingExtension("text")].Replace ("/n", System.Environment.NewLine);
			Object_Story_Talk.text = DB_Talk.Replace("[user]",WWW.UnEscapeURL(Memory.Instance.user_nick));

			//播放語音
			if (now_story_id == 1 || Memory.Instance.VoicePlayState == true) {
				if (getDB[0]["voice_asset"] != "-" && getDetailDB[Story_Page] ["voice"] != "-") {
					GameObject.Find ("soundControl").GetComponent<System_Sound> ().PlaySE_Talk (getDetailDB [Story_Page] ["voice"]);
				}
			}
		}
	}

	void StoryNext(){
		if (!story_end) {
			GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
			Story_Page++;
			ShowStoryDetail ();
		}
	}

	void ShowFinish()
	{
		// The talk sound is stopped under the same condition that allowed it to play.
		if (now_story_id == 1 || Memory.Instance.VoicePlayState == true) {
			GameObject.Find ("soundControl").GetComponent<System_Sound> ().PlaySE_TalkStop ();
		}
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_Stop();
		Object_Finish_Panel.SetActive (true);
		Object_Finish_Panel.GetComponent<PlayMakerFSM> ().Fsm.Event ("start");
	}

	void StorySkip(){
		if (!story_end) {
			GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
			// Setting the page to the count makes ShowStoryDetail take its finish branch.
			Story_Page = getDetailDB.Count;
			ShowStoryDetail ();
		}
	}

	void StoryClose(){
		if (!story_end) {
			CloseWin ();
			story_end = true;
		}
	}

	void CloseWin()
	{
		// A nonzero id reopens that illustration, passing the first-view flag stored by ShowStory.
		if (!get_after_illust_id.Equals (0)) {
			GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_DetailIllustPanel (get_after_illust_id.ToString (),get_illust_first);
		}

		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound> ().PlayBGM_ResumeMain ();
		GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");
	}

	/// <summary>
	/// Each stored bundle is unloaded with true, which in Unity also destroys the objects loaded
	/// from it. The close message is then sent at most once, because the target is cleared
	/// afterwards.
	/// </summary>
	void UnloadAsset()
	{
		if (Memory.Instance.get_AssetBundle_StoryBG != null) {
			Memory.Instance.get_AssetBundle_StoryBG.Unload (true);
		}
		if (Memory.Instance.get_AssetBundle_StoryMand != null) {
			Memory.Instance.get_AssetBundle_StoryMand.Unload (true);
		}
		if (Memory.Instance.get_AssetBundle_StoryVoice != null) {
			Memory.Instance.get_AssetBundle_StoryVoice.Unload (true);
		}
		//fn 活動結束後會呼叫一個函式
		if (set_target != null) {
			set_target.SendMessage (set_msg,SendMessageOptions.DontRequireReceiver);
			set_target = null;
		}
	}

}
