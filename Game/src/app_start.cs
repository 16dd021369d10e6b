/*
 * Points the game at its servers, then runs startup as a chain of callbacks: version check, asset
 * folder lookup, bundle download, bundle load, and finally the title screen with the daily notice.
 * Each step starts the next only when its result succeeds. On failure, an alert is given this
 * object and the name of a retry method (CheckVersion, RetryUpdate or RetryBundleLoad), which
 * restarts the chain at that point. patch_url is set in Start and then used by every later step.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Controller of the update scene: points the game at its servers, runs the version gate, the
/// bundle update and load, shows the notices and then the title screen.
/// </summary>
public class app_start : MonoBehaviour {

	public GameObject TitlePanel;
	public GameObject panel_notice;

	public string IAPList = string.Empty;

	string patch_url;

	//============================================================================
	// Start
	//============================================================================
	void Start () {
		msystem.Font_Reset(gameObject);
		// The title panel stays hidden until the bundles are loaded and ShowTitle turns it on.
		TitlePanel.SetActive(false);

		// The server address is a build setting.
		string root = msystem.SettingDevLoad("ServerUrl").TrimEnd('/');
		Memory.Instance.serverUrl = root + "/game";
		Memory.Instance.serverUrl_Resource_Global = root + "/res/global";
		Memory.Instance.serverUrl_Resource_Localizing = root + "/res/local";

		// Ends with '/' so that ResultAssetsFolder can append the folder name straight onto it;
		// iPhone builds use "iOS", every other platform "Android".
		patch_url = string.Format("{0}/{1}/", Memory.Instance.serverUrl_Resource_Global,
			Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android");

		CheckVersion();
	}

	//============================================================================
	// Version gate
	//============================================================================
	void CheckVersion() {
		GetComponent<VersionChecker>().IsAvailableVersion(patch_url, msystem.SettingLoad("Version_contents"), ResultVersion);
	}

	void ResultVersion(string arg_Result) {
		Main_Control main = GameObject.Find("mainControl").GetComponent<Main_Control>();

		// Order matters: "error" retries CheckVersion, a "server_" result names a notice image to
		// show, "client_fail" sends the player to the store link, and any other result lets the
		// update go on.
		if (arg_Result == "error") {
			main.Alert_Obj(msystem.TextLoad(38), msystem.TextLoad(3), gameObject, 5, "CheckVersion");
		}
		else if (arg_Result.StartsWith("server_")) {
			main.ShowServerState(string.Format("{0}/{1}/{2}.png", Memory.Instance.serverUrl_Resource_Localizing, msystem.SettingDevLoad("NoticeResourceFolder"), arg_Result));
		}
		else if (arg_Result.Contains("client_fail")) {
			main.Alert(msystem.TextLoad(611), msystem.TextLoad(3), 2, msystem.SettingLoad("store_link"));
		}
		else {
			GetComponent<VersionChecker>().GetAssetsForderPath(patch_url, ResultAssetsFolder);
		}
	}

	//============================================================================
	// Bundle update
	//============================================================================
	void ResultAssetsFolder(string arg_Path) {
		if (arg_Path == "error") {
			// An error here goes through ResultVersion, so it gets the same alert, and its retry
			// reruns the whole version check.
			ResultVersion(arg_Path);
			return;
		}

		Memory.Instance.AssetBundlesFolder = patch_url + arg_Path;
		Memory.Instance.AssetBundlesUpdateList = msystem.SettingDevLoad("AssetBundlesUpdateList");

		AssetBundle_Downloader downloader = AssetBundle_Downloader.instance;
		downloader.Set_Paths(Application.persistentDataPath, Memory.Instance.AssetBundlesFolder, Memory.Instance.AssetBundlesUpdateList);
		downloader.Set_ProgressReceiver(ProgressBundle, ProgressUpdate, ProgressFile);
		downloader.Set_StateObserver(StateUpdate);
		downloader.Start_Update();
	}

	void ProgressUpdate(int arg_All, int arg_Now) {
		TitlePanel.GetComponent<title_main>().ShowDownloadData(arg_Now, arg_All, 613);
	}

	void ProgressBundle(float arg_Progress) {
	}

	void ProgressFile(string arg_FileName) {
		Debug.Log("app_start : downloading " + arg_FileName);
	}

	void StateUpdate(AssetBundle_Downloader.UPDATE_STATE arg_State, string arg_Msg) {
		switch (arg_State) {
		case AssetBundle_Downloader.UPDATE_STATE.Updating_Complete:
			// Bundles are loaded only once updating has completed; states not listed in this
			// switch are ignored.
			TitlePanel.GetComponent<title_main>().HideDownloadData();
			AssetBundle_Manager.instance.LoadAssetBundle_OfName(ResultBundleLoad, LocalBundleNames());
			break;
		case AssetBundle_Downloader.UPDATE_STATE.Server_Connect_Fail:
		case AssetBundle_Downloader.UPDATE_STATE.Network_unstable:
		case AssetBundle_Downloader.UPDATE_STATE.File_Exception:
		case AssetBundle_Downloader.UPDATE_STATE.XmlException:
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(612), msystem.TextLoad(3), gameObject, 5, "RetryUpdate");
			break;
		}
	}

	void RetryUpdate() {
		AssetBundle_Downloader.instance.Refresh_Update();
	}

	/// <summary>
	/// Takes the name of each file element in the local update list and strips ".unity3d", so
	/// "ui.unity3d" becomes "ui"; if the list file is missing, the array is empty.
	/// </summary>
	string[] LocalBundleNames() {
		List<string> names = new List<string>();
		string path = AssetBundle_Downloader.instance.Local_Update_Path();
		if (File.Exists(path)) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(path);
			foreach (XmlNode node in doc.SelectNodes("//file"))
				names.Add(node.Attributes.GetNamedItem("name").Value.Replace(".unity3d", string.Empty));
		}
		return names.ToArray();
	}

	void ResultBundleLoad(bool arg_IsSuccess) {
		if (!arg_IsSuccess) {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(612), msystem.TextLoad(3), gameObject, 5, "RetryBundleLoad");
			return;
		}
		ShowTitle();
	}

	void RetryBundleLoad() {
		AssetBundle_Manager.instance.LoadAssetBundle_OfName(ResultBundleLoad, LocalBundleNames());
	}

	//============================================================================
	// Notices and the title
	//============================================================================
	void ShowTitle() {
		TitlePanel.SetActive(true);

		// Year, month and day are joined without zero padding. The notice opens unless
		// "todaynotice" holds exactly this string, so it must be saved in the same format.
		string today = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		if (Load.LoadString("todaynotice") != today) {
			GameObject notice = (GameObject)Instantiate(panel_notice, new Vector3(0, 0, -50), Quaternion.identity);
			notice.GetComponent<title_notice>().ViewStart(0);
		}
	}

	// The store's price list, handed on by PurchaseResult.
	void SetIAPList(object arg_Data) {
		// A null argument is stored as an empty string; anything else is stored as its ToString
		// text.
		IAPList = arg_Data == null ? string.Empty : arg_Data.ToString();
	}
}
