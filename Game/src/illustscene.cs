/*
 * Shows the detail window for one illustration. IllustViewStart looks up the illustration's record
 * by id, fills the text labels, and then either downloads the voice asset bundles or goes straight
 * to loading the picture. Update polls the voice download progress. When every file is loaded, the
 * clip is taken from its bundle and ReloadTexture runs, so when a voice exists the picture is
 * requested after the clip. ReloadTexture compares the record's version with the saved one to
 * choose between the cache and a fresh download. Its callbacks set the sprite and fire PlayMaker
 * events that open the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class illustscene : MonoBehaviour 
{
	public UILabel info_text1;
	public UILabel info_text2;

	public GameObject VoiceActor;
	public UILabel VoiceActorName;

	/// <summary>
	/// Record lookup result set in IllustViewStart. Every method reads only entry 0, so
	/// IllustViewStart must run before ReloadTexture or any voice loading step.
	/// </summary>
	Dictionary<int, Dictionary<string, string>> getDB;

	bool ui_state;

	private string m_str_FileName;
	private string m_str_UpdateListConfingPath;

	/// <summary>
	/// Stays null when the record has no voice, so VoicePlayNow then plays nothing.
	/// </summary>
	AudioClip voice_clip;
	
	private bool first_open;

	public SpriteRenderer Sprite_illust;
	public GameObject Panel_Voice_Check;
	public tk2dSlicedSprite Object_Voice_Check_bar;

	public void IllustViewStart(string illust_id, bool fopen)
    {
		msystem.Font_Reset(this.gameObject);
		first_open = fopen;
		ui_state = false;
        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2","id",illust_id);

		// Codes 1, 2 and 3 in info2 are replaced with localized text, written back into the
		// record; any other value is shown as stored.
		if(getDB[0]["info2"]=="1")
		{
			getDB[0]["info2"] = msystem.TextLoad(174);
		}
		else if(getDB[0]["info2"]=="2")
		{
			getDB[0]["info2"] = msystem.TextLoad(175);
		}
		else if(getDB[0]["info2"]=="3")
		{
			getDB[0]["info2"] = msystem.TextLoad(392);
		}
		
		// The data stores line breaks as the two characters "/n", which are replaced with real
		// newlines. info1 is read under its localized key.
		info_text1.text = getDB[0][msystem.toLocalizingExtension("info1")].Replace("/n",System.Environment.NewLine);
		info_text2.text = getDB[0]["info2"].Replace("/n",System.Environment.NewLine)+System.Environment.NewLine+string.Format(msystem.TextLoad(146),getDB[0]["artist"]);

        // A voice_detail of "-" means no voice, so the picture loads at once; otherwise the
        // picture waits until Update sees the voice files loaded.
        if (getDB[0]["voice_detail"] != "-")
        {
			VoiceActorName.text = getDB[0]["voice_actor"];
            UpdateStart_VoiceFiles();
          }
        else
        {
            VoiceActor.gameObject.SetActive(false);
            ReloadTexture();
        }
		

		// Achievements are checked only when the window is opened with fopen set.
		if(first_open)
		{
			Debug.Log("IllustViewStart : Success?");
			int count = msystem.GetIllustHaveCount();
			Achivement_Illust(count);
		}
	}

	/// <summary>
	/// Maps the owned count to an exclusive upper bound and unlocks each achievement numbered from
	/// 7 up to it. Counts other than 5, 10, 20, 50, or 100 and above return without unlocking
	/// anything. For example, 20 becomes 10, which unlocks achievement007, 008 and 009, while 150
	/// becomes 12 and unlocks 007 through 011.
	/// </summary>
	void Achivement_Illust(int count)
	{
		if(count>=100)
		{
			count=12;
		}
		else
		{
			switch(count)
			{
				case 5:
					count = 8;
				break;
				case 10:
					count = 9;
				break;
				case 20:
					count = 10;
				break;
				case 50:
					count = 11;
				break;
				default:
				return;	
			}
		}

		string achi = "achievement";

		for(int i=7;i<count;i++)
		{
			// {1:D3} pads the number to three digits, so 7 gives achievement007.
			GameServies_Manager.Instance.Achivement_Unlock(string.Format("{0}{1:D3}", achi, i));
		}
	}

	void Illust_ReDownload()
	{
		// The confirm dialog calls ReDownConfirm or ReDownCancel on this object by name; cancel
		// does nothing.
		GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(317),msystem.TextLoad(3),this.gameObject,"ReDownConfirm","ReDownCancel",0);
	}

	void ReDownConfirm()
	{
		ReloadTexture();
	}
	void ReDownCancel()
	{
	}

	// Illust Texture Loading
	public void ReloadTexture()
	{
		// Illust Download Setting
		string text_cachepath = string.Format("file://{0}/{1}.png",Application.persistentDataPath,getDB[0]["file_name"]);
		// The RKey query holds a random number from 0 to 99999, so each request URL differs.
		string text_downloadpath = string.Format("{0}/Illust/{1}.png?RKey={2}",Memory.Instance.serverUrl_Resource_Global,getDB[0]["file_name"],Random.Range(0,100000));
		string file_name = string.Format("{0}.png",getDB[0]["file_name"]);

		// Received Action 1 : Download
		// Received Action 2 : Load

		// 1. Ver check <- json ver, now ver
		if(getDB[0]["ver"]==Load.LoadString(string.Format("DOWNLOADILLUSTVER{0}",getDB[0]["id"])))
		{
			// A saved version equal to the record's version means the file on disk is current, so
			// it is loaded from the cache.
			GetComponent<WebImageDownLoader>().Load_Cache(file_name,text_cachepath,text_downloadpath,new WebImageDownLoader.delegate_RecProc(this.dlg_ReloadTexture),new WebImageDownLoader.delegate_Fail(this.dlg_Fail));
		}
		else
		{
			// Otherwise the file is downloaded and saved, and the new-download callback records
			// the version.
			GetComponent<WebImageDownLoader>().LoadToSave(file_name,text_cachepath,text_downloadpath,new WebImageDownLoader.delegate_RecProc(this.dlg_ReloadTexture_NewDownload),new WebImageDownLoader.delegate_Fail(this.dlg_Fail));
		}
	}

	/// <summary>
	/// Any load failure shows an alert and destroys this whole window object.
	/// </summary>
	void dlg_Fail(string arg_error)
	{
		// Alert
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38),msystem.TextLoad(3),0,string.Empty);

		// Destroy
		Destroy(this.gameObject);
	}

    /// <summary>
    /// The cached picture goes to the SpriteRenderer on the GameObject held in the FSM variable
    /// Texture, then show_win opens the window.
    /// </summary>
    void dlg_ReloadTexture(Texture2D arg_Texture)
    {
		// Sound
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);

		// Sprite Reset
		GetComponent<PlayMakerFSM>().FsmVariables.GetFsmGameObject("Texture").Value.GetComponent<SpriteRenderer>().sprite = msystem.toSprite(arg_Texture);

		// Open
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	void dlg_ReloadTexture_NewDownload(Texture2D arg_Texture)
	{
		// The version is saved only in this success path, so after a failed download the versions
		// still differ and the next open downloads again.
		Save.SaveString(string.Format("DOWNLOADILLUSTVER{0}",getDB[0]["id"]),getDB[0]["ver"]);

		// Sound
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);

		// Sprite Reset
		Sprite_illust.sprite = msystem.toSprite(arg_Texture);

		// Open
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void VoicePlay()
	{
		if(first_open) // 처음 연거라면 자동으로 재생해준다
		{
			VoicePlayNow();
		}
	}

	void VoicePlayNow()
	{
		if(voice_clip) // voice_clip 성우 정보가 있을때
		{
			// PlayClip returns a handle, which is used to apply the stored voice volume to this
			// clip.
			int handle = SoundManager.GetSingleton().PlayClip(voice_clip , false, 0);
			SoundManager.GetSingleton().SetVolume(handle, Memory.Instance.VolumeVOICE);
		}
	}

	void CloseWin()
	{
		// Sound
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		
		// Voice Asset Unload
		if(Memory.Instance.get_AssetBundle_VoiceDetail!=null)
		{
			// Unload(true) also frees assets loaded from the bundle, including voice_clip.
			Memory.Instance.get_AssetBundle_VoiceDetail.Unload(true);
		}

		// Close
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	// 캡처 관련
	void takeIllust()
	{
        // The permission result arrives later in Result_Check_Permission.
        AndroidNative_Manager.Instance.Check_Permission("android.permission.WRITE_EXTERNAL_STORAGE", Result_Check_Permission);
	}

    // 메니져로부터 리턴값 받는 곳
    public void Result_Check_Permission(bool granted, AndroidNative_Manager.PERMISSION_RESULT state)
    {
        // A denied permission only shows an alert; the screenshot event is not sent.
        if (granted == false)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(594), msystem.TextLoad(3), 0, string.Empty);
            return;
        }

        // OKAY
        GetComponent<PlayMakerFSM>().Fsm.Event("screenshot");
    }

	void showInterface()
	{
		// Sound
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);

		// ui_state records whether ui_on or ui_off was sent last, and IllustViewStart resets it to
		// false.
		if(!ui_state)
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("ui_on");
			ui_state = true;
		}
		else
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("ui_off");
			ui_state = false;
		}
	}

	void ScreenSave()
	{
		// Sound
		GetComponent<PlayMakerFSM>().Fsm.Event("save_ok");
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(3);
	
		// ScreenShot
		Capture();
	}

	void Capture()
	{
		int maxSize = 1024;
		SA.Foundation.Utility.SA_ScreenUtil.TakeScreenshot(maxSize, (screenshot) => {
			// The captured picture (screenshot) will be returned as Texture2D instance
			// after this invoked.
			SA.Android.Gallery.AN_Gallery.SaveImageToGallery(screenshot, "ExampleScreenshot", (result) => {
				// A failed gallery save is only logged; saveok is fired only after a successful
				// save.
				if (result.IsFailed) {
					Debug.Log("Filed:  " + result.Error.Message);
					return;
				}

				GetComponent<PlayMakerFSM>().Fsm.Event("saveok");

				Debug.Log("Screenshot has been saved to:  " + result.Path);
			});
		});
	}

	/// <summary>
	/// With numbering, a yyyy_MM_dd_hh_mm_ss_ timestamp is prefixed to the name. Without it,
	/// m_str_FileName keeps whatever value it already held. The saved file is then handed to the
	/// coroutine named WaitCapture.
	/// </summary>
	public void CaptureScreenShot (string arg_FileName, bool arg_Numbering) 
	{
		// FileName
		if(arg_Numbering)
		{
			m_str_FileName = System.DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss_") + arg_FileName;
		}

		// Capture
		ScreenCapture.CaptureScreenshot (m_str_FileName);

		// MediaStore
		StartCoroutine ("WaitCapture");
	}

    private void Awake()
    {
		// The voice progress panel starts hidden by scaling it to zero; UpdateStart_VoiceFiles
		// shows it and LoadVoiceAsset hides it again.
		this.Panel_Voice_Check.transform.localScale = new Vector3(0f, 0f, 0f);
	}

    private void UpdateStart_VoiceFiles()
    {
        this.Panel_Voice_Check.transform.localScale = new Vector3(1f, 1f, 1f);

        // 추가 다운로드 리스트, 로딩 구조 변경을 위해 각각의 할 일을 각각의 함수에서 처리하도록 수정
        // 원격 다운로드할 파일 목록 설정
        this.AB_loader_voice = base.GetComponent<AssetBundleLoader>();
        // The update list file is named after voice_detail plus .cfg on the resource server.
        this.AB_loader_voice.SetUpdateListFile(Memory.Instance.serverUrl_Resource_Global, string.Format("{0}.cfg", this.getDB[0]["voice_detail"]));

        // 동기화 완료 체크하기
        this.AB_loader_voice.LoadAssetBundles(gameObject, "UpdateStart_VoiceFiles");

        // 다운로드를 실행했으면 체크 명령 내림
        voice_download = true;
    }

    // 이름의 변형이 큰 이유는 적합한 이름을 찾지 못했기 때문,,,
    // 다운로드 했는지
    bool voice_download;
    // 다운로드 체크 완료 했는지
    bool voice_check;
    // 현재 에셋 번들 로더가 로딩하는 에셋번들의 종류
    private AssetBundleLoader AB_loader_voice;

    // Update is called once per frame
    private void Update()
    {
        // 에셋번들 다운로드가 어느 정도 진행됐는지
        if (voice_download && voice_check == false)
        {
            // Bar width is progress times 1416 plus 20, at a height of 20, so progress 0.5 gives a
            // width of 728.
            if (AB_loader_voice.GetCurrentLoadingFile_Name() != null)
                Object_Voice_Check_bar.dimensions = new Vector2(AB_loader_voice.GetCurrentLoadingFile_Progress() * 1416f + 20f, 20f);

            // 체크 끝내기
            if (AB_loader_voice.GetLoadedFileNumber() == AB_loader_voice.GetTotalFileNumberToLoad())
            {
                // Setting voice_check stops Update from calling LoadVoiceAsset again.
                LoadVoiceAsset();
                voice_check = true;
            }
        }
    }

    private void LoadVoiceAsset()
    {
        this.Panel_Voice_Check.transform.localScale = new Vector3(0f, 0f, 0f);
        // The bundle name is voice_detail plus .unity3d.
        base.GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("{0}.unity3d", this.getDB[0]["voice_detail"]), LoadVoiceAssetComplete);
    }

    private void LoadVoiceAssetComplete(AssetBundle tmp_AssetBundle)
    {
        // Voice_Clip
        voice_clip = tmp_AssetBundle.LoadAsset(getDB[0]["voice_detail"]) as AudioClip;

        // for Unload
        Memory.Instance.get_AssetBundle_VoiceDetail = tmp_AssetBundle;

        base.GetComponent<AssetBundleLoader>().MarkingBackupSkipAttr();

        // Next Step...
        ReloadTexture();
    }
}
