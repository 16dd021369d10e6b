using UnityEngine;

/// <summary>
/// Text-input dialog made by Main_Control.InputWin. Its confirm button sends the typed text to the
/// target object under the confirm name; cancel (or the back key) sends the cancel name.
/// </summary>
public class System_InputWindow : MonoBehaviour
{
	public GameObject Label_Title;
	public GameObject Label_Content;
	public GameObject Label_Btn;
	public UIInput Input_Text;

	GameObject GetSendObject;
	string msg_confirm;
	string msg_cancel;
	bool is_closed;

	void Start()
	{
		msystem.Font_Reset(this.gameObject);
	}

	public void ShowInputWin(string title, string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);

		GetSendObject = send_obj;
		msg_confirm = m_name_confirm;
		msg_cancel = m_name_cancel;

		Label_Title.GetComponent<UILabel>().text = title;
		Label_Content.GetComponent<UILabel>().text = caption;
		Label_Btn.GetComponent<UILabel>().text = btn_str;
		Input_Text.value = string.Empty;

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void ConfirmYes()
	{
		Answer(msg_confirm, 2, Input_Text.value);
	}

	void ConfirmNo()
	{
		Answer(msg_cancel, 1, null);
	}

	// The back key.
	public void CloseWin()
	{
		Answer(msg_cancel, 1, null);
	}

	void Answer(string method_name, int se_id, string text)
	{
		System_Confirm.Close(this, ref is_closed, GetSendObject, method_name, se_id, text);
	}
}
