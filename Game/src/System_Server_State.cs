/*
 * Shows a downloaded image in a window, and when the window closes or the download fails, starts
 * loading the 1_update scene and shuts the game down.
 */
using UnityEngine;
using System.IO;

public class System_Server_State : MonoBehaviour {
	public GameObject load_texture_images;
	public GameObject btn_gamequit;

	public void ShowImage(string url) {
		GetComponent<WebImageDownLoader>().Load(url, this.dlg_Complete, this.dlg_Fail);
	}

	private void dlg_Fail(string arg_error) {
		CloseWin();
	}

	/// <summary>
	/// Wraps the texture in a sprite with a centred pivot, puts it on the FSM's Texture object,
	/// then fires set_texture before show_win.
	/// </summary>
	private void dlg_Complete(Texture2D arg_Texture) {
		Debug.Log("dlg_Complete");
		
        GameObject texture_obj = GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("Texture").Value;
        texture_obj.GetComponent<SpriteRenderer>().sprite = Sprite.Create(arg_Texture, new Rect(0, 0, arg_Texture.width, arg_Texture.height), new Vector2(0.5f, 0.5f));

		GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void CloseWin() {
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		Application.LoadLevelAsync("1_update");
		GameShutdown();
	}
	
	/// <summary>
	/// Android quits the app; other platforms call Application.Unload instead.
	/// </summary>
	public void GameShutdown() {
		if (Application.platform == RuntimePlatform.Android) {
			Application.Quit();
		} else {
			Application.Unload();
		}
	}
}
