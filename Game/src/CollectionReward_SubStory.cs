/*
 * Draws one row of the collection reward list from a database row in set_Data and wires up its
 * reward and sub-story buttons. UpdateContent fills the title, up to three condition slots with
 * progress gauges, the reward preview and the background color, and works out whether every
 * condition is met. It then passes the claimed flag, the met flag and its own UpdateContent to the
 * child CollectionReward_Reward, so a successful claim redraws the row. The sub-story button's
 * state is kept in SubStoryState and read by OnClick_PlaySubStory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class CollectionReward_SubStory : MonoBehaviour {

	// ======================== 선언 ========================

	public tk2dSprite Sprite_PlayButton;

	public tk2dSpriteCollectionData set_col;
	/// <summary>
	/// Must be set before UpdateContent runs. Keys read include save_slot, check_type1..3,
	/// check_id1..3, check_cnt1..3, reward_type, reward_id, reward_value, color_R/G/B and
	/// sub_story.
	/// </summary>
	public Dictionary<string,string> set_Data;

	/// <summary>
	/// Either "yet" (row not yet claimed) or the row's sub_story value. It is left unchanged when
	/// the row has no sub-story, in which case the button is hidden.
	/// </summary>
	private string SubStoryState;

	private void Start(){

		msystem.Font_Reset(gameObject);
	}

	public void OnClick_PlaySubStory(){
		// "yet" shows an alert instead of playing; any other value is passed on as the story id.
		if(SubStoryState=="-"){
			return;
		}else if(SubStoryState=="yet"){
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(536), msystem.TextLoad(3), 0, string.Empty);
		}else{
			GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_SubStory(SubStoryState, set_col);
		}
	}

	/// <summary>
	/// Hides the button by scaling it to zero rather than deactivating it. A locked ("yet") button
	/// is drawn at half alpha but stays clickable so it can show its alert.
	/// </summary>
	private void ShowButton(bool a_show){
		if(a_show==true){
			if(SubStoryState=="yet"){
				Sprite_PlayButton.color = new Color(1, 1, 1, 0.5f);
			}else{
				Sprite_PlayButton.color = new Color(1, 1, 1, 1);
			}
			Sprite_PlayButton.transform.localScale = new Vector2(1f,1f);
		}else{
			Sprite_PlayButton.transform.localScale = new Vector2(0f,0f);
		}
	}

	public void UpdateContent(){

		transform.Find("title").GetComponent<UILabel>().text = string.Format( msystem.TextLoad(486), set_Data["save_slot"], set_Data[msystem.toLocalizingExtension("title")] );

		CollectionReward_Reward Reward_Script = transform.Find("reward").GetComponent<CollectionReward_Reward>();
		// Starts true and any unmet goal clears it.
		bool collectionTake = true;

		// Child objects named "1", "2" and "3" hold the condition slots. A "-" type hides its slot
		// and does not affect collectionTake.
		for(int i = 1 ; i <= 3 ; ++i){
			if(set_Data[ string.Format("check_type{0}", i) ] == "-"){
				transform.Find(i.ToString()).gameObject.SetActive(false);
			}else if(set_Data[ string.Format("check_type{0}", i) ] == "4" || set_Data[ string.Format("check_type{0}", i) ] == "5"){
				transform.Find(i.ToString()).gameObject.SetActive(true);

				bool seedTake = msystem.CheckSeedItem( set_Data[ string.Format("check_id{0}", i) ] );
				if(seedTake==false) collectionTake = false;
				tk2dSprite Mandrake_Sprite = transform.Find(i.ToString()).GetComponent<tk2dSprite>();
				Mandrake_Sprite.SetSprite(set_col, set_Data[ string.Format("sprite_{0}", i) ] );
				CollectionReward_Slot Mandrake_Slot = transform.Find(i.ToString()).GetComponent<CollectionReward_Slot>();

				Mandrake_Slot.mand_type = set_Data[ string.Format("check_type{0}", i) ];
				Mandrake_Slot.mand_id = set_Data[ string.Format("check_id{0}", i) ];

				string mand_name = set_Data[ msystem.toLocalizingExtension( string.Format("Mandrake_Name{0}", i) ) ];
				string info_string = null;
				if(set_Data[ string.Format("check_type{0}", i) ] == "4"){
					info_string = string.Format( msystem.TextLoad(533), mand_name );
				}else if(set_Data[ string.Format("check_type{0}", i) ] == "5"){
					info_string = string.Format( msystem.TextLoad(534), mand_name );
				}
				Mandrake_Slot.string_info1 = info_string;

				GameObject Gauge_Obj = transform.Find(i.ToString()).transform.Find("gauge").gameObject;

				tk2dTextMesh Gauge_TM =		Gauge_Obj.transform.Find("cnt").GetComponent<tk2dTextMesh>();
				tk2dClippedSprite Gauge_CS =	Gauge_Obj.transform.Find("bar").GetComponent<tk2dClippedSprite>();

				// The cv cover is shown while the seed is not owned.
				transform.Find(i.ToString()).transform.Find("cv").gameObject.SetActive(!seedTake);
				if(seedTake==false){
					Gauge_TM.text = "0%";
					Gauge_CS.ClipRect = new Rect(0, 0, 0, 1);
				}else{
					Gauge_TM.text = "100%";
					Gauge_CS.ClipRect = new Rect(0, 0, 1, 1);
				}
			}else{
				transform.Find(i.ToString()).gameObject.SetActive(true);

				Dictionary<string, string> MandData = msystem.GetMandrakeData( set_Data[ string.Format("check_type{0}", i) ] , set_Data[ string.Format("check_id{0}", i) ] );
				tk2dSprite Mandrake_Sprite = transform.Find(i.ToString()).GetComponent<tk2dSprite>();
				Mandrake_Sprite.SetSprite( set_col ,MandData["sprite"] );
				CollectionReward_Slot Mandrake_Slot = transform.Find(i.ToString()).GetComponent<CollectionReward_Slot>();

				Mandrake_Slot.mand_type = set_Data[ string.Format("check_type{0}", i) ];
				Mandrake_Slot.mand_id = set_Data[ string.Format("check_id{0}", i) ];
				// Other types count owned mandrakes, and the slot text shows the owned and needed
				// counts.
				int have_cnt = msystem.GetMandCount( set_Data[ string.Format("check_type{0}", i) ].ToInt() , set_Data[ string.Format("check_id{0}", i) ].ToInt() );
				Mandrake_Slot.string_info1 = string.Format( msystem.TextLoad(470), have_cnt, set_Data[ string.Format("check_cnt{0}", i)] );

				GameObject Gauge_Obj = transform.Find(i.ToString()).transform.Find("gauge").gameObject;

				tk2dTextMesh Gauge_TM =		Gauge_Obj.transform.Find("cnt").GetComponent<tk2dTextMesh>();
				tk2dClippedSprite Gauge_CS =	Gauge_Obj.transform.Find("bar").GetComponent<tk2dClippedSprite>();

				// Owning none leaves an empty gauge with the cover on.
				if( have_cnt<=0 ){
					transform.Find(i.ToString()).transform.Find("cv").gameObject.SetActive(true);
					Gauge_TM.text = "0%";
					Gauge_CS.ClipRect = new Rect(0, 0, 0, 1);
					collectionTake = false;
				}else{
					transform.Find(i.ToString()).transform.Find("cv").gameObject.SetActive(false);
					// Example: 3 owned of 4 needed gives ratio 0.75, shown as "75%". Owning more
					// than needed gives ratio over 1, so the text is capped at 100% but the clip
					// width is not.
					float ratio =have_cnt / set_Data[ string.Format("check_cnt{0}", i) ].ToSingle() ;
					int percent = (int)(Mathf.Floor(ratio*100f));
					if(percent >= 100){
						percent = 100;
					}else{
						collectionTake = false;
					}
					Gauge_TM.text =	string.Format("{0}%", percent);
					Gauge_CS.ClipRect = new Rect(0, 0, ratio, 1);
				}
			}
		}
		Transform rewardTF = transform.Find("reward").transform;
		tk2dTextMesh count = rewardTF.Find("count").GetComponent<tk2dTextMesh>();
		UILabel type = rewardTF.Find("type").GetComponent<UILabel>();
		tk2dSprite icon = rewardTF.Find("icon").GetComponent<tk2dSprite>();
		// The default icon comes from the mandrake icon collection, and later SetSprite calls pick
		// a sprite by name in that same collection. An unmatched type or id keeps this coin icon
		// and leaves the type label untouched.
		count.text = set_Data["reward_value"];
		icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col , "icon_coin_01");

		switch (set_Data["reward_type"]){
			case "1":
				switch (set_Data["reward_id"]){
					case "1":
						type.text = msystem.TextLoad(87);
						icon.SetSprite("icon_coin_03");
						break;
					case "2":
						type.text = msystem.TextLoad(88);
						icon.SetSprite("icon_star_03");
						break;
					default :break;
				}
				break;
			case "2":
				switch (set_Data["reward_id"]){
					case "140":
						type.text = msystem.TextLoad(90);
						icon.SetSprite("icon_water_01");
						break;
					case "141":
						type.text = msystem.TextLoad(387);
						icon.SetSprite("icon_ticket_141");
						break;
					case "142":
						type.text = msystem.TextLoad(388);
						icon.SetSprite("icon_ticket_142");
						break;
					default :break;
				}
				break;
			// Reward types 3, 4 and 5 look up mandrake data in groups 0, 1 and 2, matching how
			// CollectionReward_Reward stores them.
			case "3":
				Dictionary<string ,string > NormalMandData = msystem.GetMandrakeData("0", set_Data["reward_id"]);
				type.text = string.Format("{0} {1}", NormalMandData[msystem.toLocalizingExtension("character_title")], NormalMandData[msystem.toLocalizingExtension("character_name")]);
				icon.SetSprite("UI_present_icon");
				break;
			case "4":
				Dictionary<string ,string > RareMandData = msystem.GetMandrakeData("1", set_Data["reward_id"]);
				type.text = string.Format("{0} {1}", RareMandData[msystem.toLocalizingExtension("character_title")], RareMandData[msystem.toLocalizingExtension("character_name")]);
				icon.SetSprite("UI_present_icon");
				break;
			case "5":
				Dictionary<string ,string > MixMandData = msystem.GetMandrakeData("2", set_Data["reward_id"]);
				type.text = string.Format("{0} {1}", MixMandData[msystem.toLocalizingExtension("character_title")], MixMandData[msystem.toLocalizingExtension("character_name")]);
				icon.SetSprite("UI_present_icon");
				break;
			case "6":
				Dictionary<string ,string > CompositeData = OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", set_Data["reward_id"])[0];
				type.text = CompositeData[msystem.toLocalizingExtension("name")];
				icon.SetSprite("UI_present_icon");
				break;
			default :break;
		}
		gameObject.GetComponent<tk2dSlicedSprite>().color =
			msystem.SetColor(set_Data["color_R"].ToInt(), set_Data["color_G"].ToInt(), set_Data["color_B"].ToInt());

		// save_slot is 1-based, so slot 1 reads index 0 of the claimed flags.
		bool collectionComplete = Memory.Instance.LoadCollectionReward[(set_Data["save_slot"].ToInt()-1)];
		transform.Find("complete").gameObject.SetActive(collectionComplete);
		
		Reward_Script.collectionRewardId = set_Data["save_slot"];
		Reward_Script.collectionComplete = collectionComplete;
		Reward_Script.collectionTake = collectionTake;
		// Passing UpdateContent lets CollectionReward_Reward redraw this row after a claim, which
		// then shows the complete mark from the updated flag.
		Reward_Script.m_DelResult = UpdateContent;
		
		// A dimmed icon (alpha 0.32) signals that not every condition is met.
		if(collectionTake==false){
			icon.color = new Color(1f, 1f, 1f, 0.32f);
		}else{
			icon.color = new Color(1f, 1f, 1f, 1f);
		}

		if(set_Data["sub_story"]=="-"){
			ShowButton(false);
		}else{
			// Unclaimed rows lock the sub-story as "yet". Once the row is claimed, the state holds
			// the story id that OnClick_PlaySubStory opens.
			if(collectionComplete==false){
				SubStoryState = "yet";
			}else{
				SubStoryState = set_Data["sub_story"];
			}
			ShowButton(true);
		}

	}

}
