/*
 * Shows the recipe window for combining materials into a mix mandrake and sends the combine
 * request. ShowCombineInfo reads the recipe row into getDB and looks up the condition mandrake and
 * price. It then either loads that mandrake's icon bundle or, for mandType 2, calls
 * GetAssetBundleMandrakeIcon directly with null; that callback fills the window and fires the
 * show_win event. CombineMandrake checks the currency before CombineMandrakeProcess posts the
 * request, and CombineMandrakeResult applies the server's result and closes the window. The loaded
 * bundle is kept in LoadIconAsset until the next ShowCombineInfo or ResetBackbutton unloads it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class combine_info : MonoBehaviour {

	// ======================== 선언 ========================

	public GameObject[]			Slot_Mate = new GameObject[3];
	public GameObject			Button_Combine;

	public tk2dBaseSprite		Price_Icon;
	public tk2dTextMesh			Price_Value;

	public UILabel				Result_Mand_title;
	public UILabel				Result_Mand_name;
	public tk2dBaseSprite		Condition_Mand_icon;
	public UILabel				Result_text;

	private Dictionary<string, string>	getDB;
	/// <summary>
	/// True only if every used material slot has at least the needed count; this decides whether
	/// the combine button shows.
	/// </summary>
	private bool						process_ok;
	/// <summary>
	/// The price type doubles as an index into LoadUserData(). CombineMandrakeProcess sends index 1
	/// as current_money and index 2 as current_star.
	/// </summary>
	private int							set_price_type, set_price_value;
	private Dictionary<string, string>	getCondiMandDB;

	private AssetBundle LoadIconAsset;

	/// <summary>
	/// Unload(true) also destroys assets loaded from the bundle, such as the icon atlas, so it runs
	/// before the next load replaces the reference.
	/// </summary>
	private void UnloadAssets(){
		if(LoadIconAsset != null){
			LoadIconAsset.Unload(true);
		}
	}
	
	public void ShowCombineInfo( string item_id ){

		msystem.Font_Reset( gameObject );

		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);

		UnloadAssets();
		getDB = OwlDataAssetManager.Instance.FindData("db_combine_mand_list", "id", item_id )[0];

		getCondiMandDB = msystem.GetMandrakeData( getDB["mand_type"], getDB["mand_id"] );
		set_price_type = getDB["price_type"].ToInt();
		set_price_value = getDB["price_value"].ToInt();

		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

		// mandType 2 icons come from the built-in mix collection, so no bundle is loaded and the
		// callback gets null.
		if( getCondiMandDB["mandType"] == "2" ){
			GetAssetBundleMandrakeIcon(null);
		}else{
			GetComponent<AssetBundleLoader>().GetSingleAssetBundle(
				string.Format("icon_mand_group{0}.unity3d", getCondiMandDB["group"]),
				GetAssetBundleMandrakeIcon
			);
		}
	}

	/// <summary>
	/// Runs either synchronously from ShowCombineInfo or later as the bundle loader's callback. The
	/// loading indicator opened by ShowCombineInfo is closed here.
	/// </summary>
	private void GetAssetBundleMandrakeIcon( AssetBundle tmp_AssetBundle ){
		// 멘드 정보
		Dictionary<string, string> getResultMandDB = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "id", getDB["result_id"])[0];
		Result_Mand_title.text = getResultMandDB[ msystem.toLocalizingExtension("category_name") ];
		Result_Mand_name.text = string.Format("{0} {1}",
			getResultMandDB[ msystem.toLocalizingExtension("character_title") ],
			getResultMandDB[ msystem.toLocalizingExtension("character_name") ]
		);

		// 아이콘 스프라이트 할당
		if( tmp_AssetBundle != null ){
			tk2dSpriteCollectionData tmpAtlas = Memory.LoadAsset<tk2dSpriteCollectionData>( tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", getCondiMandDB["group"]) );
			Condition_Mand_icon.SetSprite(tmpAtlas, getCondiMandDB["sprite"]);
		}else{
			Condition_Mand_icon.SetSprite(Memory.Instance.Asset_icon_mix_asset_col, getCondiMandDB["sprite"]);
		}

		// Stored even when null, in which case UnloadAssets has nothing to release.
		LoadIconAsset = tmp_AssetBundle;

		// The table marks line breaks with the text "/n", which is replaced here with real
		// newlines.
		Result_text.text = getDB[msystem.toLocalizingExtension("dis")].Replace("/n",System.Environment.NewLine);	// 합성 설명


		process_ok = true;
		// Slot i shows recipe columns mate(i+1)_id and mate(i+1)_cnt, and "-" hides the slot.
		// Example: owning 2 of 5 needed shows "2 / 5" in red and clears process_ok.
		for(int i=0; i<3;i++){
			if( getDB["mate"+(i+1).ToString()+"_id"]=="-" ){
				// 인벤토리가 -일 경우 인벤토리 숨김처리
				Slot_Mate[i].SetActive(false);
			}else{
				// 각각의 칸 데이터 셋팅
				Slot_Mate[i].SetActive(true);
				int have_cnt = Memory.Instance.MaterialData.Get(getDB["mate"+(i+1).ToString()+"_id"].ToInt());
				int need_cnt = getDB["mate"+(i+1).ToString()+"_cnt"].ToInt();

				// 조합 하려는 유저가 가져야하는 갯수 / 최대갯수 숫자창
				Slot_Mate[i].transform.Find("need_cnt").GetComponent<tk2dTextMesh>().text = string.Format("{0} / {1}", have_cnt, need_cnt);
				// 조합 하려는 유저가 가져야하는 재료의 이름
				Slot_Mate[i].transform.Find("need_item_name").GetComponent<UILabel>().text = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", msystem.toLocalizingExtension("name"), getDB[ "mate"+(i+1).ToString()+"_id" ]);
				// 아이콘
				Slot_Mate[i].GetComponent<tk2dBaseSprite >().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", getDB[ "mate"+(i+1).ToString()+"_id" ]));

				// 가진갯수<필요갯수 일경우 갯수를 붉은색으로 표시
				if(have_cnt < need_cnt){
					Slot_Mate[i].transform.Find("need_cnt").GetComponent<tk2dTextMesh>().color = msystem.SetColor(255, 30, 35);
					process_ok = false;
				}
			}
		}

		if(process_ok==false){
			Button_Combine.SetActive(false);
		}else{
			Button_Combine.SetActive(true);
			Price_Icon.SetSprite( msystem.GetIconFromPriceType( getDB["price_type"] ) );
			Price_Value.text = getDB["price_value"];

		}

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

		// The PlayMakerFSM on this object handles show_win and close_win.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	private void CloseWin(){
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	private void ResetBackbutton(){
		UnloadAssets();
		Memory.Instance.BackButton = false;
	}

	private void CombineMandrake(){

		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// Example: price type 1 compares LoadUserData()[1] with the price value. Too little opens
		// the shop with text id price type + 30 instead of sending a request.
		if(msystem.LoadUserData()[set_price_type]>=set_price_value){
			GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

			CombineMandrakeProcess();

		}else{
			GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(set_price_type+30), msystem.TextLoad(3), set_price_type);
		}
	}

	private void CombineMandrakeProcess(){
		string url = Memory.Instance.serverUrl + "/ajax_CompositeMandrake.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>
			{
				{"user_key", Memory.Instance.userkey},
				{"uuid", Memory.Instance.uuid}
		};
		// All three material slots are always sent, empty ones as zeros, with the current owned
		// count next to each amount used.
		for(int i=1; i<=3; ++i){
			if(getDB["mate"+i.ToString()+"_id"]!="-"){
				param.Add("use"+i.ToString()+"_material_table_key", Memory.Instance.MaterialData.GetTableKey(getDB["mate"+i.ToString()+"_id"].ToInt()).ToString());
				param.Add("use"+i.ToString()+"_material_id", getDB["mate"+i.ToString()+"_id"]);
				param.Add("use"+i.ToString()+"_material_count", getDB["mate"+i.ToString()+"_cnt"]);
				
				param.Add("current_use"+i.ToString()+"_material_count", Memory.Instance.MaterialData.Get(getDB["mate"+i.ToString()+"_id"].ToInt()).ToString() );
			}else{
				param.Add("use"+i.ToString()+"_material_table_key", "0");
				
				param.Add("use"+i.ToString()+"_material_id", "0");
				param.Add("use"+i.ToString()+"_material_count", "0");
				
				param.Add("current_use"+i.ToString()+"_material_count", "0");
			}
		}
		param.Add("current_star", msystem.LoadUserData()[2].ToString());
		param.Add("current_money", msystem.LoadUserData()[1].ToString());
		// Price type 1 is charged as money; any other type is sent as star.
		if(getDB["price_type"]=="1"){
			// 사용재화 골드
			param.Add("star", "0");
			param.Add("money", getDB["price_value"]);
		}else{
			// 사용재화 별가루
			param.Add("star", getDB["price_value"]);
			param.Add("money", "0");
		}
		param.Add("mandrake_composite_id", getDB["result_id"]);
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<CompositeMandrakeResult> ( url , param , CombineMandrakeResult , Fail_Connect );
	}

	/// <summary>
	/// Also used for a nonzero server result, with arguments that are not read.
	/// </summary>
	private void Fail_Connect(int result, string message){

		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	private void CombineMandrakeResult(CompositeMandrakeResult result){
		if(result.result == 0){
			msystem.SaveMandrake3(result.mandrake_composite_id , 1);
			
			// Money and star are taken from the server's result rather than computed here.
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			
			//재료 아이템을 사용했을경우 그에 맞는 갯수를 +/- 해준다.
			if(result.use1_material_id > 0){
				Memory.Instance.MaterialData.Inc(result.use1_material_id, result.use1_material_count*-1);
			}
			if(result.use2_material_id > 0){
				Memory.Instance.MaterialData.Inc(result.use2_material_id, result.use2_material_count*-1);
			}
			if(result.use3_material_id > 0){
				Memory.Instance.MaterialData.Inc(result.use3_material_id, result.use3_material_count*-1);
			}
			
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			// Opens the new-find popup for the mix mandrake, reopens the combine main screen, then
			// closes this window.
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_NewFind(2, result.mandrake_composite_id, 0);
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Combine_Main();
			
			CloseWin();
		}else{
			Fail_Connect(0, "error");
		}
	}
	

}
