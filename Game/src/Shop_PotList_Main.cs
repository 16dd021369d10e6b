/*
 * Builds a pot's seed selection window by filling the grid's existing child slots in order.
 * ShowWindow resets the slot counter, records the pot and the selected position, and loads the
 * pot's cool-time data. CreateSeedBoard then adds random seeds, then event seeds, then normal
 * seeds. Each AddSeed call fills the child at m_SeedCounter and then increments it, so the grid
 * needs at least as many children as seeds added. Children left over are hidden, the grid is
 * repositioned, the selected entry's details are shown and the "show_win" event is fired.
 */
using Syderex.CodeExtensions;
using UnityEngine;

public class Shop_PotList_Main : MonoBehaviour
{
	public GameObject Object_Grid;

	public GameObject Object_Detail_view;

	public UIScrollView Panel_Drag;

	public int Set_Pot_ID;

	private string Select_slot_id;

	private string[] LoadPotCoolTimeData;

	private int m_SeedCounter;

	public void ShowWindow(int pot_id, string select_id = "0")
	{
		m_SeedCounter = 0;
		Set_Pot_ID = pot_id;
		Select_slot_id = select_id;
		// AddSeed reads element 3 (compared with the seed's item_id) and element 4 (compared with
		// "0") of this array to decide whether to show the "now growing" marker.
		LoadPotCoolTimeData = msystem.LoadCoolTime(Memory.Instance.pot_id[Set_Pot_ID]);
		CreateSeedBoard();
	}

