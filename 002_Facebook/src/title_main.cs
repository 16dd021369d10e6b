using UnityEngine;

/// <summary>
/// Title screen: the download display that the update and the game-start chain report to.
/// </summary>
public class title_main : MonoBehaviour {

	public GameObject obj_DownloadData;
	public UILabel label_DownloadData;
	public UISlider gauge_DownloadData;

	public void ShowDownloadData(int arg_Now, int arg_All, int arg_TextID) {
		obj_DownloadData.SetActive(true);
		label_DownloadData.text = string.Format("{0} ({1}/{2})", msystem.TextLoad(arg_TextID), arg_Now, arg_All);
		gauge_DownloadData.value = arg_All > 0 ? (float)arg_Now / arg_All : 0f;
	}

	public void HideDownloadData() {
		obj_DownloadData.SetActive(false);
	}
}
