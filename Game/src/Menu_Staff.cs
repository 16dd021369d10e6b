using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
/// <summary>
///     Menu staff.
/// </summary>
public class Menu_Staff : MonoBehaviour {
    /// <summary>
    ///     The object text.
    /// </summary>
    public GameObject 			Object_Text;
	
	/// <summary>
	///     Start this instance.
	/// </summary>
	private void Start () 
	{
		// Font reset.
		msystem.Font_Reset(this.gameObject);
		// Get data.
		Dictionary<int, Dictionary<string, string>> get_db_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_staff", "get", "1");
		string get_text = null;
		// Reads rows keyed 0 to Count-1, so the data must be keyed contiguously from zero. A "-"
		// row becomes a blank line; other rows are wrapped in an NGUI colour tag.
		for (int i = 0; i < get_db_data.Count; i++)
		{
			if (get_db_data[i]["text"] == "-")
			{
				get_text += Environment.NewLine;
			}
			else
			{
				get_text += string.Format("[{0}]{1}[-]{2}", get_db_data[i]["color"], get_db_data[i]["text"], Environment.NewLine);
			}
		}
		
		UILabel ui_label = Object_Text.GetComponent<UILabel>();
		ui_label.text = get_text;
		// Get height.
		int calculate_height = ui_label.height;
		// Option.
		BoxCollider text_collider    = Object_Text.GetComponent<BoxCollider>();
		// The collider is sized to the label's height after the text is set. For example, a height
		// of 1200 gives a 600x1200 box centred at -600, so it spans from y=0 down to y=-1200.
		text_collider.size           = new Vector3(600f, calculate_height, 1f);
		text_collider.center         = new Vector3(0f, (calculate_height / 2) * -1f, 0f);
		
		// Event show.
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	/// <summary>
	///     Closes the window.
	/// </summary>
	private void CloseWin()
	{
		// Play se.
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// Event close.
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
}
