/*
 * Shows one garden plot's growth. It loads the plot's saved timer, picks a growth-stage sprite
 * from the time remaining, shows an hours or minutes countdown icon, and tells the parent
 * Garden_Harvest_All when the plot is ready. Update recomputes the remaining time each frame until
 * growComplete is set, and after that only a tap matters. A tap harvests a grown plot through
 * Garden_Harvest or opens the info window otherwise.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Flower : MonoBehaviour {

	public int Flower_id;
	public int Flower_index;
	public bool TouchedEnable;
	
	public tk2dBaseSprite _time_bg;
	public LocalizingImage _time_show;
	public tk2dTextMesh _time_value;

	private System.DateTime dTime;
	private System.DateTime nTime;
	private System.TimeSpan rTime;
	private float growTime;

	private	Vector3 hide_time = new Vector3(0f,0f,0f);
	private	Vector3 show_time = new Vector3(1f,1f,1f);

	private int nowGrowLevel;
	private string prevSpriteName;
	private string[] loadFtime;

	private bool growComplete;

	private tk2dBaseSprite _sprite;

	private string prevTimeshow;

	void Start () {

		// Plots with an ID above use_flower_count are never initialized, so _sprite and loadFtime
		// stay null for them.
		if(Flower_id <= msystem.SettingLoad("use_flower_count").ToInt()){

			_sprite = GetComponent<tk2dBaseSprite>();

			_time_bg.transform.localScale = show_time; 
			_time_bg.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);

			_time_show = GetComponentInChildren<LocalizingImage>();

			TouchedEnable = true;

			LoadFlower();
		}
	}

	public void LoadFlower () {
	
		loadFtime = msystem.LoadFlowerTime(Flower_id.ToString());

		// With no saved data for this plot, it is left untouched and ShowFlowerInfo does nothing.
		if(loadFtime==null)
			return;

		transform.parent.GetComponent<Garden_Harvest_All>().SetCheck(Flower_index, false);
		
		growComplete = false;
		
		growTime = System.Convert.ToSingle(loadFtime[6]);
		
		nTime = System.DateTime.Now;
		dTime = System.DateTime.Parse(loadFtime[2]);

		// An index 3 value of "0" gets no timer icon and uses the flower_jabcho_ sprites. Any
		// other value shows the icon with a time_seed_ background chosen by the mandrake group.
		if(loadFtime[3] != "0"){

			rTime = dTime - nTime;

			if(rTime.TotalHours >= 1){	//1시간 이상인 경우 
				
				_time_bg.transform.localScale = show_time;
				_time_show.ResetLocalizingImage("UI_time_h");
			}
			else if(rTime.TotalHours < 1){	//1시간 미만인 경우

				_time_bg.transform.localScale = show_time;
				_time_show.ResetLocalizingImage("UI_time_m");
			}
			
			_time_bg.transform.localScale = show_time;
			
			_time_bg.SetSprite(string.Format("time_seed_{0}",msystem.GetMandrakeData(loadFtime[4], loadFtime[3])["group"]));
		}
		else{
			
			_time_bg.transform.localScale = hide_time;
		}

		
		ShowFlowerInfo();
	}

	void ShowTimeIcon(){

		if(loadFtime[3] != "0"){

			if(rTime.TotalHours >= 1){//1시간 이상인 경우 
				
				// Hours are shifted by -0.5 before rounding to a whole number, and minutes by
				// +0.5. For example, 2.7 hours shows 2 and 12.3 minutes shows 13.
				string timeText = string.Format("{0:#}",rTime.TotalHours - 0.5);

				if(prevTimeshow != timeText){
					_time_show.ResetLocalizingImage("UI_time_h");
					_time_value.text = timeText;
					prevTimeshow = timeText;
				}
			}
			else if( rTime.TotalHours < 1 ){	//1시간 미만인 경우
				
				string timeText = string.Format("{0:#}",rTime.TotalMinutes + 0.5);

				if(prevTimeshow != timeText){
					_time_show.ResetLocalizingImage("UI_time_m");
					_time_value.text = timeText;
					prevTimeshow = timeText;
				}
			}
		}
	}
	
	void ShowFlowerInfo () {

		if(loadFtime==null)
			return;

		if(growComplete == true){
			nowGrowLevel = 4;
		}else{
			// The stage runs from 0 to 3 as the remaining fraction shrinks. With growTime 400 and
			// 250 seconds left, 250/400*4 = 2.5 floors to 2, giving stage 1; with 50 seconds left
			// it is stage 3. Stage 4 comes only once time has run out.
			nowGrowLevel = (int)( 3-Mathf.Floor(Mathf.Floor((float)rTime.TotalSeconds) / Mathf.Floor(growTime) * 4) );
			
			if(nowGrowLevel < 0){
				nowGrowLevel = 0;
			}else if(nowGrowLevel > 4){
				nowGrowLevel = 4;
			} 
		}

		if(loadFtime[3] == "0"){
			ChangeSprite("flower_jabcho_"+nowGrowLevel);
		}
		else{
			ChangeSprite("flower_"+loadFtime[4]+"_"+nowGrowLevel);
		}
	}
	void ChangeSprite(string spriteName){

		// Caching the name avoids calling SetSprite every frame from Update.
		if(prevSpriteName != spriteName){
			_sprite.SetSprite(spriteName);
			prevSpriteName = spriteName;
		}
	}

	void Update () {

		if(!growComplete){
			
			nTime = System.DateTime.Now;
			rTime = dTime - nTime;

			if(rTime.TotalSeconds < 0){
				
				transform.parent.GetComponent<Garden_Harvest_All>().SetCheck(Flower_index, true);

				// This is drawn before growComplete is set, so the stage comes from the negative
				// remaining time: -1 second of 400 gives 3 - floor(-0.01) = 4.
				ShowFlowerInfo ();
				_time_bg.transform.localScale = hide_time;
				growComplete = true;

			}else{
				ShowTimeIcon();
				ShowFlowerInfo ();
			}
		}
	}

	public void TouchedFlower () {
		GameObject.Find("sceneControl").GetComponent<sceneControl>().CloseAllWin();
		
		if(growComplete == true && TouchedEnable==true){	//수확

			// Cleared first so that repeated taps cannot start a second harvest of the same plot.
			TouchedEnable = false;			

			if(!msystem.IsGame_State_Normal())
				return;
			
			GetComponent<Garden_Harvest>().GetMandrake(Flower_id);

		}else{	//정보보기

			ViewFlowerInfo();
		}
	}

	
	void ViewFlowerInfo () {
		// The focus set here is released by Garden_Flower_info.CloseWin.
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowEventFocus(gameObject,transform.position,0f,40f,-50f);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_FlowerInfo(gameObject,Flower_id);
	}

}
