/*
 * Builds a three-per-row list of entries from db_combine_mand_list for the selected category and
 * feeds it to an OwlNGUIDynamicList. SetListCombineMand filters the rows into getDB, groups their
 * indexes into rows of three in setList, sets the list capacity and redraws the visible rows.
 * SlotUpdateHandler, which the list also calls when it updates an item, reads both tables to dress
 * each slot. m_cate starts from FirstCategori and changes through the three click handlers, and
 * each click rebuilds the list. combine_list_slot then routes a tap by the flags its slot was
 * given.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.OwlNGUIExtensions;
using Syderex.CodeExtensions;

public class combine_list : MonoBehaviour {

	public UIGrid List_Grid;
	public UILabel List_Count;

	public UIScrollView DragPanel;

	public OwlNGUIDynamicList ListController;

	public GameObject CategoriMenu;

	/// <summary>
	/// Both tables are replaced on every SetListCombineMand, and SlotUpdateHandler needs them built
	/// before it runs. getDB holds the filtered rows keyed 0..n-1 in table order. setList maps each
	/// list row to up to three getDB keys.
	/// </summary>
	private Dictionary<int,Dictionary<string,string>> getDB;
	private Dictionary<int,List<int>> setList;

	/// <summary>
	/// Holds "mix", "event" or "special" and drives both the highlighted button and the
	/// CheckCategori filter.
	/// </summary>
	private string m_cate;

	public tk2dSlicedSprite CateButton_Mix;
	public tk2dSlicedSprite CateButton_Event;
	public tk2dSlicedSprite CateButton_Special;

	private string button_normal = "UI_btn_combine_categori";
	private string button_select = "UI_btn_combine_categori_sel";

	void Start()
	{
		msystem.Font_Reset(gameObject);

		m_cate = FirstCategori ();

		// Removed again in OnDestroy so the list controller stops calling into a destroyed
		// component.
		ListController.OnListItemUpdated += SlotUpdateHandler;

		ListController.OnListInitialised += SetListCombineMand;
	}

	void OnDestroy()
	{
		ListController.OnListItemUpdated -= SlotUpdateHandler;

		ListController.OnListInitialised -= SetListCombineMand;
	}

	/// <summary>
	/// When ReviewMode is set, the menu is collapsed to zero scale and only "mix" is offered.
	/// Otherwise the result mandrake of db_combine_mand_list's row 0 decides the start: its "no" of
	/// "event" or "special" opens that category, and any other value opens "mix".
	/// </summary>
	string FirstCategori()
	{
		if (Memory.Instance.ReviewMode) 
		{
			CategoriMenu.transform.localScale = new Vector3 (0f, 0f, 0f);

			return "mix";
		}
		else
		{
			string no = msystem.GetMandrakeData ("2", OwlDataAssetComponent.OwlDataAssetManager.Instance.GetStringData ("db_combine_mand_list", "result_id", 0)) ["no"];
			if (no == "event" || no == "special") {
				return no;
			} else {
				return "mix";
			}
		}
	}

	public void OnClick_Categori_mix()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound> ().PlaySE_ID (2);

		// Each click handler sets the category and rebuilds the list at once.
		m_cate = "mix";
		SetListCombineMand ();
	}

	public void OnClick_Categori_event()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound> ().PlaySE_ID (2);

		m_cate = "event";
		SetListCombineMand ();
	}

	public void OnClick_Categori_special()
	{
		GameObject.Find ("soundControl").GetComponent<System_Sound> ().PlaySE_ID (2);

		m_cate = "special";
		SetListCombineMand ();
	}

	void ChangeCategori()
	{
		// All three buttons are reset before one is highlighted. An m_cate outside the three cases
		// leaves none highlighted.
		CateButton_Mix.SetSprite(button_normal);
		CateButton_Event.SetSprite(button_normal);
		CateButton_Special.SetSprite(button_normal);

		switch(m_cate)
		{
		case "mix":
			CateButton_Mix.SetSprite(button_select);
			break;

		case "event":
			CateButton_Event.SetSprite(button_select);
			break;

		case "special":
			CateButton_Special.SetSprite(button_select);
			break;
		}
	}

	/// <summary>
	/// "mix" accepts every mandrake whose "no" is neither "event" nor "special", so a "no" of "12"
	/// lands in mix. The other categories need an exact match.
	/// </summary>
	bool CheckCategori(Dictionary<string,string> MixMandDB)
	{
		if(m_cate == "mix")
		{
			if(MixMandDB["no"] != "event" && MixMandDB["no"] != "special")
				return true;
		}
		else
		{
			if(MixMandDB["no"] == m_cate)
				return true;
		}

		return false;
	}

	public void SetListCombineMand()
	{
		ChangeCategori ();

		// Text 376 is formatted with the owned and total counts of mixed mandrakes.
		List_Count.text = string.Format(msystem.TextLoad(376), (msystem.GetMixMandrakeHaveCount()), (msystem.GetMixMandrakeTotalCount()));

		Dictionary<int, Dictionary<string, string>> GetDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_combine_mand_list", "list_get", "1");
		getDB = new Dictionary<int, Dictionary<string, string>> ();
		int getIndex = 0;
		for(int i = 0;i < GetDB.Count;i++)
		{
			Dictionary<string, string> MixMandDB = msystem.GetMandrakeData ("2", GetDB [i] ["result_id"]);

			// In ReviewMode, mandrakes whose group is above ReviewGroupLimit are skipped before
			// the category check. Otherwise the same filter applies without that limit.
			if(Memory.Instance.ReviewMode)
			{
				if(MixMandDB["group"].ToInt() <= Memory.Instance.ReviewGroupLimit)
				{
					if(CheckCategori(MixMandDB))
					{
						// Rows with get "0" appear only once the player owns at least one of the
						// result mandrake (type 2). Rows with get "1" always appear. Other values
						// drop the row.
						if (GetDB [i] ["get"] == "0") {
							if (msystem.GetMandCount (2, GetDB [i] ["result_id"].ToInt ()) > 0) {
								getDB.Add (getIndex, GetDB [i]);
								getIndex++;
							}
						} else if (GetDB [i] ["get"] == "1") {
							getDB.Add (getIndex, GetDB [i]);
							getIndex++;
						}
					}
				}
			}
			else
			{
				if (CheckCategori (MixMandDB)) 
				{
					if (GetDB [i] ["get"] == "0") 
					{
						if (msystem.GetMandCount (2, GetDB [i] ["result_id"].ToInt ()) > 0) 
						{
							getDB.Add (getIndex, GetDB [i]);
							getIndex++;

							Debug.Log ("SetListCombineMand : db_combine_mand_list.("+i+") : ");
						}
					} 
					else if (GetDB [i] ["get"] == "1") 
					{
						getDB.Add (getIndex, GetDB [i]);
						getIndex++;

						Debug.Log ("SetListCombineMand : db_combine_mand_list.("+i+") : ");
					}
				}
			}
		}

		Debug.Log ("set_index : "+getIndex);

		setList = new Dictionary<int, List<int>> ();
		List<int> subList = new List<int> ();
		getIndex = 0;
		// A row closes when i % 3 == 2. With 7 entries, rows {0,1,2} and {3,4,5} close inside the
		// loop, and {6} is added after it, giving a capacity of 3.
		for(int i = 0;i < getDB.Count;i++)
		{
			subList.Add (i);

			if (i % 3 == 2) 
			{
				setList.Add (getIndex, subList);
				subList = new List<int> ();
				getIndex++;
			}
		}

		if (subList != null) {
			setList.Add (getIndex, subList);
		}

		Debug.Log ("ListController.Capacity : "+setList.Count);
		Debug.Log ("set_index : "+getIndex);

		// The capacity is set before RefreshListItems so the list knows how many rows exist.
		ListController.Capacity = setList.Count;
		ListController.RefreshListItems ();

		ShowCombine ();
	}

	void ShowCombine()
	{
		// Only visible rows are redrawn here, then the scroll view returns to its start and the
		// window is shown.
		for (int i = 0; i < ListController.Capacity; i++)
		{
			if (ListController.IsListItemVisible(i))
			{
				SlotUpdateHandler(ListController.GetListItemAt(i),i);
			}
		}

		DragPanel.ResetPosition ();

		GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	/// <summary>
	/// i is the list row. Child j shows getDB[setList[i][j]], and children beyond the row's entry
	/// count are hidden; with 7 entries, row 2 shows only child 0. Every child is renamed to i.
	/// </summary>
	public void SlotUpdateHandler(GameObject target,int i)
	{
		Debug.Log ("SlotUpdateHandler : "+i);

		for (int j = 0; j < target.transform.childCount; j++) {
			GameObject target_slot = target.transform.GetChild (j).gameObject;
			target_slot.name = i.ToString ();

			if (j < setList[i].Count) {
				target_slot.SetActive (true);

				tk2dBaseSprite icon_sprite = target_slot.transform.Find ("0_icon").GetComponent<tk2dBaseSprite> ();
				icon_sprite.SetSprite (Memory.Instance.Asset_icon_mix_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById ("db_mand_list_mix", "sprite", getDB [setList [i] [j]] ["result_id"]));

				target_slot.GetComponent<combine_list_slot> ().item_id = getDB [setList [i] [j]] ["id"];
				// touched starts true and is cleared only in the mandrake_nai case below.
				target_slot.GetComponent<combine_list_slot> ().touched = true;

				// An owned result sets have_check and mand_id so a tap opens its detail panel, and
				// the state badge is hidden.
				if (msystem.GetMandCount (2, getDB [setList [i] [j]] ["result_id"].ToInt ()) > 0) {
					target_slot.GetComponent<combine_list_slot> ().have_check = true;
					target_slot.GetComponent<combine_list_slot> ().mand_id = getDB [setList [i] [j]] ["result_id"].ToInt ();

					target_slot.transform.Find ("state").gameObject.SetActive (false);
				} else {
					target_slot.GetComponent<combine_list_slot> ().have_check = false;
					switch (CheckComineListState (getDB [setList [i] [j]])) {
					case "mandrake_nai":
						target_slot.transform.Find ("state").gameObject.SetActive (false);

						target_slot.GetComponent<combine_list_slot> ().touched = false;

						// Unavailable entries replace the icon with a placeholder:
						// "mandrake_n_empty" when the result's attribute is "-", otherwise
						// "mandrake_r_empty".
						if (msystem.GetMandrakeData ("2", getDB [setList [i] [j]] ["result_id"]) ["attribute"] == "-") {
							icon_sprite.SetSprite ("mandrake_n_empty");
						} else {
							icon_sprite.SetSprite ("mandrake_r_empty");
						}

						break;

					case "material_boojok":
						target_slot.transform.Find ("state").gameObject.SetActive (true);
						target_slot.transform.Find ("state").GetComponentInChildren<LocalizingImage> ().ResetLocalizingImage ("UI_mate_icon_1");
						break;

					case "combine_dekiru":
						target_slot.transform.Find ("state").gameObject.SetActive (true);
						target_slot.transform.Find ("state").GetComponentInChildren<LocalizingImage> ().ResetLocalizingImage ("UI_mate_icon_2");
						break;
					}
				}
			} else {
				target_slot.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Returns "mandrake_nai" when the count for mand_type/mand_id is zero. Otherwise it checks up
	/// to three material slots, where an id of "-" means the slot is unused. The first shortfall
	/// returns "material_boojok"; if mate1 needs 3 and the player holds 2, that string is returned.
	/// Only when every slot is covered does it return "combine_dekiru".
	/// </summary>
	string CheckComineListState(Dictionary<string,string> a_data)
	{
		if (msystem.GetMandCount (a_data ["mand_type"].ToInt(),a_data ["mand_id"].ToInt()) > 0) 
		{
			if (a_data ["mate1_id"] != "-" && Memory.Instance.MaterialData.Get (a_data ["mate1_id"].ToInt()) < a_data ["mate1_cnt"].ToInt()) 
			{
				return "material_boojok";
			}

			if (a_data ["mate2_id"] != "-" && Memory.Instance.MaterialData.Get (a_data ["mate2_id"].ToInt()) < a_data ["mate2_cnt"].ToInt()) 
			{
				return "material_boojok";
			}

			if (a_data ["mate3_id"] != "-" && Memory.Instance.MaterialData.Get (a_data ["mate3_id"].ToInt()) < a_data ["mate3_cnt"].ToInt()) 
			{
				return "material_boojok";
			}

			return "combine_dekiru";
		}
		else
		{
			return "mandrake_nai";
		}
	}

}

/// <summary>
/// The fields are set by SlotUpdateHandler for each visible slot and read when the slot is tapped.
/// </summary>
public class combine_list_slot : MonoBehaviour
{
	public bool have_check;
	public bool touched;

	public string item_id;
	public int mand_id;

	/// <summary>
	/// A touched, owned slot opens the type 2 detail panel for mand_id, and a touched slot not
	/// owned opens combine info for item_id. An untouched slot shows the row's localized "dis" text
	/// with each literal "/n" turned into a newline, titled by text 3.
	/// </summary>
	void TouchedItem()
	{
		if (touched) 
		{
			GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);

			if (have_check) {
				GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_DetailMandrakePanel (2, mand_id);
			} else {
				GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_Combine_Info (item_id);
			}
		} else {
			GameObject.Find ("mainControl").GetComponent<Main_Control> ().ViewMsg (OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById ("db_combine_mand_list", msystem.toLocalizingExtension("dis"), item_id).Replace ("/n", System.Environment.NewLine), msystem.TextLoad (3), 0, "");
		}
	}
}
