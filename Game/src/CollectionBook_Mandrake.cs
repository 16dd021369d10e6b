/*
 * Builds the mandrake collection list and its icons. When the list control reports it is
 * initialised, rows are read from the data asset manager and kept only if at least one of their
 * six slots qualifies and the row matches the chosen category. The icon groups of owned entries
 * are then gathered and their atlases loaded one bundle at a time, with LoadMandrakeIconGroup and
 * LoadMandrakeIcon calling each other until every group is stored. ViewList then sizes the list,
 * fills the visible rows and fires show_win, and later scrolling refills rows through
 * SlotUpdateHandler. The handler reads the category and return target set by
 * ShowCollectionList_Mandrake, so that call has to come before the list initialises.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex;
using Syderex.OwlNGUIExtensions.UI;
using Syderex.OwlNGUIExtensions;
using Syderex.CodeExtensions;

public class CollectionBook_Mandrake : MonoBehaviour {

	public OwlNGUIDynamicList ListController;
	public GameObject Object_Grid;
	public UILabel Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;

	private Dictionary<int, List<string>> set_getDB = new Dictionary<int, List<string>>();
	private GameObject set_return_obj;
	private string set_send_msg;

	public GameObject CategoriMenu;
	private string set_cate;


	/// <summary>
	/// Filtered rows keyed 0..n-1 in the order found, so a list index maps directly to a row here.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getDB;
	/// <summary>
	/// Group keys whose atlases must be loaded; every m_type "2" icon shares the single key "mix".
	/// </summary>
	private List<string> LoadMandGroupList = new List<string>();
	/// <summary>
	/// Loaded atlas for each key in LoadMandGroupList, read when slot sprites are set.
	/// </summary>
	private Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();
	/// <summary>
	/// Position in LoadMandGroupList for the bundle load in progress; it only moves forward.
	/// </summary>
	private int load_group_index;
	private int load_group_count;

	/// <summary>
	/// Another panel's scroll bar, hidden while this book is open and reactivated in OnDestroy.
	/// </summary>
	private GameObject get_prev_scroll_bar = null;
	/// <summary>
	/// Set by the first CloseWin so later calls return at once.
	/// </summary>
	private bool isCloseWin = false;


	private void Start () {
		msystem.Font_Reset(gameObject);
		if(GameObject.Find ("Scroll_Bar_CombinePanel"))
		{
			get_prev_scroll_bar = GameObject.Find ("Scroll_Bar_CombinePanel").gameObject;
			get_prev_scroll_bar.SetActive(false);
		}
		ListController.OnListItemUpdated += SlotUpdateHandler;
		ListController.OnListInitialised += MyListInitialisedHandler;
		// The event category button is hidden when this setting reads "0".
		if(msystem.SettingLoad("mand_dogam_menu_event_open") == "0")
		{
			CategoriMenu.transform.Find("Button_event").gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		if(get_prev_scroll_bar != null)
		{
			get_prev_scroll_bar.SetActive(true);
			get_prev_scroll_bar = null;
		}
		// Unsubscribing keeps the list control from calling into this component after it is
		// destroyed.
		ListController.OnListItemUpdated -= SlotUpdateHandler;
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}

	/// <summary>
	/// Only stores the arguments and shows the loading overlay; ViewList closes it once all icons
	/// are loaded.
	/// </summary>
	public void ShowCollectionList_Mandrake(string a_cate = "1", GameObject return_obj = null, string send_msg = null)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		set_return_obj = return_obj;
		set_send_msg = send_msg;
		set_cate = a_cate;
	}

	private void MyListInitialisedHandler()
	{
		getDB = new Dictionary <int, Dictionary <string, string> > ();
		Dictionary<int, Dictionary<string, string>> get_GetDB = new Dictionary<int, Dictionary<string, string>>();

		// With no return object the "get" column is matched, otherwise the "friend" column.
		if(set_return_obj == null)	get_GetDB = OwlDataAssetManager.Instance.FindData("db_dogam_mand_list_v2", "get", "1");
		else						get_GetDB = OwlDataAssetManager.Instance.FindData("db_dogam_mand_list_v2", "friend", "1");

		int get_cnt = 0;

		// Rows are read by index 0..Count-1, so the returned keys need to be contiguous from zero.
		for(int i = 0; i < get_GetDB.Count; i++)
		{
			int s_cnt = 0;
			// A slot counts when its id is not "-" and its s_type is "-", or its s_type is "1" and
			// the mandrake is owned or Content_Free reads "0". For example, a row whose only slots
			// have s_type "1" and are unowned gets s_cnt 0 and is dropped.
			for(int s = 1; s <= 6; s++)
			{
				if(get_GetDB[i]["a_id_"+s]!="-")
				{
					Dictionary<string, string> icon_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", get_GetDB[i]["a_id_"+s])[0];
					if(get_GetDB[i]["s_type_"+s]=="-")							s_cnt += 1;
					else if(get_GetDB[i]["s_type_"+s]=="1")
					{
						if(msystem.GetMandCount(icon_row["m_type"].ToInt(), icon_row["m_id"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
						{
							// 획득한 만드라크라면, 아이템을 추가한다.
							s_cnt += 1;
						}
					}
				}
			}
			if(s_cnt > 0)
			{
				// Category "0" keeps every qualifying row; any other value must equal the row's
				// "categori" field.
				if(set_cate == "0")
				{
					getDB.Add(get_cnt, get_GetDB[i]);
					get_cnt+=1;
				}
				else
				{
					if(get_GetDB[i]["categori"] == set_cate)
					{
						getDB.Add(get_cnt, get_GetDB[i]);
						get_cnt+=1;
					}
				}
			}
		}

		// Groups are gathered only for owned or free icons, because unowned slots use the shared
		// empty sprites.
		for(int j = 0; j < getDB.Count; j++)
		{
			for(int k = 1; k <= 6; k++)
			{
				if(getDB[j]["a_id_"+k]!="-")
				{
					Dictionary<string, string> icon_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", getDB[j]["a_id_"+k])[0];
					if(msystem.GetMandCount(icon_row["m_type"].ToInt(), icon_row["m_id"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
					{
						if(icon_row["m_type"] == "2")	//믹스드는 특별 처리.
						{
							if(!LoadMandGroupList.Contains("mix"))
							{
								LoadMandGroupList.Add("mix");
							}
						}
						else
						{
							Dictionary<string, string> mand_data = msystem.GetMandrakeData(icon_row["m_type"], icon_row["m_id"]);
							if(!LoadMandGroupList.Contains(mand_data["group"]))
							{
								LoadMandGroupList.Add(mand_data["group"]);
							}
						}
					}
				}
			}
		}
		// Fixed before the chain starts; with no groups, LoadMandrakeIconGroup goes straight to
		// ViewList.
		load_group_count = LoadMandGroupList.Count;
		LoadMandrakeIconGroup();
	}
	private void LoadMandrakeIconGroup()
	{
		if(load_group_index < load_group_count && LoadMandGroupList.Count > 0)
		{
			if(LoadMandGroupList[load_group_index] == "mix")
			{
				// The cached mix bundle in Memory is reused instead of being loaded again.
				if(Memory.Instance.get_AssetBundle_MixIcon != null)
				{
					LoadMandrakeIcon(Memory.Instance.get_AssetBundle_MixIcon);
				}
				else
				{
					GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
				}
			}
			else
			{
				// A group key of "3", for example, loads icon_mand_group3.unity3d, and
				// LoadMandrakeIcon then reads atlas_icon_mand_group3 from it.
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",LoadMandGroupList[load_group_index]), LoadMandrakeIcon);
			}
		}
		else
		{
			ViewList();
		}
	}
	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData Return_col = null;
		if(LoadMandGroupList[load_group_index] == "mix")
		{
			Return_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_icon_mix");
		}
		else
		{
			Return_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", LoadMandGroupList[load_group_index]));
		}

		LoadMandGroupCol.Add(LoadMandGroupList[load_group_index], Return_col);

		// Unload(false) frees the bundle but keeps the collection already read from it; the cached
		// mix bundle stays loaded.
		if(tmp_AssetBundle != Memory.Instance.get_AssetBundle_MixIcon)	tmp_AssetBundle.Unload(false);

		load_group_index++;
		LoadMandrakeIconGroup();

	}
	private void ViewList()
	{
		Object_Title_Label.text = msystem.TextLoad(55);
		Object_Count_Label.text = msystem.GetAllMandrakeCount().ToString() + "/" + msystem.GetAllMandrakeTotalCount().ToString();
		// Capacity equals the row count, so every index the list passes on is a valid key into
		// getDB.
		ListController.Capacity = getDB.Count;
		ListController.RefreshListItems();
		ShowMandrakeCollection(set_return_obj, set_send_msg);
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}

	public void CloseWin()
	{
		if(isCloseWin) return;
		isCloseWin = true;

		Object_Grid.SetActive(false);
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2); //SE
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()	{ Memory.Instance.BackButton = false; }
	
	private void SetCategoriMenu()
	{
		switch(set_cate)
		{
			case "0":	CategoriMenu.transform.Find("Button_0").GetComponent<UIToggle>().value = true;		break;
			case "1":	CategoriMenu.transform.Find("Button_1").GetComponent<UIToggle>().value = true;		break;
			case "2":	CategoriMenu.transform.Find("Button_2").GetComponent<UIToggle>().value = true;		break;
			case "3":	CategoriMenu.transform.Find("Button_3").GetComponent<UIToggle>().value = true;		break;
			case "4":	CategoriMenu.transform.Find("Button_4").GetComponent<UIToggle>().value = true;		break;
			case "mix":	CategoriMenu.transform.Find("Button_mix").GetComponent<UIToggle>().value = true;	break;
			case "event":	CategoriMenu.transform.Find("Button_event").GetComponent<UIToggle>().value = true;	break;
		}
	}

	public void ViewCate(GameObject btn_name)
	{
		// The category is the text after the first '_' in the button name, e.g. "Button_mix" gives
		// "mix"; a name without '_' would throw.
		string[] get_name = btn_name.name.Split(new char[]{'_'});
		if(set_cate != get_name[1])
		{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);	//SE
			// A new category is shown by destroying this window and reopening it with the same
			// return target and message; pressing the current category does nothing.
			Destroy(gameObject);
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Mand(get_name[1], set_return_obj, set_send_msg);
		}
	}

	private void ShowMandrakeCollection(GameObject return_obj = null, string send_msg = null)
	{
		// Only visible items are filled here; others are filled through SlotUpdateHandler as they
		// scroll into view.
		for (int i = 0; i < ListController.Capacity; i++)
		{
			if (ListController.IsListItemVisible(i))
			{
				UpdateContentMand(ListController.GetListItemAt(i), i);
			}
		}
		SetCategoriMenu();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void SlotUpdateHandler(GameObject target, int index)
	{
		UpdateContentMand(target, index);
	}

	private void UpdateContentMand(GameObject get_list, int i)
	{
		for (int k = 1; k <= 6; k++)//6개
		{
			// Each row's slot children are named "1" to "6".
			GameObject slot = get_list.transform.Find(k.ToString()).gameObject;
			if(getDB[i]["a_id_"+k] != "-")
			{
				slot.SetActive(true);
				Dictionary<string, string> icon_row = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", getDB[i]["a_id_"+k])[0];
				Dictionary<string, string> mand_data = msystem.GetMandrakeData(icon_row["m_type"], icon_row["m_id"]);
				
				CollectionBook_Icon slot_icon = slot.GetComponent<CollectionBook_Icon>();
				tk2dBaseSprite slot_sprite = slot.GetComponent<tk2dBaseSprite>();
				slot_icon.item_id = getDB[i]["a_id_"+k].ToInt();
				slot_icon.mandrake_id = icon_row["m_id"].ToInt();
				slot_icon.mandrake_type = icon_row["m_type"].ToInt();
				slot_icon.item_type = "mand";
				slot_icon.return_object = set_return_obj;
				slot_icon.return_sendmsg = set_send_msg;
				slot_icon.close_win = gameObject;
				
				// The same ownership test as the filtering, so the group key read below was added
				// to LoadMandGroupCol during loading.
				if(msystem.GetMandCount(icon_row["m_type"].ToInt(), icon_row["m_id"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
				{
					slot_icon.touched = true;
					// 획득한 만드라크라면, 만드라크 아이콘을 보여준다.
					if(icon_row["m_type"] == "2")	slot_sprite.SetSprite(LoadMandGroupCol["mix"], icon_row["icon"]);
					else						slot_sprite.SetSprite(LoadMandGroupCol[mand_data["group"]], icon_row["icon"]);
				}
				else
				{
					slot_icon.touched = false;
					// 획득 전이라면,
					if(getDB[i]["s_type_"+k]=="1")				slot.SetActive(false);
					else if(icon_row["m_type"]=="0")				slot_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
					else if(icon_row["m_type"]=="1")				slot_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
					else if(icon_row["m_type"]=="2")				slot_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
				}
			}
			else
			{
				slot.SetActive(false);
			}
		}
		// Makes the grid lay out again after slots were hidden or shown.
		get_list.GetComponent<UIGrid>().repositionNow = true;
	}
}
