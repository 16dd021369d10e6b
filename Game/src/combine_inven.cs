/*
 * Fills a fixed grid of material slots from the db_combine_mate_list_v2 rows whose get column is
 * "1", then sends "show_win" to the window's PlayMakerFSM. The rows are first filtered into a
 * compacted table. Each kept row then dresses the grid child at the same position, and the slot's
 * combine_inven_slot receives the row's id so its own handlers act on that material. CloseWin
 * plays sound 2, asks sceneControl to open the combine main screen and sends "close_win".
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class combine_inven : MonoBehaviour
{

	public UIGrid Object_Grid;

	public void ShowMaterialInven()
	{
		msystem.Font_Reset(gameObject);

		Dictionary<int, Dictionary<string, string>> GetDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2","get","1");

		// SetDB keeps the qualifying rows under consecutive keys from 0, so a kept row's key is
		// also the grid child it fills.
		Dictionary<int, Dictionary<string, string>>SetDB = new Dictionary<int, Dictionary<string, string>> ();
		int index = 0;
		// GetDB is read by keys 0..Count-1, so this relies on FindData keying its rows
		// consecutively from 0.
		for(int i = 0;i < GetDB.Count;i++)
		{
			// Rows with show_type "0" are always listed. Rows with "1" are listed only once the
			// player holds at least one of that material. Any other value drops the row.
			if(GetDB[i]["show_type"] == "0")
			{
				SetDB.Add(index,GetDB[i]);
				index++;
			}
			else if(GetDB[i]["show_type"] == "1")
			{
				if(Memory.Instance.MaterialData.Get(GetDB[i]["id"].ToInt()) > 0)
				{
					SetDB.Add(index,GetDB[i]);
					index++;
				}
			}
		}

		for(int i = 0;i < Object_Grid.transform.childCount;i++)
		{
			GameObject target = Object_Grid.transform.GetChild(i).gameObject;
			// Grid children past the kept rows are hidden. Kept rows past the last child get no
			// slot.
			if(i < SetDB.Count)
			{
				target.SetActive (true);

				tk2dBaseSprite icon_Sprite = target.transform.Find("icon").GetComponent<tk2dBaseSprite>();
				icon_Sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col,SetDB[i]["icon"]);

				target.transform.Find ("count").GetComponent<tk2dTextMesh> ().text = Memory.Instance.MaterialData.Get(SetDB[i]["id"].ToInt()).ToString();

				// The count turns red once it reaches the combine_getmate_limit setting and stays
				// white below it. For example, a limit of 99 makes 99 red and 98 white.
				if(Memory.Instance.MaterialData.Get(SetDB[i]["id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt())
				{
					target.transform.Find ("count").GetComponent<tk2dTextMesh> ().color = msystem.SetColor(255,0,0);
				}
				else
				{
					target.transform.Find ("count").GetComponent<tk2dTextMesh> ().color = msystem.SetColor(255,255,255);
				}

				target.transform.Find("title").GetComponent<UILabel>().text = SetDB[i][msystem.toLocalizingExtension("name")];
				target.transform.Find("dis").GetComponent<UILabel>().text = SetDB[i][msystem.toLocalizingExtension("comment")];

				// The slot keeps the id as a string and passes it on unchanged when it opens the
				// combine or sell screen.
				target.GetComponent<combine_inven_slot>().material_id = SetDB[i]["id"];
			}
			else
			{
				target.SetActive(false);
			}
		}

		GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	void CloseWin()
	{
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);

		GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_Combine_Main ();

		GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
