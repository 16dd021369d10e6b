using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirm dialog made by Main_Control (Confirm, CompConfirm, ConfirmMoney, ConfirmTypeTowBtn,
/// GameExit). Its buttons send the chosen method name to the target object and close the dialog;
/// the back key (CloseWin) counts as cancel. The money dialog hands its price list on.
/// </summary>
public class System_Confirm : MonoBehaviour
{
	public GameObject Label_Content;
	public GameObject Label_Btn;
	public GameObject Label_Btn2;		// second button of the two-button dialog
	public GameObject Btn_Cancel;		// hidden by ShowWin2
	public GameObject Price_Icon;		// money dialog: tk2dBaseSprite of the currency
	public GameObject Price_Value;		// money dialog: UILabel of the amount

	GameObject GetSendObject;
	string msg_confirm;
	string msg_confirm2;
	string msg_cancel;
	List<string> set_price;
	bool is_closed;

	void Start()
	{
		msystem.Font_Reset(this.gameObject);
	}

	//============================================================================
	// Show
	//============================================================================
	public void ShowWin(string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel = null)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
		ViewWin(caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	// One answer only (the caller passes the same name for both).
	public void ShowWin2(string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
		if (Btn_Cancel != null)
			Btn_Cancel.SetActive(false);
		ViewWin(caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	/// <summary>
	/// price: [0] price type (currency), [1] amount. The confirm message gets the list as its
	/// argument.
	/// </summary>
	public void ShowMoneyWin(List<string> price, string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
		set_price = price;
		Price_Icon.GetComponent<tk2dBaseSprite>().SetSprite(msystem.GetIconFromPriceType(price[0]));
		Price_Value.GetComponent<UILabel>().text = price[1];
		ViewWin(caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	public void ShowWinTypeTowBtn(string caption, string btn_str1, string btn_str2, GameObject send_obj, string m_name_confirm1, string m_name_confirm2, string m_name_cancel)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(0);
		msg_confirm2 = m_name_confirm2;
		Label_Btn2.GetComponent<UILabel>().text = btn_str2;
		ViewWin(caption, btn_str1, send_obj, m_name_confirm1, m_name_cancel);
	}

	void ViewWin(string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel)
	{
		GetSendObject = send_obj;
		msg_confirm = m_name_confirm;
		msg_cancel = m_name_cancel;

		Label_Content.GetComponent<UILabel>().text = caption;
		Label_Btn.GetComponent<UILabel>().text = btn_str;

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	//============================================================================
	// Buttons
	//============================================================================
	void ConfirmYes()
	{
		Answer(msg_confirm, 2, set_price);
	}

	void ConfirmYes2()
	{
		Answer(msg_confirm2, 2, null);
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

	void Answer(string method_name, int se_id, object arg)
	{
		Close(this, ref is_closed, GetSendObject, method_name, se_id, arg);
	}

	// Closes a dialog once (also System_InputWindow) and sends the answer to its target object.
	public static void Close(MonoBehaviour win, ref bool is_closed, GameObject send_obj, string method_name, int se_id, object arg)
	{
		if (is_closed)
			return;
		is_closed = true;

		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(se_id);
		win.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		Memory.Instance.BackButton = false;
		Destroy(win.gameObject);

		if (send_obj != null && !string.IsNullOrEmpty(method_name))
		{
			if (arg != null)
				send_obj.SendMessage(method_name, arg, SendMessageOptions.DontRequireReceiver);
			else
				send_obj.SendMessage(method_name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
