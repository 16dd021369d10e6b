/*
 * Runs a paged tutorial dialog. ShowWindow finds the tutorial's row by id, loads the detail rows
 * that share its key as pages, shows page 0 and fires show_win. Each CloseWin turns a page through
 * DetailNext. After the last page, Tutorail_End posts the tip, sends the tutorial id to the stored
 * object and method, and fires close_win. A "-" value in a detail column marks that item as
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Main : MonoBehaviour {

	/// <summary>
	/// Detail rows for the current tutorial, read by page index from 0 to Count-1.
	/// </summary>
	private Dictionary<int, Dictionary<string, string> > getDB = new Dictionary<int, Dictionary<string, string> >();
	public UILabel label_text;
	public UILabel label_name;
	public tk2dBaseSprite obj_chara_sprite;
	public GameObject btn_close;
	
	private GameObject get_send_obj;
	private string get_send_msg;
	
	private string now_tutorial_id;
	private int now_page;
	private int set_tuto_id;
	private string set_tip_msg;
	
	public void ShowWindow(int tuto_id, GameObject send_obj, string send_msg, int z_depth)
	{
		msystem.Font_Reset (gameObject);
		Set_Backkey();
		GetComponent<UIPanel>().depth = z_depth;
		
		get_send_obj = send_obj;
		get_send_msg = send_msg;
		
		now_page = 0;
		
		Dictionary<int, Dictionary<string, string> > get_tutorial_list = 
			OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_list", "id", tuto_id.ToString());
			
			set_tuto_id = tuto_id;
		
		// Only the key of the first matching list row is used.
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_detail", "key", get_tutorial_list[0]["key"]);
		
		ViewDetail();
		
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	private void CloseWin()
	{
		DetailNext();
	}
	
	private void Set_Backkey()
	{
		android_backkey.Set_Layer(gameObject);
		ResetBackbutton();
	}
	
	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
	
	private void ViewDetail()
	{
		if(getDB[now_page]["cutin_image"] == "-")
		{
			// Zero scale hides the portrait while the object stays active.
			obj_chara_sprite.transform.localScale = new Vector3(0, 0, 0);
		}
		else
		{
			obj_chara_sprite.transform.localScale = new Vector3(1, 1, 1);
			obj_chara_sprite.SetSprite(getDB[now_page]["cutin_image"]);
		}
		
		if(getDB[now_page]["cutin_fx"] != "-")
		{
			obj_chara_sprite.GetComponent<PlayMakerFSM>().Fsm.Event(getDB[now_page]["cutin_fx"]);
		}
		else
		{
			obj_chara_sprite.GetComponent<PlayMakerFSM>().Fsm.Event("default");
		}
		
		label_name.text = getDB[now_page][msystem.toLocalizingExtension("name")];
		label_text.text = getDB[now_page][msystem.toLocalizingExtension("text")].Replace("/n", System.Environment.NewLine);
		// This is overwritten on every page, so the tip shown at the end is the last page's.
		set_tip_msg = getDB[now_page][msystem.toLocalizingExtension("tip")].Replace("/n", System.Environment.NewLine);
		
		if(getDB[now_page]["voice"] != "-")
		{
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_Tutorial(getDB[now_page]["voice"]);
		}
	}
	
	private void DetailNext()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// With 3 pages, now_page 0 and 1 advance, and at 2 the tutorial ends.
		if (getDB.Count - 1 > now_page) 
		{
			now_page ++;
			
			ViewDetail();
			// Re-registers the back-key layer and clears BackButton 0.1 s after each page turn.
			Invoke("Set_Backkey", 0.1f);
		}
		else
		{
			Tutorail_End();
		}
	}
	
	private void Tutorail_End()
	{
		btn_close.SetActive(false);
		
		if(set_tip_msg != "-")
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().Notifi(set_tip_msg, 30);
		}
		
		get_send_obj.SendMessage(get_send_msg, set_tuto_id, SendMessageOptions.DontRequireReceiver);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
}
