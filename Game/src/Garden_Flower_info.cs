/*
 * Runs the flower info window. ShowFlowerInfo loads the plot's saved timer, links the watering
 * component to the tapped flower and opens the window. While showWin is true, Update refreshes a
 * progress bar, the remaining time and the number of watering pots needed, and it closes the
 * window itself when time runs out. ShowFlowerInfo must run first, since it sets the cached
 * components and times that Update reads.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Flower_info : MonoBehaviour {

	public int Flower_id;
	private System.DateTime nTime;
	private System.DateTime dTime;
	private System.TimeSpan rTime;
	private string[] loadFtime;
	private float tTime;

	public GameObject Object_titleTxt;
	public GameObject Object_timebar;
	public GameObject Object_timeTxt;
	private tk2dSlicedSprite _gagebar;
	private UILabel _timeTxt;
	public bool showWin;
	
	private string prevTime;
	
	public GameObject Object_have_watercount;
	public GameObject Object_need_watercount;
	public GameObject Object_need_label;
	private tk2dTextMesh _need_watercount;
	private UILabel _need_label;
	
	public int WaterNeedCount;
	private int WaterHaveCount;
	
	private double water_time;
	private string get_need_label_text;

	public GameObject jabcho_flower1;
	public GameObject jabcho_flower2;

	public GameObject[] hide_panel = new GameObject[3];

	public void ShowFlowerInfo (GameObject get_flower, int flowerid) {
        msystem.Font_Reset(gameObject);
		
		// Garden_UseWater acts on this flower object, so it is linked before anything else.
		GetComponent<Garden_UseWater>().Object_flower = get_flower;
		
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
		
		Flower_id = flowerid;
		
		showWin = true;
		
		_gagebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
		_timeTxt = Object_timeTxt.GetComponent<UILabel>();

		_need_watercount = Object_need_watercount.GetComponent<tk2dTextMesh>();
		_need_label = Object_need_label.GetComponent<UILabel>();
		
		// Text 76 is a format string; Update fills its {0} with the watering minutes the needed
		// pots cover.
		get_need_label_text = msystem.TextLoad(76);
		
		water_time =  msystem.SettingLoad("WateringTime").ToDouble();
		WaterHaveCount = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID);
		
		loadFtime = msystem.LoadFlowerTime(Flower_id.ToString());
		
		dTime = System.DateTime.Parse(loadFtime[2]);
		
		rTime = dTime - nTime;
		
		tTime =  loadFtime[6].ToSingle();

		Object_have_watercount.GetComponent<tk2dTextMesh>().text = WaterHaveCount.ToString();
		
		// An index 3 value of "0" shows the first and final jabcho stages with title text 91.
		// Otherwise the title comes from the seed group's localized name.
		if(loadFtime[3] == "0"){
			jabcho_flower1.GetComponent<tk2dBaseSprite>().SetSprite("flower_jabcho_0");
			jabcho_flower2.GetComponent<tk2dBaseSprite>().SetSprite("flower_jabcho_4");
			Object_titleTxt.GetComponent<UILabel>().text = msystem.TextLoad(91);
		}
		else{
			Object_titleTxt.GetComponent<UILabel>().text = msystem.LoadSeedDataString(msystem.GetMandrakeData(loadFtime[4], loadFtime[3])["group"], "name".toLocalizingExtension());
					
		}


        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		
	}
	
	public void CloseWin () {
		
		//시간 멈춤 푸는거
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseEventFocus();

		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
		
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton(){
		Memory.Instance.BackButton = false;
	}

	void Update () {

		if(showWin==true){

			nTime = System.DateTime.Now;
			rTime = dTime - nTime;
			// When time is up, the label is zeroed and showWin is cleared so this branch runs
			// once, then the window closes.
			if(rTime.TotalSeconds <= 0){
				_timeTxt.text = "0day 00:00:00";

				prevTime = string.Empty;
				
				showWin = false;
				
				GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);

				CloseWin();
				
			}else{
				
				int gage_max = 450;
				int gage_min = 20;
				// The bar grows from 0 toward 450 as time passes and is clamped to 20–450. With
				// tTime 3600 and 900 seconds left, frame_cal is 0.25*450 = 112, so the bar is 338
				// wide.
				int frame_cal = (int)((System.Math.Floor(rTime.TotalSeconds) / tTime) * gage_max);
				int gage_cal = gage_max - frame_cal;
				
				if(gage_cal < gage_min){
					gage_cal = gage_min;
				}else if(gage_cal > gage_max){
					gage_cal = gage_max;
				}
				
				_gagebar.dimensions = new Vector2(gage_cal,20);
				

				// The text and water count refresh only when the seconds field changes, about once
				// per second.
				if(prevTime != string.Format("{0:d2}",rTime.Seconds))
				{
					// The pots needed round up: 25 minutes left with WateringTime 10 gives
					// ceil(2.5) = 3, and the label then shows 30.
					WaterNeedCount = (int)(System.Math.Ceiling(rTime.TotalMinutes/water_time)*1);
					_need_watercount.text = WaterNeedCount.ToString();
					
					_need_label.text = string.Format(get_need_label_text,WaterNeedCount*water_time);

					_timeTxt.text = rTime.Days + "day " + string.Format("{0:d2}",rTime.Hours) + ":" + 
					string.Format("{0:d2}",rTime.Minutes) + ":" + string.Format("{0:d2}",rTime.Seconds);

					prevTime = string.Format("{0:d2}",rTime.Seconds);
				}
			}

		}
		
		
	}
}
