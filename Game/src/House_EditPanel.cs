/*
 * Runs a panel where the player picks owned seeds from a scrolling list and adds them to an
 * ordered house list, which is read from and saved under the HOUSELIST key. When the dynamic list
 * reports it is ready, the saved list is loaded and drawn into a fixed grid of slots, and then the
 * seed list is filled. Taps on either list share select_prev as the one highlighted slot, and the
 * In, Out, Up and Down buttons are shown or hidden to match the selection. Adding, removing and
 * moving change load_house_list in memory and redraw the grid. Only the confirm step saves the
 * list or deletes the saved key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class House_EditPanel : MonoBehaviour {

    /// <summary>
    /// Dynamic list that reuses its item objects for seed rows. Its two events are hooked in Start,
    /// and data loading waits for OnListInitialised.
    /// </summary>
    public Syderex.OwlNGUIExtensions.OwlNGUIDynamicList ListController = null;
    public UIGrid GridSetHouse;
    public GameObject SeedListGrid;
    public GameObject HouseListText;    
    public UILabel Label_Subtitle_Seed;
    public UILabel Label_Subtitle_House;

    public GameObject Button_House_In;
    public GameObject Button_House_Out;
    public GameObject Button_House_Up;
    public GameObject Button_House_Down;

    /// <summary>
    /// Rows for owned seeds, indexed by list position. SlotUpdateHandler reads item_id, sprite and
    /// the localized name and group_name keys from each row.
    /// </summary>
    private List<Dictionary<string, string>> setList;
    /// <summary>
    /// "0" means no seed is selected. Seed items are named with their item_id, so this is compared
    /// against the tapped item's parent name.
    /// </summary>
    private string select_seed_id = "0";
    /// <summary>
    /// Index of the selected house slot as a string, or empty when none is selected. It matches
    /// slot names because ShowHouseList names each slot with its index.
    /// </summary>
    private string select_house_id = string.Empty;
    /// <summary>
    /// Translucent tint that marks a selected slot. The touch handlers treat any tint with alpha
    /// above zero as selected.
    /// </summary>
    private Color Color_On = new Color(0, 0, 0, 0.39f);
    /// <summary>
    /// Seed ids in house order. The position of an entry is also the sibling index and the name of
    /// the grid slot that shows it.
    /// </summary>
    private List<string> load_house_list;
    /// <summary>
    /// Cached by ShowHouseList. SeedListTouch offers the In button only while this is below 20.
    /// </summary>
    int load_house_count;
    GameObject select_house_list_slot;
    /// <summary>
    /// The slot currently highlighted in either list, or null. Its tint is cleared before another
    /// slot takes its place, so only one tint stays on.
    /// </summary>
    GameObject select_prev;

    
    // Use this for initialization
    void Start () {
        msystem.Font_Reset(gameObject);
        // SetupListPanel runs when the list finishes initialising, and that is where both lists
        // get their data.
        ListController.OnListItemUpdated += SlotUpdateHandler;
        ListController.OnListInitialised += SetupListPanel;
    }

  /// <summary>
  /// Removes the same two handlers that Start added, so the list stops calling into this panel once
  /// it is destroyed.
  /// </summary>
  private void OnDestroy () {
    this.ListController.OnListItemUpdated -= SlotUpdateHandler;
    this.ListController.OnListInitialised -= SetupListPanel;
  }

    /// <summary>
    /// Opens the window through the PlayMaker event and hides all four action buttons.
    /// </summary>
    public void ShowHouseEditPanel()
    {
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        Button_House_In.SetActive(false);
        Button_House_Out.SetActive(false);
        Button_House_Up.SetActive(false);
        Button_House_Down.SetActive(false);
    }

    void SetupListPanel()
    {
        // The house list must load first, because SlotUpdateHandler calls load_house_list.Contains
        // and would fail on a null list.
        LoadHouseListFromLocal();
        ShowSeedList();
    }

    void ShowSeedList()
    {
        setList = msystem.CreateHaveSeedList(false);
        // Text 428 is formatted with the number of owned seeds.
        Label_Subtitle_Seed.text = string.Format(msystem.TextLoad(428), setList.Count);

        // After the capacity is resized and the items are refreshed, the loop pushes fresh rows
        // into each item that is currently visible.
        ListController.Capacity = setList.Count;
        ListController.RefreshListItems();

        for(var i = 0; i < ListController.Capacity; i++)
        {
          if(ListController.IsListItemVisible(i))
          {
            SlotUpdateHandler(ListController.GetListItemAt(i), i);
          }
        }
    }

    /// <summary>
    /// Fills one reused list item from row i and names it with the seed id, so ChangeStateSeed can
    /// find it by name. The tint is set on both branches because a reused item may still carry an
    /// old highlight. The disable overlay is shown for seeds already in the house list.
    /// </summary>
    public void SlotUpdateHandler(GameObject target, int i)
  {

        string seed_id = setList[i]["item_id"];
        target.name = setList[i]["item_id"];
        target.transform.Find("seed_icon").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, setList[i]["sprite"]);
        target.transform.Find("seed_name").GetComponent<UILabel>().text = setList[i][msystem.toLocalizingExtension("name")];
        target.transform.Find("seed_group").GetComponent<UILabel>().text = setList[i][msystem.toLocalizingExtension("group_name")];

        if (select_seed_id == seed_id)
      {
            target.transform.Find("select").GetComponent<UISprite>().color = Color_On;
        }
      else
      {
            target.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
        }

    target.transform.Find("disable").gameObject.SetActive(load_house_list.Contains(seed_id));
    }

    /// <summary>
    /// Rebuilds the house list from the stored array and skips null or empty entries. When nothing
    /// is stored, the list stays empty. The grid is then redrawn.
    /// </summary>
    void LoadHouseListFromLocal()
    {
        load_house_list = new List<string>();            
        if(Load.LoadStringArray("HOUSELIST") != null){
            string[] temp = Load.LoadStringArray("HOUSELIST");
            foreach(string li in temp)
            {            
                if(!string.IsNullOrEmpty(li)){
                    load_house_list.Add(li);
                }
            }
        }
        ShowHouseList();
    }

    /// <summary>
    /// Draws the first load_house_count entries into the grid's existing children and hides the
    /// rest. For example, with 3 entries and 20 children, children 0 to 2 are active and named "0",
    /// "1" and "2", and the others are inactive. Entries beyond childCount are not drawn.
    /// </summary>
    void ShowHouseList() {
        load_house_count = msystem.StringArrayCount(load_house_list.ToArray());

        // With an empty list, the hint text replaces the grid and no action button is left
        // visible.
        if(load_house_count == 0){
            HouseListText.SetActive(true);
            Button_House_In.SetActive(false);
            Button_House_Out.SetActive(false);
            Button_House_Up.SetActive(false);
            Button_House_Down.SetActive(false);
        }else{
            HouseListText.SetActive(false);
        }

        Label_Subtitle_House.text = string.Format(msystem.TextLoad(429), load_house_count);


        for (int i = 0; i < GridSetHouse.transform.childCount; i++)
        {
            GameObject slot = GridSetHouse.transform.GetChild(i).gameObject;

            if (i < load_house_count)
            {
                slot.SetActive(true);
                // This name is what HouseListTouch stores in select_house_id and what the move
                // methods rewrite after a swap.
                slot.name = i.ToString();
                Dictionary<string, string> seed_data = msystem.LoadSeedDataTypeDictionary(load_house_list[i]);
                slot.transform.Find("seed_icon").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seed_data["sprite"]);
                slot.transform.Find("seed_name").GetComponent<UILabel>().text = seed_data[msystem.toLocalizingExtension("name")];
                slot.transform.Find("seed_group").GetComponent<UILabel>().text = seed_data[msystem.toLocalizingExtension("group_name")];
            }
            else
            {
                slot.SetActive(false);
            }
        }
        // Tells the NGUI grid to lay out its active children again.
        GridSetHouse.repositionNow = true;
    }

    /// <summary>
    /// The handler receives a child of the seed item, so it works on the parent. Tapping an item
    /// that is already tinted clears its tint and hides In. Tapping the selected seed again resets
    /// the selection to "0". Tapping another seed moves the highlight to it and drops any house
    /// selection.
    /// </summary>
    void SeedListTouch(GameObject a_SeedList)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        if (load_house_count < 20)
        {
            Button_House_In.SetActive(true);
        }
        // A seed tap ends any house selection, so the house-edit buttons go away.
        Button_House_Out.SetActive(false);
        Button_House_Up.SetActive(false);
        Button_House_Down.SetActive(false);

        UISprite select_sprite = a_SeedList.transform.parent.Find("select").GetComponent<UISprite>();
        if (select_sprite.color.a > 0)
        {
            select_sprite.color = Color.clear;
            Button_House_In.SetActive(false);
        }
        else
        {
            select_sprite.color = Color_On;
        }

        if (select_seed_id == a_SeedList.transform.parent.name)
        {
            select_seed_id = "0";

            if (select_prev != null){
                select_prev.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
                select_prev = null;
            }
        }
        else
        {
            if(select_prev != null){
                select_prev.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
            }
            select_prev = a_SeedList.transform.parent.gameObject;

            select_seed_id = a_SeedList.transform.parent.name;
            // Clearing this makes the next tap on any house slot count as a new selection.
            select_house_id = string.Empty;
        }
    }

  public void HouseListTouch_v2()
  {
    Debug.Log("HouseListTouch_v2");
  }

    /// <summary>
    /// Works like SeedListTouch but on the house grid. Selecting a house slot drops any seed
    /// selection, so In is always hidden here.
    /// </summary>
    public void HouseListTouch(GameObject a_ngui)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

        select_house_list_slot = a_ngui.transform.parent.gameObject;

        // A second tap on the same slot clears the selection and hides the remove and move buttons.
        if (select_house_id.Equals(a_ngui.transform.parent.name))
        {
            if (select_prev != null){
                select_house_id = string.Empty;
                select_prev.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
                select_prev = null;
            }
        }
        else
        {
            if(select_prev != null){
                select_prev.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
            }                

            select_prev = select_house_list_slot;
            select_seed_id = "0";

            select_house_id = select_house_list_slot.name;
            UISprite select_sprite = a_ngui.transform.parent.Find("select").GetComponent<UISprite>();
            if (select_sprite.color.a > 0)
            {
                select_sprite.color = Color.clear;
            }
            else
            {
                select_sprite.color = Color_On;
            }
        }


        Button_House_In.SetActive(false);
        // Out, Up and Down are visible exactly when some slot is still highlighted after the tap.
        Button_House_Out.SetActive(select_prev != null);
        Button_House_Up.SetActive(select_prev != null);
        Button_House_Down.SetActive(select_prev != null);
    }

    /// <summary>
    /// Appends the selected seed id if it is not already in the list, and otherwise shows alert
    /// 420. ChangeStateSeed then clears the seed item's tint and sets its overlay to match
    /// membership. Because that tint is cleared, select_prev is simply dropped.
    /// </summary>
    void HouseIn()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        select_prev = null;

        if (!load_house_list.Contains(select_seed_id))
        {
            load_house_list.Add(select_seed_id);
            ShowHouseList();
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(420),msystem.TextLoad(3),0,string.Empty);
        }

        ChangeStateSeed(select_seed_id, load_house_list.Contains(select_seed_id));


        select_seed_id = "0";
            
        Button_House_In.SetActive(false); 
    }
    /// <summary>
    /// Removes the entry at the selected index and first re-enables that seed's item in the seed
    /// list.
    /// </summary>
    void HouseOut()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

        if (load_house_list.Count > 0)
        {
            if (load_house_list.Contains(load_house_list[select_house_id.ToInt()]))
            {
                ChangeStateSeed(load_house_list[select_house_id.ToInt()], false);

                load_house_list.RemoveAt(select_house_id.ToInt());
                ShowHouseList();
            }                        
        }

        // If the removed entry was the last one, the selected index now points past the end. For
        // example, removing index 4 from 5 entries leaves a count of 4, so the buttons hide and
        // the highlight clears. Otherwise the same slot stays selected and now shows the next
        // entry.
        if(select_house_id.ToInt() == load_house_list.Count){
            Button_House_Out.SetActive(false);
            Button_House_Up.SetActive(false);
            Button_House_Down.SetActive(false);                
            select_prev.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
            select_prev = null;
        }
    }

    /// <summary>
    /// Looks up the seed item by its name among SeedListGrid's direct children. It does nothing
    /// when no child has that name.
    /// </summary>
    void ChangeStateSeed(string seed_id, bool a_contains)
    {
        if (SeedListGrid.transform.Find(seed_id)) {
            GameObject seed_slot = SeedListGrid.transform.Find(seed_id).gameObject;            
            seed_slot.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
            seed_slot.transform.Find("disable").gameObject.SetActive(a_contains);
        }
    }

    /// <summary>
    /// Clears the tint of the slot with the selected slot's name, found under that slot's parent
    /// grid.
    /// </summary>
    void DisableSelectHouse()
    {
        GameObject grid = select_house_list_slot.transform.parent.gameObject;
        GameObject house_slot = grid.transform.Find(select_house_list_slot.name).gameObject;        
        house_slot.transform.Find("select").GetComponent<UISprite>().color = Color.clear;
    }

    /// <summary>
    /// Swaps the selected entry with the one a_move places away and makes the selection follow it.
    /// For example, with index "2" and a_move -1, entries 2 and 1 swap and select_house_id becomes
    /// "1". Callers must keep the target index in range.
    /// </summary>
    void ReSelectMove(int a_move)
    {
        string temp = load_house_list[select_house_id.ToInt()];
        load_house_list[select_house_id.ToInt()] = load_house_list[select_house_id.ToInt() + a_move];
        load_house_list[select_house_id.ToInt() + a_move] = temp;

        select_house_id = string.Format("{0:D}", select_house_id.ToInt() + a_move);
    }

    /// <summary>
    /// Uses the highlighted slot's sibling index as its position. For example, a slot at 3 moves to
    /// 2, and the slot pushed down to 3 is renamed "3" so names match indexes again. At the top,
    /// alert 425 is shown instead.
    /// </summary>
    void HouseMoveUp()
    {
        int slot_index = select_prev.transform.GetSiblingIndex();

        if(slot_index > 0){
            ReSelectMove(-1);

            select_prev.transform.SetSiblingIndex(slot_index - 1);
            select_prev.name = string.Format("{0:D}", slot_index - 1);
            // After SetSiblingIndex, the child at the old index is the neighbour that was
            // displaced.
            select_prev.transform.parent.GetChild(slot_index).name = string.Format("{0:D}", slot_index);
            GridSetHouse.repositionNow = true;
        }else{
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(425),msystem.TextLoad(3), 0, string.Empty);
        }
    }

    void HouseMoveDown()
    {
        int slot_index = select_prev.transform.GetSiblingIndex();
        Debug.Log(slot_index + "/" +load_house_list.Count);

        // The bound is the entry count and not childCount, so a slot cannot move into the hidden,
        // unused slots.
        if(slot_index < load_house_list.Count - 1){
            ReSelectMove(1);

            select_prev.transform.SetSiblingIndex(slot_index + 1);
            select_prev.name = string.Format("{0:D}", slot_index + 1);
            select_prev.transform.parent.GetChild(slot_index).name = string.Format("{0:D}", slot_index);
            GridSetHouse.repositionNow = true;
        }else{
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(425),msystem.TextLoad(3), 0, string.Empty);
        }
    }

    /// <summary>
    /// With an empty list, the player chooses between ResetHouseData and ContinueEdit. With 1 to 4
    /// entries, alert 427 is shown and nothing is saved. With 5 or more, message 422 is shown and
    /// the list is saved.
    /// </summary>
    void HouseConfigConfirm()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        if (load_house_list.Count <= 0) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(426),msystem.TextLoad(3), gameObject, "ResetHouseData", "ContinueEdit", 0);
        } else if (load_house_list.Count > 0 && load_house_list.Count < 5) {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(427),msystem.TextLoad(3),0,string.Empty);


        } else {
            GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(422),msystem.TextLoad(3),0,string.Empty);
            ConfirmComplete();
        }
    }

    /// <summary>
    /// Deletes the stored list, then returns to the menu4 bottom menu and closes the window.
    /// </summary>
    void ResetHouseData(){
        Save.Delete("HOUSELIST");
        GameObject.Find("main_bottom").GetComponent<Menu_Bottom>().ShowMainMenu("menu4",true);
        CloseWin();
    }

    void ConfirmComplete()
    {
        // Overwrites the stored HOUSELIST with the edited order.
        Save.SaveStringArray("HOUSELIST", load_house_list.ToArray());
        GameObject.Find("main_bottom").GetComponent<Menu_Bottom>().ShowMainMenu("menu4",true);
        CloseWin();
    }

    void ContinueEdit()
    {
        // Keeps the window open and redraws the grid from the in-memory list.
        ShowHouseList();
    }

    void CloseWin()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
}
