/*
 * Builds the unlock dialog for one garden pot and hands the chosen price back to whoever opened
 * it. ShowWin reads the pot's settings by id. It picks the unlock price when there is no
 * illustration requirement or the requirement is met, and the direct buy price otherwise. It shows
 * the matching button and stores the price type and value in Set_Price. Both buttons open the same
 * confirm dialog. Confirming sends Set_Price to the object and message given to ShowWin, then
 * closes the window through the PlayMaker FSM.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_Pot_Open : MonoBehaviour {

	public tk2dBaseSprite buy_now_price_icon;
	public tk2dTextMesh buy_now_price_label;
	public tk2dBaseSprite buy_unlock_price_icon;
	public tk2dTextMesh buy_unlock_price_label;
	public UILabel label_title;
	public UILabel label_condition;
	public GameObject button_buy_coin;
	public GameObject button_buy_star;

	/// <summary>
	/// Receiver and message name that ShowWin saves for ConfirmedItem; they stay null until ShowWin
	/// has run.
	/// </summary>
	private GameObject get_send_obj;
	private string get_send_msg;

	/// <summary>
	/// Holds the keys "type" and "price" as raw setting strings; ShowWin fills it and ConfirmedItem
	/// passes it as the SendMessage argument.
	/// </summary>
	private Dictionary<string,string> Set_Price = new Dictionary<string, string> ();
	
	public void ShowWin(string pot_id, GameObject send_obj, string send_msg)
	{
		msystem.Font_Reset (this.gameObject);

		get_send_obj = send_obj;
		get_send_msg = send_msg;

		// The minimum illustration count comes from a setting named after the pot, e.g.
		// pot3_unlock_condition_1 for pot_id "3".
		int MinIllustCount = msystem.SettingLoad(string.Format("pot{0}_unlock_condition_1", pot_id)).ToInt();
		
		label_title.text = string.Format(msystem.TextLoad(48),pot_id);
		label_condition.text = string.Format(msystem.TextLoad(275),MinIllustCount);

		// A zero requirement and a met requirement take the same path; only an unmet nonzero
		// requirement switches to the buy price and the star button.
		if(MinIllustCount == 0)
		{
			//조건이 0인경우
			buy_unlock_price_icon.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id))));
			buy_unlock_price_label.text = msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id));
			button_buy_coin.SetActive(true);
			button_buy_star.SetActive(false);
			
			Set_Price.Add("type",msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id)));
			Set_Price.Add("price",msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id)));
		}
		else if(msystem.GetIllustHaveCount() >= MinIllustCount)
		{
			//보유한 딸기도감 갯수 가 조건보다 크거나 같을때
			buy_unlock_price_icon.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id))));
			buy_unlock_price_label.text = msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id));
			button_buy_coin.SetActive(true);
			button_buy_star.SetActive(false);
			
			Set_Price.Add("type",msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id)));
			Set_Price.Add("price",msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id)));
		}
		else
		{
			//조건이 0이 아니고 보유한 딸기도감 갯수 가 조건보다 작을때
			buy_now_price_icon.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_buy_price_type", pot_id))));
			buy_now_price_label.text = msystem.SettingLoad(string.Format("pot{0}_buy_price_value", pot_id));
			button_buy_coin.SetActive(false);
			button_buy_star.SetActive(true);
			
			Set_Price.Add("type",msystem.SettingLoad(string.Format("pot{0}_buy_price_type", pot_id)));
			Set_Price.Add("price",msystem.SettingLoad(string.Format("pot{0}_buy_price_value", pot_id)));
		}
		
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

	}

	private void OpenCoin()
	{
		GameObject.Find ("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(325),msystem.TextLoad(3),this.gameObject,"ConfirmedItem","CanceledItem", 0);
	}

	private void OpenStar()
	{
		// Identical to OpenCoin; which price gets sent was already fixed by ShowWin.
		GameObject.Find ("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(325),msystem.TextLoad(3),this.gameObject,"ConfirmedItem","CanceledItem", 0);
	}

	private void ConfirmedItem()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		// DontRequireReceiver stops Unity from logging an error when the target has no method with
		// that name.
		get_send_obj.SendMessage(get_send_msg,Set_Price, SendMessageOptions.DontRequireReceiver);

		CloseWin ();


	}

	private void CloseWin()
	{
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton() {
		Memory.Instance.BackButton = false;
	}
}
