/*
 * Builds a scrolling list of story episodes for one category and fills its rows on demand. Start
 * subscribes to the dynamic list's events, and ShowCollectionList_Story must store set_cate before
 * OnListInitialised fires, because MyListInitialisedHandler reads it. That handler queries the
 * story table and flattens it into getDB as alternating title and icon rows. It then sets the
 * labels and capacity and fills the visible rows. Rows scrolled in later arrive through
 * SlotUpdateHandler, and both paths draw from getDB through UpdateContentStory. Picking another
 * category destroys this object and reopens the screen through sceneControl.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex;
using Syderex.OwlNGUIExtensions.UI;
using Syderex.OwlNGUIExtensions;
using Syderex.CodeExtensions;

/// <summary>
/// Collection-book screen for story episodes. Each group gives one title row and one row of up to
/// eight icons.
/// </summary>
public class CollectionBook_Story : MonoBehaviour {

	public OwlNGUIDynamicList ListController;
	public GameObject Object_Grid;
	public UILabel Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;

	private Dictionary<int, List<string>> set_getDB = new Dictionary<int, List<string>>();

	public GameObject CategoriMenu;
	private string set_cate;

	/// <summary>
	/// Flattened list rows keyed 0..n-1, so a list index maps straight to a row. Each entry has
	/// "type" "title" with a "title" text, or "icon" with "show_type" and keys "1" to "8" holding
	/// story ids or "-".
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getDB;
	

	private void Start ()
	{
		msystem.Font_Reset(gameObject);
		ListController.OnListItemUpdated += SlotUpdateHandler;
		ListController.OnListInitialised += MyListInitialisedHandler;
		// The event category, Button_5, is hidden when this setting is "0".
		if(msystem.SettingLoad("story_dogam_menu_event_open") == "0")
		{
			CategoriMenu.transform.Find("Button_5").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unsubscribing matters because ViewCate destroys this object and a new one subscribes again.
	/// </summary>
	private void OnDestroy()
	{
		ListController.OnListItemUpdated -= SlotUpdateHandler;
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}

	/// <summary>
	/// Only stores the category. Nothing is built until OnListInitialised fires, so this has to run
	/// before then.
	/// </summary>
	public void ShowCollectionList_Story(string a_cate)
	{
		set_cate = a_cate;
	}

	private void MyListInitialisedHandler()
	{
		// getDB is rebuilt from scratch on each list initialisation.
		getDB = new Dictionary <int, Dictionary <string, string> > ();
		Dictionary<int, Dictionary<string, string>> get_GetDB = new Dictionary<int, Dictionary<string, string>>();

		// Category "0" lists every row flagged "get". Other values filter on "cate".
		if(set_cate == "0")
		{
			get_GetDB = OwlDataAssetManager.Instance.FindData("db_dogam_story_list_v3", "get", "1");
		}
		else
		{
			get_GetDB = OwlDataAssetManager.Instance.FindData("db_dogam_story_list_v3", "cate", set_cate);
		}

		// prev_group holds the group of the last kept row, and get_cnt the next free getDB key.
		// get_cnt advances only on Add, so keys stay contiguous even when rows are skipped.
		string prev_group = string.Empty;
		int get_cnt = 0;

		for (int i = 0; i < get_GetDB.Count; i++)
		{
			bool getCheckON = false;

			// For show_type "1", a group appears only if at least one of its eight entries is
			// unlocked, or Content_Free is "0". Other show types always appear.
			if(get_GetDB[i]["show_type"]=="1")
			{
				for(int r = 1; r <= 8; r++)
				{
					if(get_GetDB[i][r.ToString()] != "-")
					{
						Dictionary<string, string> story_row = OwlDataAssetManager.Instance.FindData("db_story_list", "id", get_GetDB[i][r.ToString()])[0];
						// One unlocked entry out of eight is enough to keep the group. With every
						// entry returning 0 from LoadTamhumData and Content_Free at "1", the row
						// is skipped entirely and prev_group is left unchanged.
						if(msystem.LoadTamhumData(story_row["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
						{
							getCheckON = true;
						}
					}
				}
			}
			else
			{
				getCheckON = true;
			}

			
			if(getCheckON == true)
			{
				Dictionary<string, string> list_row = new Dictionary <string, string> ();

				// A title row goes in front of the first row of each new group. This relies on the
				// rows arriving sorted by group, since an interleaved group would get a repeated
				// title.
				if(prev_group != get_GetDB[i]["group"])
				{
					list_row.Add("type", "title");
					// The title text comes from the localised variant of the "name" column.
					list_row.Add("title", get_GetDB[i][msystem.toLocalizingExtension("name")]);

					// In review mode, groups above ReviewGroupLimit are left out, both for their
					// title and their icon rows.
					if(!Memory.Instance.ReviewMode)
					{
						getDB.Add(get_cnt, list_row);
						get_cnt+=1;
					}
					else
					{
						// Example: with ReviewGroupLimit 3, a row of group "4" adds neither its
						// title nor its icon row and leaves get_cnt unchanged, so the kept rows
						// still number 0..n-1.
						if(get_GetDB[i]["group"].ToInt() <= Memory.Instance.ReviewGroupLimit)
						{
							getDB.Add(get_cnt, list_row);
							get_cnt+=1;
						}
					}
					// A fresh dictionary is needed because list_row was already stored as the
					// title row. A source row that opens a group therefore yields two list rows.
					list_row = new Dictionary <string, string> ();
					list_row.Add ("type", "icon");
					list_row.Add ("show_type", get_GetDB[i]["show_type"]);
					// For show_type "1", locked entries are stored as "-" so they are hidden
					// later. Other show types keep every id and show locked art.
					for(int k = 1; k <= 8; k++)
					{
						if(get_GetDB[i]["show_type"]=="1")
						{
							if(get_GetDB[i][k.ToString()] != "-")
							{
								Dictionary<string, string> story_row = OwlDataAssetManager.Instance.FindData("db_story_list", "id", get_GetDB[i][k.ToString()])[0];
								if(msystem.LoadTamhumData(story_row["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
								{
									list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
								}
								else
								{
									list_row.Add (k.ToString(), "-");
								}
							}
							else
							{
								list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
							}
						}
						else
						{
							list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
						}
					}
				}
				else
				{
					// Later rows of the same group build their icon row exactly as above, only
					// without a title in front.
					list_row.Add ("type", "icon");
					list_row.Add ("show_type", get_GetDB[i]["show_type"]);
					for(int k = 1; k <= 8; k++)
					{
						if(get_GetDB[i]["show_type"]=="1")
						{
							if(get_GetDB[i][k.ToString()] != "-")
							{
								Dictionary<string, string> story_row = OwlDataAssetManager.Instance.FindData("db_story_list", "id", get_GetDB[i][k.ToString()])[0];
								if(msystem.LoadTamhumData(story_row["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
								{
									list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
								}
								else
								{
									list_row.Add (k.ToString(), "-");
								}
							}
							else
							{
								list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
							}
						}
						else
						{
							list_row.Add (k.ToString(), get_GetDB[i][k.ToString()]);
						}
					}
				}

				// 리뷰 모드.
				if(!Memory.Instance.ReviewMode)
				{
					getDB.Add(get_cnt, list_row);
					get_cnt+=1;
				}
				else
				{
					if(get_GetDB[i]["group"].ToInt() <= Memory.Instance.ReviewGroupLimit)
					{
						getDB.Add(get_cnt, list_row);
						get_cnt+=1;
					}
				}


				// This is set only for kept rows, so a skipped row never triggers or suppresses a
				// title.
				prev_group = get_GetDB[i]["group"];
			}
		}

		// The count comes from msystem totals, not from getDB, so it does not change with the
		// category or the review filter.
		Object_Title_Label.text = msystem.TextLoad(57);
		Object_Count_Label.text = msystem.GetStoryCount().ToString() + "/" + msystem.GetFullStoryCount().ToString();
		// Capacity must be set and RefreshListItems called before ShowStoryCollection asks which
		// items are visible.
		ListController.Capacity = getDB.Count;
		ListController.RefreshListItems();
		ShowStoryCollection();
	}

	/// <summary>
	/// Only plays the sound and sends "close_win". The PlayMakerFSM on this object carries out the
	/// close.
	/// </summary>
	public void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2); //SE
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	private void ResetBackbutton()	{ Memory.Instance.BackButton = false; }
	/// <summary>
	/// Button_5 stands for the "event" category. Any other button switches by destroying this
	/// screen and reopening it.
	/// </summary>
	private void ViewCate(GameObject btn_name)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2); //SE
		// The sound plays before the category check, so tapping the current category's button
		// plays it but changes nothing.
		switch(btn_name.name)
		{
			case "Button_0":
				// Unity's Destroy takes effect at the end of the frame, so this object still
				// exists while sceneControl opens the new screen.
				if(set_cate != "0")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("0"); }
				break;
			case "Button_1":
				if(set_cate != "1")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("1"); }
				break;
			case "Button_2":
				if(set_cate != "2")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("2"); }
				break;
			case "Button_3":
				if(set_cate != "3")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("3"); }
				break;
			case "Button_4":
				if(set_cate != "4")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("4"); }
				break;
			case "Button_5":
				if(set_cate != "event")	{ Destroy(gameObject); GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Story("event"); }
				break;
		}
	}

	private void ShowStoryCollection()
	{
		// Only rows visible now are filled here. The rest are filled through SlotUpdateHandler as
		// they scroll in.
		for (int i = 0; i < ListController.Capacity; i++)
		{
			if (ListController.IsListItemVisible(i))
			{
				UpdateContentStory(ListController.GetListItemAt(i), i);
			}
		}
		// Checks the toggle that matches set_cate. A category outside the listed cases leaves
		// every toggle as it was.
		SetCategoriMenu();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	private void SetCategoriMenu()
	{
		switch(set_cate)
		{
			case "0":	CategoriMenu.transform.Find("Button_0").GetComponent<UIToggle>().value = true;		break;
			case "1":	CategoriMenu.transform.Find("Button_1").GetComponent<UIToggle>().value = true;		break;
			case "2":	CategoriMenu.transform.Find("Button_2").GetComponent<UIToggle>().value = true;		break;
			case "3":	CategoriMenu.transform.Find("Button_3").GetComponent<UIToggle>().value = true;		break;
			case "4":	CategoriMenu.transform.Find("Button_4").GetComponent<UIToggle>().value = true;		break;
			case "event":	CategoriMenu.transform.Find("Button_5").GetComponent<UIToggle>().value = true;		break;
		}
	}


	/// <summary>
	/// Called by the dynamic list whenever it reuses a row object for another index.
	/// </summary>
	public void SlotUpdateHandler(GameObject target, int index)
	{
		UpdateContentStory(target, index);
	}

	private void UpdateContentStory(GameObject get_list, int i)
	{
		// Title and icon rows share one prefab, so a title row must hide all eight slots. A row
		// whose type is neither value is left untouched.
		if(getDB[i]["type"] == "title")
		{
			get_list.transform.Find("title").gameObject.SetActive(true);
			get_list.transform.Find("title").GetComponent<UILabel>().text = getDB[i]["title"];
			for(int j = 1; j <= 8; j++)//8개
			{
				get_list.transform.Find("grid").transform.Find(j.ToString()).gameObject.SetActive(false);
			}
		}
		else if(getDB[i]["type"] == "icon")
		{
			get_list.transform.Find("title").gameObject.SetActive(false);
			for(int j = 1; j <= 8; j++)//8개
			{
				GameObject slot = get_list.transform.Find("grid").transform.Find(j.ToString()).gameObject;
				// "-" marks an empty entry and, for show_type "1", a locked one. Both cases hide
				// the slot.
				if(getDB[i][j.ToString()] != "-")
				{
					UnityEngine.Debug.Log("Collection Book_Story : UpdateContentStory()");
					UnityEngine.Debug.Log("\tdb_story_list / id / " + getDB[i][j.ToString()] + " : Find Value.");
					Dictionary<string, string> story_row = OwlDataAssetManager.Instance.FindData("db_story_list", "id", getDB[i][j.ToString()])[0];
					
					CollectionBook_Icon slot_icon = slot.GetComponent<CollectionBook_Icon>();
					tk2dBaseSprite slot_sprite = slot.GetComponent<tk2dBaseSprite>();

					// Resets the sprite to the mandrake collection's first sprite before the
					// type-specific sprite is set, so a recycled slot never shows stale art.
					slot_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);	// 초기화.
					slot_icon.touched = false;

					slot_icon.item_id = story_row["id"].ToInt();
					slot_icon.item_type = "story";

					// This repeats the unlock test used while building getDB. For show_type "1",
					// only unlocked ids reach this point, so the locked art below appears only for
					// other show types.
					if(msystem.LoadTamhumData(story_row["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
					{
						slot_icon.touched = true;
						// Story type "0" to "4" picks the sprite family, with suffix _1 for
						// unlocked and _0 for locked. Any other type keeps the reset sprite.
						switch(story_row["type"])
						{
							case "0":	slot_sprite.SetSprite("story_n_1");	break;
							case "1":	slot_sprite.SetSprite("story_r_1");	break;
							case "2":	slot_sprite.SetSprite("story_a_1");	break;
							case "3":	slot_sprite.SetSprite("story_b_1");	break;
							case "4":	slot_sprite.SetSprite("story_c_1");	break;
						}
						// The cnt label shows icon_title only for unlocked entries and is hidden
						// otherwise.
						slot.transform.Find("cnt").gameObject.SetActive(true);
						slot.transform.Find("cnt").GetComponent<tk2dTextMesh>().text = story_row["icon_title"];
					}
					else
					{
						switch(story_row["type"])
						{
							case "0":	slot_sprite.SetSprite("story_n_0");	break;
							case "1":	slot_sprite.SetSprite("story_r_0");	break;
							case "2":	slot_sprite.SetSprite("story_a_0");	break;
							case "3":	slot_sprite.SetSprite("story_b_0");	break;
							case "4":	slot_sprite.SetSprite("story_c_0");	break;
						}
						slot.transform.Find("cnt").gameObject.SetActive(false);
					}
					slot.SetActive(true);
				}
				else
				{
					slot.SetActive(false);
				}
			}
			// Asks the NGUI grid to lay out its children again after the slots above were shown or
			// hidden.
			get_list.transform.Find("grid").GetComponent<UIGrid>().repositionNow = true;
		}
	}
}
