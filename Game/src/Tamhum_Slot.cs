/*
 * Handles a tap on one exploration slot. If list_check is "false", it gathers the unmet conditions
 * from the slot's db_tamhum_list row (a required mandrake and up to three prior explorations) into
 * one message and shows it. Otherwise it hands the row to the open Tamhum_List to start the
 * exploration.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Syderex.CodeExtensions;

public class Tamhum_Slot : MonoBehaviour
{
	/// <summary>
	/// Row id in db_tamhum_list; lookups use the first row that matches it.
	/// </summary>
	public string list_id;
	/// <summary>
	/// Compared as the text "false"; any other value lets the exploration start.
	/// </summary>
	public string list_check;
	//----------------------------------------------------
	// AreaList Touch
	//----------------------------------------------------
	public void TamhumStart ()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		if(list_check == "false")
		{
			Dictionary<string, string> CheckPlay = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id)[0];
			string msg_text = string.Empty;
			// "-" in either column means no mandrake is required.
			if(CheckPlay["check_mand_type"] != "-" && CheckPlay["check_mand_id"] != "-")
			{
				// All three branches run the same count check and differ only in the text id: 227
				// for type "0", 256 for type "1", 257 for any other type.
				if(CheckPlay["check_mand_type"] == "0")
				{
					if(msystem.GetMandCount(CheckPlay["check_mand_type"].ToInt(), CheckPlay["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> Mand = msystem.GetMandrakeData(CheckPlay["check_mand_type"], CheckPlay["check_mand_id"]);
						msg_text = string.Format(msystem.TextLoad(227), Mand[msystem.toLocalizingExtension("character_title")],Mand[msystem.toLocalizingExtension("character_name")],Mand["no"]);
					}
				}
				else if( CheckPlay["check_mand_type"] == "1")
				{
					if(msystem.GetMandCount(CheckPlay["check_mand_type"].ToInt(), CheckPlay["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> Mand = msystem.GetMandrakeData(CheckPlay["check_mand_type"], CheckPlay["check_mand_id"]);
						msg_text = string.Format(msystem.TextLoad(256), Mand[msystem.toLocalizingExtension("character_title")],Mand[msystem.toLocalizingExtension("character_name")],Mand["no"]);
					}				
				}
				else
				{
					if(msystem.GetMandCount(CheckPlay["check_mand_type"].ToInt(), CheckPlay["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> Mand = msystem.GetMandrakeData(CheckPlay["check_mand_type"], CheckPlay["check_mand_id"]);
						msg_text = string.Format(msystem.TextLoad(257), Mand[msystem.toLocalizingExtension("character_title")],Mand[msystem.toLocalizingExtension("character_name")],Mand["no"]);
					}				
				}
			}

			

			int pck_count =0;
			// Starts as null; concatenating null with a string yields the string, so the list
			// builds as newline plus name per unmet entry.
			string pck_text = null;
			// An exploration condition counts as unmet when LoadTamhumData returns 0 or less for
			// that id.
			if(CheckPlay["check_tam_1"] != "-" && msystem.LoadTamhumData(CheckPlay["check_tam_1"].ToInt()) <= 0)
			{
				pck_count++;
				pck_text = pck_text + System.Environment.NewLine + OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", CheckPlay["check_tam_1"])[0][msystem.toLocalizingExtension("name")];
			}
			if(CheckPlay[ "check_tam_2" ] != "-" && msystem.LoadTamhumData(CheckPlay["check_tam_2"].ToInt())<=0)
			{
				pck_count++;
				pck_text = pck_text + System.Environment.NewLine + OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", CheckPlay["check_tam_2"])[0][msystem.toLocalizingExtension("name")];
			}
			if(CheckPlay[ "check_tam_3" ] != "-" && msystem.LoadTamhumData(CheckPlay["check_tam_3"].ToInt())<=0)
			{
				pck_count++;
				pck_text = pck_text + System.Environment.NewLine + OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", CheckPlay["check_tam_3"])[0][msystem.toLocalizingExtension("name")];
			}
			
			// Example: two of three explorations unmet, none of the mandrake: text 228 formatted
			// with 2, then two names each on its own line. With a mandrake message, a blank line
			// separates the two parts.
			if(pck_count > 0)
			{
				if(msg_text == string.Empty)
				{
					msg_text = msg_text + string.Format(msystem.TextLoad(228), pck_count);
					msg_text = msg_text + pck_text;
				}
				else
				{
					msg_text = msg_text + System.Environment.NewLine + System.Environment.NewLine + string.Format(msystem.TextLoad(228), pck_count);
					msg_text = msg_text + pck_text;
				}
			}
			// If no condition is found unmet, msg_text stays empty and an empty message is shown.
			GameObject.Find("mainControl").GetComponent<Main_Control>().ViewMsg(msg_text, msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// Looks up the list screen by its instantiated clone name, so that object must already
			// be in the scene.
			GameObject.Find("Tamhum_List(Clone)").GetComponent<Tamhum_List>().StartTamhum( OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id )[0]);
		}
	}
}
