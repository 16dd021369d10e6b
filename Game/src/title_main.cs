using UnityEngine;

/// <summary>
/// Title screen: the download display that the update and the game-start chain report to, and the login button.
/// </summary>
public class title_main : MonoBehaviour {

	public GameObject obj_DownloadData;
	public UILabel label_DownloadData;
	public UISlider gauge_DownloadData;
	public GameObject panel_account_main;

	public void ShowDownloadData(int arg_Now, int arg_All, int arg_TextID) {
		obj_DownloadData.SetActive(true);
		label_DownloadData.text = string.Format("{0} ({1}/{2})", msystem.TextLoad(arg_TextID), arg_Now, arg_All);
		gauge_DownloadData.value = arg_All > 0 ? (float)arg_Now / arg_All : 0f;
	}

	public void HideDownloadData() {
		obj_DownloadData.SetActive(false);
	}

	// The login button: an existing account signs in through the login window.
	void Click_Login() {
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		GameObject window = (GameObject)Instantiate(panel_account_main, new Vector3(0f, 0f, 50f), Quaternion.identity);
		window.GetComponent<Account_Main>().ShowWindow("title");
	}
}
