/*
 * Picks the garden's day or night look from the device's local hour and switches the main
 * background music to match. Start applies it once, and ChangeBackground is public so it can be
 * applied again later.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Background : MonoBehaviour {

	public tk2dBaseSprite obj_bg;		//배경
	public tk2dSprite obj_table_1;		//테이블
	public tk2dTiledSprite obj_table_2;
	public GameObject Fx_Garden_Sunshine;
	public GameObject Fx_Garden_BugFly;


	// Use this for initialization
	void Start () {
		ChangeBackground();
	}


	public void ChangeBackground(){

		obj_table_1.SetSprite(Memory.Instance.Asset_garden_table_col, "Garden_BG_Table");
		obj_table_2.SetSprite(Memory.Instance.Asset_garden_table_col, "Garden_BG_Table");
		
		int systemTime = System.DateTime.Now.Hour;		//시간
		
		// Day is the half-open range from day_start_time up to night_start_time. With 6 and 18,
		// hour 17 is day and hour 18 is night.
		if( msystem.SettingLoad("day_start_time").ToInt() <= systemTime && systemTime < msystem.SettingLoad("night_start_time").ToInt() ){
			
			//낮
			Memory.Instance.MainBGM_Play_ID = 0;
			obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_0");
			Fx_Garden_Sunshine.SetActive(true);
			Fx_Garden_BugFly.SetActive(false);
		}
		else{

			//밤
			Memory.Instance.MainBGM_Play_ID = 5;
			obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_1");
			Fx_Garden_Sunshine.SetActive(false);
			Fx_Garden_BugFly.SetActive(true);
		}
		
		// Restarts the BGM only when the chosen ID differs from MainBGM_Prev, so applying the same
		// period again keeps the current track playing.
		if(Memory.Instance.MainBGM_Prev!=Memory.Instance.MainBGM_Play_ID){
			GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
		}
	}
}
