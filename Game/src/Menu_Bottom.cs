/*
 * Runs the bottom menu bar. Start marks "menu1" as the current screen, requests the share-media
 * list, caches the main camera and starts a content version check. A button tap goes through
 * ShowMainMenu to ChangeScreen. ChangeScreen repeats the version check, hides effects, closes
 * windows and unloads asset bundles, then opens the chosen screen and stores its key in
 * Memory.Instance.SetMenu, which Menu_Top reads. A version "error" retries 0.1 seconds later. A
 * "content_fail" shows an alert whose confirm clears the session and loads "1_update".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu_Bottom : MonoBehaviour
{
	private GameObject MainCamera;

	private void Start()
	{
		// Set before any tap, so a tap on "menu1" while on the home screen is ignored by
		// ShowMainMenu.
		Memory.Instance.SetMenu = "menu1";
		GetComponent<VersionChecker>().GetShareMedia_List(Memory.Instance.serverUrl_Resource_Global);
		MainCamera = Camera.main.gameObject;
		CheckContentVersion();
	}

	private void CheckContentVersion()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The iPhone player uses the "/iOS/" folder and every other platform uses "/Android/".
			// The stored "Version_contents" setting is passed as the local version.
			GetComponent<VersionChecker>().IsAvailableConVersion(string.Format("{0}/iOS/", Memory.Instance.serverUrl_Resource_Global), msystem.SettingLoad("Version_contents"), CheckVersionEnd);
		}
		else
		{
			GetComponent<VersionChecker>().IsAvailableConVersion(string.Format("{0}/Android/", Memory.Instance.serverUrl_Resource_Global), msystem.SettingLoad("Version_contents"), CheckVersionEnd);
		}
	}

	private void CheckVersionEnd(string stat)
	{
		// The checks run in order, so a status containing both words counts as an error and is
		// retried. Any other status is ignored.
		if (stat.Contains("error"))
		{
			// Invoke is called by name, so renaming CheckContentVersion would silently stop the
			// retry.
			Invoke("CheckContentVersion", 0.1f);
		}
		else if (stat.Contains("content_fail"))
		{
			Debug.Log("CheckVersionEnd : " + stat);
			// The alert calls back by name on this gameObject, which is why
			// CheckVersionEnd_Confirm is public.
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(260), msystem.TextLoad(3), base.gameObject, 5, "CheckVersionEnd_Confirm");
		}
	}

	public void CheckVersionEnd_Confirm()
	{
		// Bundles are unloaded and the session fields cleared before the update scene loads.
		GameObject.Find("sceneControl").GetComponent<assetbundleControl>().DestroyAssetBundle();
		Debug.Log("CheckVersionEnd_Confirm");
		Memory.Instance.userid = null;
		Memory.Instance.userkey = null;
		Memory.Instance.user_nick = null;
		Memory.Instance.Account = 0;
		SceneManager.LoadScene("1_update");
	}

	private void TestMove()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(260), msystem.TextLoad(3), 1, "1_update");
	}

	private void TouchedBtn(GameObject arg_Btn)
	{
		// The button's GameObject name is the menu key, so it must match a case label in
		// ChangeScreen such as "menu3".
		ShowMainMenu(arg_Btn.name);
	}

	public void ShowMainMenu(string menu, bool direct = false)
	{
		// If the current screen is menu3, ShowMainMenu("menu3") does nothing, while
		// ShowMainMenu("menu3", true) rebuilds it.
		if (direct)
		{
			ChangeScreen(menu);
		}
		else if (menu != Memory.Instance.SetMenu)
		{
			ChangeScreen(menu);
		}
	}

	public void MainScreen_In()
	{
		// MainCamera is only assigned in Start, so calling this earlier throws a
		// NullReferenceException.
		MainCamera.GetComponent<PlayMakerFSM>().Fsm.Event("screen_in");
	}

	public void MainScreen_Out()
	{
		MainCamera.GetComponent<PlayMakerFSM>().Fsm.Event("screen_out");
	}

	private void ChangeScreen(string menu)
	{
		Debug.Log("ChangeScreen : " + menu);
		// SetMenu still holds the previous screen here, so this restores the main BGM when leaving
		// menu4.
		if (Memory.Instance.SetMenu == "menu4")
		{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
		}
		msystem.LoadUUID();
		CheckContentVersion();
		GameObject[] mandrakeFxObjects = GameObject.FindGameObjectsWithTag("mandrakeFx");
		foreach (GameObject fxObject in mandrakeFxObjects)
		{
			fxObject.SetActive(false);
		}
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		sceneControl sceneCtrl = GameObject.Find("sceneControl").GetComponent<sceneControl>();
		assetbundleControl bundleCtrl = GameObject.Find("sceneControl").GetComponent<assetbundleControl>();
		// Windows are closed and bundles unloaded for every key, including "exit" and unknown
		// names, before the switch.
		sceneCtrl.CloseAllWin();
		bundleCtrl.GetComponent<assetbundleControl>().DestroyAssetBundle();
		switch (menu)
		{
		case "menu1":
			MainScreen_In();
			sceneCtrl.CheckMandrakeCount();
			bundleCtrl.SetAssetBundleFx();
			sceneCtrl.CheckDayNight();
			sceneCtrl.CheckGardenTamhum();
			GameObject.Find("main_top").GetComponent<Menu_Top>().MainCheckMail();
			break;
		case "menu2":
			bundleCtrl.SetAssetBundleFx();
			MainScreen_Out();
			sceneCtrl.Open_Combine_Main();
			break;
		case "menu3":
			MainScreen_Out();
			sceneCtrl.Open_Tamhum_Main();
			break;
		case "menu4":
			MainScreen_Out();
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlayBGM_Main(1);
			sceneCtrl.Open_House_Main();
			break;
		case "menu5":
			MainScreen_Out();
			bundleCtrl.SetAssetBundleFriendIllust();
			// The tutorial shows until GetTutorialEnd saves 1 under "TUTO_ID_19".
			if ((int)Storage.Load("TUTO_ID_19", 0) == 0)
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().Tutorial(19, base.gameObject, "GetTutorialEnd", 30);
			}
			break;
		case "menu6":
			MainScreen_Out();
			sceneCtrl.Open_Menu_Panel();
			if ((int)Storage.Load("TUTO_ID_18", 0) == 0)
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().Tutorial(18, base.gameObject, "GetTutorialEnd", 30);
			}
			break;
		case "menu7":
			sceneCtrl.Open_CollectionReward_Panel("1");
			break;
		case "title":
			Memory.Instance.userid = null;
			Memory.Instance.userkey = null;
			Memory.Instance.user_nick = null;
			Memory.Instance.Account = 0;
			// The load is async, so the lines after the switch still run and SetMenu becomes
			// "title".
			Application.LoadLevelAsync("1_update");
			break;
		case "exit":
			Application.Quit();
			break;
		}
		// Stored after the switch, so the menu4 check on the next call sees this screen as the
		// previous one, and MailBtnShow reads the new value.
		Memory.Instance.SetMenu = menu;
		GameObject.Find("main_top").gameObject.GetComponent<Menu_Top>().MailBtnShow();
	}

	private void GetTutorialEnd(int tuto_id)
	{
		// For example, tuto_id 18 gives the key "TUTO_ID_18", which ChangeScreen checks.
		Storage.Save($"TUTO_ID_{tuto_id}", 1);
	}
}