	public void CloseWin()
	{
		// Saves the horizontal scroll position so InitScrollView can restore it on a later
		// opening.
		Memory.Instance.ScrollValue_SeedList = Panel_Drag.horizontalScrollBar.value;
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void CreateSeedBoard()
	{
		Shop_PotList_Item[] slotItems = Object_Grid.GetComponentsInChildren<Shop_PotList_Item>();
		foreach (Shop_PotList_Item slotItem in slotItems)
		{
			// Clears each slot button's tweenTarget before the slots are filled again.
			slotItem.transform.Find("ngui_slot").GetComponent<UIButton>().tweenTarget = null;
		}
		AddRandomSeed();
		AddEventSeed();
		AddNormalSeed();
		HideUnusedSlots();
		Object_Grid.GetComponent<UIGrid>().repositionNow = true;
		// The first detail shown always has the event flag off, even if the selected slot holds an
		// event seed.
		Object_Detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(Set_Pot_ID, Select_slot_id);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void InitScrollView()
	{
		Panel_Drag.ResetPosition();
		Panel_Drag.horizontalScrollBar.value = Memory.Instance.ScrollValue_SeedList;
	}

	private void AddRandomSeed()
	{
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> randomSeeds = msystem.LoadSeedDataTypeDictionaryAllLows("0");
		// A null or empty result adds nothing. The loop reads keys 0 to Count - 1.
		if (randomSeeds == null || randomSeeds.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < randomSeeds.Count; i++)
		{
			if (!randomSeeds[i]["show"].Equals("1"))
			{
				continue;
			}
			// In review mode only rows whose seed_type is "random" are added. In either mode a row
			// needs show "1".
			if (Memory.Instance.ReviewMode)
			{
				if (randomSeeds[i]["seed_type"] == "random")
				{
					AddSeed(randomSeeds[i]);
				}
			}
			else
			{
				AddSeed(randomSeeds[i]);
			}
		}
	}

	private void AddEventSeed()
	{
		System.Collections.Generic.List<EventState> list_evtstate_Seed = UnDisposableObjectsManager.m_obj_EventManager.GetComponent<EventManager>().m_list_evtstate_Seed;
		for (int i = 0; i < list_evtstate_Seed.Count; i++)
		{
			// In review mode no event seeds are added; otherwise each event state's excute_id is
			// looked up as a seed row.
			if (!Memory.Instance.ReviewMode)
			{
				AddSeed(msystem.LoadSeedDataTypeDictionary(list_evtstate_Seed[i].excute_id.ToString()), arg_Event: true);
			}
		}
	}

	private void AddNormalSeed()
	{
		int seedRowCount = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDBDataCount("db_seed_list");
		UnityEngine.Debug.Log("AddNormalSeed : " + seedRowCount);
		for (int i = 0; i < seedRowCount; i++)
		{
			System.Collections.Generic.Dictionary<string, string> dataRow = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataRow("db_seed_list", i.ToString());
			// Rows with item_id "0" are the random seeds, which AddRandomSeed already handles.
			if (dataRow["item_id"].Equals("0"))
			{
				continue;
			}
			// In review mode the show column is ignored, and only groups up to ReviewGroupLimit
			// are listed.
			if (Memory.Instance.ReviewMode)
			{
				if (dataRow["item_id"].ToInt() <= Memory.Instance.ReviewGroupLimit)
				{
					AddSeed(dataRow);
				}
			}
			else if (dataRow["show"].Equals("1"))
			{
				AddSeed(dataRow);
			}
			else if (dataRow["show"].Equals("2") && msystem.LoadSeedShopData()[dataRow["item_id"].ToInt()] != "0")
			{
				AddSeed(dataRow);
			}
		}
	}

	private void HideUnusedSlots()
	{
		for (int i = 0; i < Object_Grid.transform.childCount; i++)
		{
			// Example: with 10 children and 7 seeds added, children 7 to 9 are hidden.
			if (i >= m_SeedCounter)
			{
				Object_Grid.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	private void AddSeed(System.Collections.Generic.Dictionary<string, string> arg_SeedInfo, bool arg_Event = false)
	{
		GameObject slot = Object_Grid.transform.GetChild(m_SeedCounter).gameObject;
		slot.SetActive(true);
		// Select_slot_id is compared with a list position, not a seed id. It is the position whose
		// toggle starts switched on.
		if (Select_slot_id.ToInt() == m_SeedCounter)
		{
			slot.transform.Find("ngui_slot").GetComponent<UIToggle>().value = true;
		}
		if (LoadPotCoolTimeData[4] == "0" && LoadPotCoolTimeData[3] == arg_SeedInfo["item_id"])
		{
			slot.transform.Find("now_growing").gameObject.SetActive(true);
		}
		else
		{
			slot.transform.Find("now_growing").gameObject.SetActive(false);
		}
		// A grade of "-" or "0" hides the stars; any other grade picks the sprite "UI_grade_star_"
		// plus that grade.
		if (arg_SeedInfo["seed_grade"] == "-" || arg_SeedInfo["seed_grade"] == "0")
		{
			slot.transform.Find("grade").gameObject.SetActive(false);
		}
		else
		{
			slot.transform.Find("grade").gameObject.SetActive(true);
			slot.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", arg_SeedInfo["seed_grade"]));
		}
		slot.transform.Find("complete").gameObject.SetActive(false);
		if (arg_SeedInfo["item_id"] == "0")
		{
			slot.transform.Find("have_bg").gameObject.SetActive(false);
		}
		else
		{
			System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> mandrakes = msystem.MandrakeListCreate(arg_SeedInfo["item_id"]);
			int ownedCount = 0;
			for (int i = 0; i < mandrakes.Count; i++)
			{
				int mandCount = msystem.GetMandCount(mandrakes[i]["type"].ToInt(), mandrakes[i]["id"].ToInt());
				if (mandCount > 0)
				{
					ownedCount++;
				}
			}
			// "Complete" means every mandrake in the seed's group is owned at least once. A group
			// with no mandrakes also counts as complete, because 0 equals 0.
			if (mandrakes.Count == ownedCount)
			{
				slot.transform.Find("complete").gameObject.SetActive(true);
			}
			// The background is hidden when the seed shop data for this item is "0"; otherwise
			// event seeds get "seed_event" and the rest get "seed_have".
			if (msystem.LoadSeedShopData()[arg_SeedInfo["item_id"].ToInt()] == "0")
			{
				slot.transform.Find("have_bg").gameObject.SetActive(false);
			}
			else
			{
				slot.transform.Find("have_bg").gameObject.SetActive(true);
				if (arg_Event)
				{
					slot.transform.Find("have_bg").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "seed_event");
				}
				else
				{
					slot.transform.Find("have_bg").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "seed_have");
				}
			}
		}
		if (arg_Event)
		{
			slot.transform.Find("state_icon").gameObject.SetActive(true);
			slot.transform.Find("state_icon").GetComponent<LocalizingImage>().ResetLocalizingImage(msystem.Hot_icon_name("event"));
		}
		else if (msystem.Hot_icon_name(arg_SeedInfo["hot"]) == "-")
		{
			slot.transform.Find("state_icon").gameObject.SetActive(false);
		}
		else
		{
			slot.transform.Find("state_icon").gameObject.SetActive(true);
			slot.transform.Find("state_icon").GetComponent<LocalizingImage>().ResetLocalizingImage(msystem.Hot_icon_name(arg_SeedInfo["hot"]));
		}
		slot.transform.Find("0_icon").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, arg_SeedInfo["sprite"]);
		// These values let Shop_PotList_Item reopen the detail view for this seed when the slot is
		// touched.
		slot.GetComponent<Shop_PotList_Item>().item_id = arg_SeedInfo["id"];
		slot.GetComponent<Shop_PotList_Item>().pot_id = Set_Pot_ID;
		slot.GetComponent<Shop_PotList_Item>().m_Event = arg_Event;
		m_SeedCounter++;
	}

	private void ResetBackbutton()
	{
		// Unloads the icon bundle kept by Shop_PotList_Item and clears the back-button flag.
		if (Memory.Instance.get_AssetBundle_IconPotInfo != null)
		{
			Memory.Instance.get_AssetBundle_IconPotInfo.Unload(unloadAllLoadedObjects: true);
		}
		Memory.Instance.BackButton = false;
	}
}
