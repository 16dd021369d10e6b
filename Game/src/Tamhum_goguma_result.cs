/*
 * Plays back a precomputed walk result for a selected character, then shows the rewards.
 * ShowWindow stores the move list and counters, lays out the tiles and box objects, and starts
 * loading the character's animation bundle. LoadAniGroup, the load callback, assigns the clips and
 * fires the start events for the window and the player FSM. For each step, NextMoveDirect sends
 * the next move_dir event to the player FSM, and ChageTile records coins, boxes and tile changes
 * and advances move_count. Once the list is used up, ViewBoxReward fills the result grid, and
 * CloseWin ends the session and unloads the bundle through UnLoadAsset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;

public class Tamhum_goguma_result : MonoBehaviour {
	public PlayMakerFSM EventBanner;
	public tk2dSpriteAnimator player_chara;
	public GameObject TileGroup;
	public GameObject ObjectGroup;
	public tk2dTextMesh GetCoinCount;
	public tk2dTextMesh RestWalkCount;
	public tk2dTextMesh GetBoxCount;
	public GameObject Fx_Box;
	public GameObject Fx_Coin;
	public GameObject ResultWindow;
	public GameObject ResultGrid;
	public GameObject ResultViewButton;
	public UIScrollBar ResultViewScrollBar;
	public GameObject ResultBoxNaiText;

	GameObject[] Tiles;
	GameObject[] Objects;
	/// <summary>
	/// One entry per step, read by the keys move_dir, box, box_pos, item_type, item_id, item_cnt
	/// and tile_index.
	/// </summary>
	List<Dictionary<string, string>> MoveList = new List<Dictionary<string, string>>();
	/// <summary>
	/// Index of the current step in MoveList. Only ChageTile increments it, and NextMoveDirect ends
	/// the walk when it equals MoveList.Count.
	/// </summary>
	int move_count;
	/// <summary>
	/// tile_index values that have already popped in, so a tile revisited by a later step is moved
	/// but not animated again.
	/// </summary>
	List<string> ChangeTileList = new List<string>();
	int origin_walk_count;
	PlayMakerFSM player_fsm;
	int select_id;
	tk2dSpriteCollectionData LoadCollectionData;
	tk2dSpriteAnimation LoadSpriteAnimation;
	int get_move_coin;
	/// <summary>
	/// Number of boxes picked up so far, shown in GetBoxCount.
	/// </summary>
	int get_box_index;
	/// <summary>
	/// Value handed to the player FSM's speed variable on each step; ShowResult sets it to 0.
	/// </summary>
	float move_speed = 1;
	/// <summary>
	/// Cleared by ShowResult, after which no further coin or box effects or their sounds play.
	/// </summary>
	bool sound_play = true;
	/// <summary>
	/// Reward rows in pickup order; ViewBoxReward appends the coin total and the EquipSkill entries
	/// after the boxes gathered by ChageTile.
	/// </summary>
	List<Dictionary<string, string>> getBoxResult = new List<Dictionary<string, string>>();
	/// <summary>
	/// Starts as the entry's mandType but may be replaced by the parent's, and decides which
	/// collection LoadAniGroup loads.
	/// </summary>
	string load_mand_type;

	List<Dictionary<string, string>> getEquipSkill_Box= new List<Dictionary<string, string>>();

	public void UnLoadAsset()
	{
		if(Memory.Instance.get_AssetBundle_AniGroup_1 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_1.Unload(true);
		}

		LoadCollectionData = null;
		LoadSpriteAnimation = null;
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.close);
		// Find returns null when no Tamhum_Main(Clone) exists, which the if treats as false, so
		// SetNewLabel runs only when that screen is present.
		if(GameObject.Find("Tamhum_Main(Clone)"))
		{
			GameObject.Find("Tamhum_Main(Clone)").gameObject.GetComponent<Tamhum_goguma>().SetNewLabel();
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		UnLoadAsset();

		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ResumeMain();
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// MoveList, origin_walk_count, select_id and getEquipSkill_Box are stored before
	/// LoadCharaAsset, because its callback starts the player FSM and the later steps read these
	/// values. temp_box_layer holds one "row,col" string per box.
	/// </summary>
	public void ShowWindow(List<Dictionary<string, string>> a_result, int a_select_id, int a_origin_walk_count, List<string> temp_box_layer, List<string> temp_box_info, List<Dictionary<string, string>> EquipSkill_Box)
	{

		msystem.Font_Reset(gameObject);
		// The main BGM channel is turned down to a near-zero volume before the result track
		// starts.
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().SetVolume(Memory.Instance.MainBGM_Chanel, 0.0001f, 0f);
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_ID((int)bgm_list.move_end);

		MoveList = a_result;
		origin_walk_count = a_origin_walk_count;
		select_id = a_select_id;
		getEquipSkill_Box = EquipSkill_Box;

		ResultBoxNaiText.SetActive(false);
		
		player_fsm = player_chara.GetComponent<PlayMakerFSM>();

		ShowEventBanner();

		LoadCharaAsset();

		//타일전체
		Tiles = new GameObject[TileGroup.transform.childCount];
		// Each tile is renamed to its child index, so Tiles[i] is the tile named i; ChageTile uses
		// Tiles[move_count], one tile per step.
		for(int i=0;i<TileGroup.transform.childCount;i++)
		{
			Tiles[i] = TileGroup.transform.GetChild(i).gameObject;
			Tiles[i].name = i.ToString();
		}

		//오브젝트전체
		Objects = new GameObject[20];
		// Box objects are taken from ObjectGroup's children in the same order as temp_box_layer.
		for(int i=0;i<temp_box_layer.Count;i++)
		{
			string[] pos_dt = temp_box_layer[i].Split(',');

			//1 row 2 col
			Objects[i] = ObjectGroup.transform.GetChild(i).gameObject;
			// The name is col_row, the format ChageTile's Find expects in box_pos. Example: "2,3"
			// gives the name "3_2" and the local position (120, -64, -0.02), so columns are 40
			// units apart, rows step 32 units down, and lower rows sit further along negative z.
			Objects[i].name = string.Format("{0}_{1}", pos_dt[1] ,pos_dt[0]);
			Objects[i].transform.localPosition = new Vector3(pos_dt[1].ToInt() * 40 ,pos_dt[0].ToInt() * -32, (pos_dt[0].ToInt()) * -0.01f ) ;
			Objects[i].transform.localScale = new Vector3(1,1,1);
		}

		
		GetCoinCount.text = "0";
		// Coins per step come from the treasure_move_get_coin setting; RefrashCount multiplies
		// them by move_count.
		get_move_coin = msystem.SettingLoad("treasure_move_get_coin").ToInt();
		RefrashCount();
	}

	void ShowEventBanner()
	{
		if(Memory.Instance.TreasuerEventBanner != null)
		{
			EventBanner.Fsm.Variables.GetFsmTexture("Texture").Value = Memory.Instance.TreasuerEventBanner;
			EventBanner.Fsm.Event("show_win");
		}
	}

	/// <summary>
	/// Chooses the bundle from the selected TreasureMandrakeList entry. With mandType "2" and
	/// attribute "1", the bundle named by anime_asset is loaded. With mandType "2" and any other
	/// attribute, parent data is used: a parent_type "2" parent supplies anime_asset and
	/// anime_clip, and any other parent supplies mandType, group and anime_clip, after which
	/// ani_group_{group} is loaded. Every other mandType loads ani_group_{group}. Values copied
	/// from the parent are written back into the shared Memory entry.
	/// </summary>
	void LoadCharaAsset()
	{
		load_mand_type = Memory.Instance.TreasureMandrakeList[select_id]["mandType"];
		if(load_mand_type == "2")
		{
			if(Memory.Instance.TreasureMandrakeList[select_id]["attribute"] == "1")
			{
				GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]), LoadAniGroup);
			}
			else
			{
				if(Memory.Instance.TreasureMandrakeList[select_id]["attribute"] != "1")
				{
					Dictionary<string, string> parent_data = msystem.GetMandrakeData(Memory.Instance.TreasureMandrakeList[select_id]["parent_type"], Memory.Instance.TreasureMandrakeList[select_id]["parent_id"]);
					if(Memory.Instance.TreasureMandrakeList[select_id]["parent_type"] == "2")
					{
						//퍼펙트 체인지면
						Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"] = parent_data["anime_asset"];
						Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"] = parent_data["anime_clip"];
						GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]), LoadAniGroup);
					}
					else
					{
						// load_mand_type switches to the parent's type so that LoadAniGroup picks
						// the matching collection name.
						load_mand_type = parent_data["mandType"];
						Memory.Instance.TreasureMandrakeList[select_id]["group"] = parent_data["group"];	
						Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"] = parent_data["anime_clip"];	
						GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["group"]), LoadAniGroup);
					}

				}
			}
		}
		else
		{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["group"]), LoadAniGroup);
		}
	}

	/// <summary>
	/// Callback for every branch of LoadCharaAsset. Clip names are anime_clip plus a suffix: for
	/// anime_clip X, the stop clip is X_1, the move clip X_2 and the touch clip X_3.
	/// </summary>
	void LoadAniGroup(AssetBundle tmp_AssetBundle)
	{
		player_fsm.Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1", Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);
		player_fsm.Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);
		player_fsm.Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);

		// Type "2" characters use a collection named after anime_asset and the others use
		// ani_group_{group}; the animation library is the asset named clip in both cases.
		if(load_mand_type == "2")
		{
			LoadCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,string.Format("{0}", Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]));
			player_fsm.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}", Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]);
		}
		else
		{
			LoadCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,string.Format("ani_group_{0}", Memory.Instance.TreasureMandrakeList[select_id]["group"]));
			player_fsm.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("ani_group_{0}", Memory.Instance.TreasureMandrakeList[select_id]["group"]);
		}

		LoadSpriteAnimation = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle,"clip");
		// Kept in Memory so that UnLoadAsset can release it when the window closes.
		Memory.Instance.get_AssetBundle_AniGroup_1 = tmp_AssetBundle;
		player_chara.Library = LoadSpriteAnimation;
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.goguma_appear);
		// The window and the player FSM start only here, so the walk begins after the animations
		// are assigned.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		player_fsm.Fsm.Event("start");

	}

	void ShowResult()
	{
		// Hides the view button by scaling it to zero. From here on, the remaining steps pass
		// speed 0 to the FSM, and ChageTile no longer spawns effects or plays their sounds.
		ResultViewButton.transform.localScale = new Vector3(0,0,0);
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.plant_move);
		move_speed = 0;

		sound_play = false;
	}

	/// <summary>
	/// Builds the final reward list and fills the grid. The coin entry takes the text shown in
	/// GetCoinCount as its count, that is, move_count * get_move_coin at this moment. It comes
	/// after any box rewards, and the EquipSkill entries come last.
	/// </summary>
	void ViewBoxReward()
	{
		Dictionary<string, string>  tmp_data= new Dictionary<string, string>();
		tmp_data.Add("item_type", "0");
		tmp_data.Add("item_id", "1");
		tmp_data.Add("item_cnt", GetCoinCount.text);
		tmp_data.Add("box_type", "0");
		getBoxResult.Add(tmp_data);

		if(getEquipSkill_Box.Count > 0)
		{
			for(int i=0;i<getEquipSkill_Box.Count;i++)
			{
				getBoxResult.Add(getEquipSkill_Box[i]);
			}
		}

		if(getBoxResult.Count <= 0)
		{
			ResultBoxNaiText.SetActive(true);
		}

		// Each grid child shows getBoxResult[i] when that entry exists; the remaining slots are
		// deactivated.
		for(int i=0;i<ResultGrid.transform.childCount;i++)
		{
			GameObject result_slot = ResultGrid.transform.GetChild(i).gameObject;
			if(i < getBoxResult.Count)
			{
				// item_type picks the label and the icon: 0 is coins, 1 and 2 use fixed text ids
				// per item_id, and 6 reads both from db_combine_mate_list_v2.
				switch(getBoxResult[i]["item_type"])
				{
				case "0":
					result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(452);
					result_slot.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_04");
					break;
				case "1":
					switch(getBoxResult[i]["item_id"])
					{
					case "1":
						result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(87);
						break;
					case "2":
						result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(88);
						break;
					}
					// The icon lookup key new_fid is item_type*100 followed by item_id as text;
					// type 1 with id 2 gives "1002", and type 2 with id 140 gives "200140".
					result_slot.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mail_icon_setting", "new_fid", string.Format("{0}{1}",(getBoxResult[i]["item_type"].ToInt() * 100).ToString(), getBoxResult[i]["item_id"]))[0]["icon"]);
					break;
				case "2":
					switch(getBoxResult[i]["item_id"])
					{
					case "140":
						result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(90);
						break;
					case "141":
						result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(387);
						break;
					case "142":
						result_slot.transform.Find("name_label").GetComponent<UILabel>().text = msystem.TextLoad(388);
						break;
					}
					result_slot.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mail_icon_setting", "new_fid", string.Format("{0}{1}",(getBoxResult[i]["item_type"].ToInt() * 100).ToString(), getBoxResult[i]["item_id"]))[0]["icon"]);
					break;
				//카드아이템
				case "6":
					result_slot.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", getBoxResult[i]["item_id"]));
					result_slot.transform.Find("name_label").GetComponent<UILabel>().text = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", msystem.toLocalizingExtension("name"), getBoxResult[i]["item_id"]);
					break;
				}

				result_slot.transform.Find("count_label").GetComponent<tk2dTextMesh>().text = getBoxResult[i]["item_cnt"];
				tk2dSlicedSprite icon_frame = result_slot.transform.Find("icon_frame").GetComponent<tk2dSlicedSprite>();
				tk2dSlicedSprite main_frame = result_slot.transform.Find("main_frame").GetComponent<tk2dSlicedSprite>();
				// A box_type of "1" tints the frames blue and anything else pink; the entries
				// built in this class always use "0".
				if(getBoxResult[i]["box_type"] == "1")
				{
					icon_frame.color = msystem.SetColor(135,200,214);
					main_frame.color = msystem.SetColor(155,243,251);
				}
				else
				{
					icon_frame.color = msystem.SetColor(228,144,156);
					main_frame.color = msystem.SetColor(255,214,221);
				}
				
			}
			else
			{
				result_slot.SetActive(false);
			}			
		}
		ResultGrid.GetComponent<UIGrid>().repositionNow = true;
		ResultViewScrollBar.value = 1;
		// The window scales to 1 over 0.3 seconds after a 4 second delay. The onstart string must
		// match ViewResultSoundPlay, which iTween calls on this gameObject when the tween starts.
		Hashtable args = new Hashtable();
		args.Add("x", 1);
		args.Add("y", 1);
		args.Add("delay", 4f);
		args.Add("time", 0.3f);
		args.Add("easetype", "easeInOutQuad");
		args.Add("onstart", "ViewResultSoundPlay");
        args.Add("onstarttarget", gameObject);
		iTween.ScaleTo(ResultWindow,args);
	}

	public void ViewResultSoundPlay()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.crystal_1);
	}

	void ShowFxBox(float x, float y, float z)
	{
		// The sound and the spawned effect happen only while sound_play is true; the effect prefab
		// runs its own start_move event.
		if(sound_play)
		{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.goguma_box_get);
			GameObject tmp_obj = Instantiate(Fx_Box, new Vector3(x,y,z), Quaternion.identity);
			tmp_obj.GetComponent<PlayMakerFSM>().Fsm.Event("start_move");
		}
		
	}

	void ShowFxCoin(float x, float y, float z)
	{
		if(sound_play)
		{
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID((int)se_list.goguma_get);
			GameObject tmp_obj = Instantiate(Fx_Coin, new Vector3(x,y,z), Quaternion.identity);
			tmp_obj.GetComponent<PlayMakerFSM>().Fsm.Event("start_move");
		}
		
	}

	/// <summary>
	/// Sends the current step's move_dir string as an FSM event, so each move_dir must name an
	/// event of the player FSM. Once move_count reaches the end of the list, play_end is sent and
	/// the rewards are shown.
	/// </summary>
	void NextMoveDirect()
	{
		if(move_count < MoveList.Count)
		{
			player_fsm.Fsm.Variables.GetFsmFloat("speed").Value = move_speed;
			player_fsm.Fsm.Event(MoveList[move_count]["move_dir"]);
		}
		else
		{
			player_fsm.Fsm.Event("play_end");
			ResultViewButton.transform.localScale = new Vector3(0,0,0);
			ViewBoxReward();
		}
	}

	void RefrashCount()
	{
		// Example: after 5 of 12 steps at 10 coins per step, the labels read "50" and "5 / 12",
		// along with the box count.
		GetCoinCount.text = (move_count * get_move_coin).ToString();
		RestWalkCount.text = string.Format("{0} / {1}", move_count, origin_walk_count);
		GetBoxCount.text = get_box_index.ToString();
	}

	/// <summary>
	/// Handles arrival at step move_count and must run once per step, since it is what advances
	/// move_count. A coin effect spawns at the player while effects are enabled. A box value other
	/// than "0" finds the box by box_pos, records its reward with box_type "0" and plays box_1.
	/// </summary>
	void ChageTile()
	{
		ShowFxCoin(player_chara.transform.position.x, player_chara.transform.position.y, -50);
		if(MoveList[move_count]["box"] != "0")
		{
			//박스나오기
			get_box_index++;
			tk2dSpriteAnimator tmp_get_box = ObjectGroup.transform.Find(MoveList[move_count]["box_pos"]).GetComponent<tk2dSpriteAnimator>();
			Vector3 temp_pos = tmp_get_box.transform.position;
			ShowFxBox(temp_pos.x, temp_pos.y, -50);
			Dictionary<string, string>  tmp_data= new Dictionary<string, string>();
			tmp_data.Add("item_type", MoveList[move_count]["item_type"]);
			tmp_data.Add("item_id", MoveList[move_count]["item_id"]);
			tmp_data.Add("item_cnt", MoveList[move_count]["item_cnt"]);
			tmp_data.Add("box_type", "0");
			getBoxResult.Add(tmp_data);
			tmp_get_box.Play("box_1");
		}

		// The step's tile is placed at the player's local position, but its pop-in animation plays
		// only the first time its tile_index appears.
		Tiles[move_count].transform.localPosition = player_chara.transform.localPosition;
		if(!ChangeTileList.Contains(MoveList[move_count]["tile_index"]))
		{
			ChangeTileList.Add(MoveList[move_count]["tile_index"]);
			Hashtable args = new Hashtable();
			args.Add("x", 1);
			args.Add("y", 1);
			args.Add("time", 0.6f);
			args.Add("easetype", "easeOutElastic");
			iTween.ScaleTo(Tiles[move_count],args);
		}
		move_count++;
		RefrashCount();
	}

	
}
