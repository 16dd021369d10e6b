/*
 * Shows the collection reward list. After the list initialises, rows with "get" equal to "1" are
 * read, one icon bundle is loaded, and its atlas is kept for the rows. Each row's drawing is
 * passed on to its CollectionReward_SubStory along with the atlas and its row data. The bundle
 * stays loaded until ResetBackbutton unloads it.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex;
using Syderex.OwlNGUIExtensions.UI;
using Syderex.OwlNGUIExtensions;
using Syderex.CodeExtensions;

public class CollectionReward_Panel : MonoBehaviour {

	public OwlNGUIDynamicList ListController;
	public GameObject Object_Grid;
	public UILabel Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;

	private Dictionary<int, List<string>> set_getDB = new Dictionary<int, List<string>>();
	private string set_cate;

	private Dictionary<int, Dictionary<string, string>> getDB;
	private int load_group_index;
	private int load_group_count;

	private tk2dSpriteCollectionData get_col;

	/// <summary>
	/// Kept loaded because the atlas in get_col is read from it.
	/// </summary>
	public AssetBundle Asset_RewardIcon = null;

	private void Start () {
		msystem.Font_Reset(gameObject);
		ListController.OnListItemUpdated += SlotUpdateHandler;
		ListController.OnListInitialised += MyListInitialisedHandler;
	}
	private void OnDestroy()
	{
		ListController.OnListItemUpdated -= SlotUpdateHandler;
		ListController.OnListInitialised -= MyListInitialisedHandler;
	}

	/// <summary>
	/// Only shows the loading overlay and stores the category; the list is filled once the list
	/// control initialises.
	/// </summary>
	public void ShowCollectionReward(string a_cate = "1")
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		set_cate = a_cate;
	}

	private void MyListInitialisedHandler()
	{
		// Row keys serve directly as list indices in UpdateContentMand.
		getDB = OwlDataAssetManager.Instance.FindData("db_collection_reward", "get", "1");

		GetComponent<AssetBundleLoader>().GetSingleAssetBundle("icon_collection_reward.unity3d", LoadMandrakeIcon);
	}

	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		get_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,"atlas_icon_collection_reward");
		Asset_RewardIcon = tmp_AssetBundle;

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		ViewList();
	}

	/// <summary>
	/// Counts true entries in Memory.Instance.LoadCollectionReward; with 3 true and 10 rows the
	/// label reads "3/10".
	/// </summary>
	private int GetCompleteCount()
	{
		int get_count = 0;
		for(int i = 0; i < Memory.Instance.LoadCollectionReward.Count; i++)
		{
			if(Memory.Instance.LoadCollectionReward[i] == true)
				get_count++;
		}
		return get_count;
	}

	private void ViewList()
	{
		Object_Title_Label.text = msystem.TextLoad(467);
		Object_Count_Label.text = GetCompleteCount().ToString() + "/" + getDB.Count.ToString();
		ListController.Capacity = getDB.Count;
		ListController.RefreshListItems();
		ShowMandrakeCollection();
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
	}

	public void CloseWin()
	{
		Object_Grid.SetActive(false);
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2); //SE
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	private void ResetBackbutton()
	{
		// Unload(true) also destroys the assets loaded from the bundle, including the atlas held
		// in get_col.
		if(Asset_RewardIcon != null)	Asset_RewardIcon.Unload(true);

		Memory.Instance.BackButton = false;
	}

	private void ShowMandrakeCollection()
	{
		for (int i = 0; i < ListController.Capacity; i++)
		{
			if (ListController.IsListItemVisible(i))
			{
				UpdateContentMand(ListController.GetListItemAt(i), i);
			}
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	public void SlotUpdateHandler(GameObject target, int index)
	{
		UpdateContentMand(target, index);
	}


	private void UpdateContentMand(GameObject get_list, int i)
	{
		// The row component takes the atlas and its data row, then redraws itself.
		CollectionReward_SubStory row = get_list.GetComponent<CollectionReward_SubStory>();
		row.set_col	= get_col;
		row.set_Data = getDB[i];
		row.UpdateContent();
	}
}
