/*
 * Shows the illustration collection as rows of six icons in a dynamic list. When the list
 * initialises, the previous icon bundle is unloaded and icon_illust.unity3d is loaded. The shown
 * table rows are filtered into getDB, their indices are grouped into rows in setList, and the list
 * capacity is set to the row count. Each row is then filled through UpdateContentStory, both for
 * the rows visible at load time and whenever the list updates a row. The return target stored by
 * ShowCollectionList_Illust is copied onto icons as rows are filled. CloseWin unloads the bundle
 * and fires the FSM close event.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

using OwlDataManager = OwlDataAssetComponent.OwlDataAssetManager;

public class CollectionBook_Illust : MonoBehaviour {

	public GameObject Object_Grid;
	public UILabel Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;
	/// <summary>
	/// Maps dense indices starting at 0 to the illust table rows that passed the filter.
	/// </summary>
	Dictionary<int,Dictionary<string,string>> getDB;
	/// <summary>
	/// Maps each row number to up to six getDB indices.
	/// </summary>
	Dictionary<int, List<int>> setList;
	public Syderex.OwlNGUIExtensions.OwlNGUIDynamicList ListController;

	GameObject set_return_obj;
	string set_send_msg;
	
	tk2dSpriteCollectionData icon_illust_col;
	private GameObject get_prev_scroll_bar;
    private bool isCloseWin = false;

	//============================================================================
	// Functions
	//============================================================================
	void Start () {
		msystem.Font_Reset (gameObject);

		// Hides the combine panel's scroll bar while this window exists. OnDestroy turns it back
		// on.
		if( GameObject.Find ("Scroll_Bar_CombinePanel")){
			get_prev_scroll_bar = GameObject.Find ("Scroll_Bar_CombinePanel").gameObject;
			get_prev_scroll_bar.SetActive(false);
		}
		
		ListController.OnListItemUpdated += SlotUpdateHandler; // 적절한 이벤트 핸들러 등록
		ListController.OnListInitialised += MyListInitialisedHandler;
	}
	
	void OnDestroy()
	{
		if( get_prev_scroll_bar != null ){
			get_prev_scroll_bar.SetActive(true);
			get_prev_scroll_bar = null;
		}
		
		ListController.OnListItemUpdated -= SlotUpdateHandler; // 등록한 이벤트 핸들러 해제
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}
	
	private void MyListInitialisedHandler()
	{
		// Unload(true) also destroys assets already loaded from the old bundle, so icon sprites
		// must be reset afterwards.
		UnloadAssets();
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_illust.unity3d", LoadIllustIcon);
	}
	
	private void UnloadAssets()
	{
		if( Memory.Instance.get_AssetBundle_IconIllust != null )
		{
			Memory.Instance.get_AssetBundle_IconIllust.Unload( true );
		}
    }
    
    private void LoadIllustIcon(AssetBundle tmp_AssetBundle)
    {
        icon_illust_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_illust");
        Memory.Instance.get_AssetBundle_IconIllust = tmp_AssetBundle;

        Dictionary<int, Dictionary<string, string>> tableData = null; 
        // The loop reads tableData by keys 0 to Count-1, so the returned keys must run
        // consecutively from 0.
        tableData = OwlDataManager.Instance.FindData("db_illust_list_v2", "show", "1");
        getDB = new Dictionary<int, Dictionary<string, string>>();
        int p_nCount = 0; // 도감 갱신
        for (int i = 0; i < tableData.Count; i++)
        {
            // A row is kept if it is unlocked, if the Content_Free setting is "0", or if its
            // show_type is "-". Other locked rows are dropped.
            if(msystem.LoadTamhumData(tableData[i]["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0")
            {
                getDB.Add(p_nCount, tableData[i]);
                p_nCount++;
            }
            else if(tableData[i]["show_type"] == "-")
            {
                getDB.Add(p_nCount, tableData[i]);
                p_nCount++;
            }
        }
        
        // 최대 숫자 만큼 분배
        setList = new Dictionary<int, List<int>>();
        List<int> iList = new List<int>();
        int setCnt = 0;
        for (int i = 0; i < getDB.Count; i++) {

            iList.Add (i);

            // For example, 14 entries give row 0 = 0-5, row 1 = 6-11 and row 2 = 12-13, the last
            // row being added after the loop.
            if( i % 6 == 5 ){
                setList.Add(setCnt,iList);
                iList = new List<int>();
                setCnt++;
            }
        }
        // This always adds the trailing list. With 12 entries the third row is empty, and with
        // none, Capacity is 1.
        setList.Add(setCnt,iList);

        ListController.Capacity = setList.Count;
        ListController.RefreshListItems();
        
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        
        ShowIllustCollection();
    }
    
    public void SlotUpdateHandler(GameObject target, int index)
    {
        UpdateContentStory(target, index);
    }
    
    private void UpdateContentStory(GameObject target, int i)
    {
        // 칸마다 붙은 풀 콘트롤러 단위로 루프를 돌림
        for(int l = 0; l < target.transform.childCount; l++)
        {
            // 풀 콘트롤러 하나를 가리키게 됨
            GameObject tmp_Obj = target.transform.GetChild (l).gameObject;
            
            // set_list 안에 있다면 셋팅값으로 정해진 경우만 출력
            if(l < setList[i].Count)
            {
                tmp_Obj.SetActive(true);
                CollectionBook_Icon cbi = tmp_Obj.GetComponent<CollectionBook_Icon>();
                tk2dBaseSprite cbi_Sprite = tmp_Obj.GetComponent<tk2dBaseSprite>();
                
                
                 // 해금 여부에 대한 정보 불러오기
                if( (msystem.LoadTamhumData(getDB[setList[i][l]]["check_tamhurm"].ToInt()) > 0 || msystem.SettingDevLoad("Content_Free") == "0"))
                {
                    cbi.touched = true;
                    cbi.item_id = getDB[setList[i][l]]["id"].ToInt();
                    cbi.item_type = "illust";
                    cbi.return_object = set_return_obj;
                    cbi.return_sendmsg = set_send_msg;

                    // Confirm will then fire close_win on this window's own FSM.
                    cbi.close_win = this.gameObject;
                    
                    cbi_Sprite.SetSprite( icon_illust_col , getDB[setList[i][l]]["file_name"] );
                    
                }else{
                    cbi.touched = false;
                    // info2 chooses the placeholder sprite. Any other value leaves the sprite
                    // unchanged.
                    if(getDB[setList[i][l]]["info2"] == "1")
                    {
                        cbi_Sprite.SetSprite( Memory.Instance.Asset_icon_mand_asset_col , "mandrake_n_empty");
                    }
                    else if(getDB[setList[i][l]]["info2"] == "2")
                    {
                        cbi_Sprite.SetSprite( Memory.Instance.Asset_icon_mand_asset_col , "mandrake_r_empty");
                    }
                    else if(getDB[setList[i][l]]["info2"] == "3")
                    {
                        cbi_Sprite.SetSprite( Memory.Instance.Asset_icon_mand_asset_col , "mandrake_n_empty");
                    }
                    
                }
            }
            // set_list를 초과한 상황이라면 (루프를 돔면서 생긴구분이 비활성화로 변하면서 비우기)
            else
            {
                // Hides slots beyond the row's size, so a final row of two hides four children.
                tmp_Obj.SetActive(false);
            }
        }
    }
    
    private void ShowIllustCollection()
    {
        // Fills every row that is visible now, then plays the show animation.
        for (int i = 0; i < ListController.Capacity; i++)
		{
			if (ListController.IsListItemVisible(i))
			{
				UpdateContentStory(ListController.GetListItemAt(i), i);
			}
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	public void CloseWin()
    {
        // Makes repeated close calls unload the bundle and fire the event only once.
        if (isCloseWin)
        {
            return;
        }
        isCloseWin = true;
        Object_Grid.SetActive (false);
		UnloadAssets();
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	void ResetBackbutton(){
		Memory.Instance.BackButton = false;
	}
	
	public void ShowCollectionList_Illust(GameObject return_obj = null, string send_msg = null){

		// Passing nulls leaves icons opening detail panels instead of returning an id.
		set_return_obj = return_obj;
		set_send_msg = send_msg;

		// 도감 요소 갯수채우기
		Object_Title_Label.text = msystem.TextLoad (56);
		// Displays owned/total, for example "3/20".
		Object_Count_Label.text = string.Format ("{0}/{1}",msystem.GetIllustHaveCount (),msystem.GetFullIllustCount ());
	}
}
