using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;

/// <summary>
/// The sweet-potato island entry on the exploration map (Tamhum_Main prefab): its button opens the
/// treasure walk, and its "new" label shows while a walker can still go.
/// </summary>
public class Tamhum_goguma : MonoBehaviour
{
	public GameObject obj_NewLabel;
	public GameObject panel_goguma_main;	// prefab with Tamhum_goguma_main

	void Start()
	{
		SetNewLabel();
	}

	/// <summary>
	/// "new" while the walker list waits for its reset, or a walker the player owns has not
	/// walked yet; hidden while the treasure system is closed.
	/// </summary>
	public void SetNewLabel()
	{
		bool show_new = false;
		if (msystem.SettingLoad("treasure_system_open") == "1")
		{
			List<Dictionary<string, string>> list = Memory.Instance.TreasureMandrakeList;
			if (Memory.Instance.ResetTreasureMandrake || list == null)
			{
				show_new = true;
			}
			else
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i]["is_complete"] != "True" && msystem.GetMandCount(list[i]["mandType"].ToInt(), list[i]["id"].ToInt()) > 0)
					{
						show_new = true;
						break;
					}
				}
			}
		}
		obj_NewLabel.SetActive(show_new);
	}

	void OpenGoguma()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		GameObject goguma = (GameObject)Instantiate(panel_goguma_main, new Vector3(0, 0, -50), Quaternion.identity);
		android_backkey.Set_Layer(goguma);
		goguma.GetComponent<Tamhum_goguma_main>().ShowWindow();
	}
}
