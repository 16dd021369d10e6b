/*
 * Lays out the garden pot area at start and reports whether any open pot still has an unharvested
 * slot. With more than 16 flowers in use, it places all six pots from the pot_pos settings and
 * scrolls horizontally. Otherwise it uses a narrow background and frees scrolling.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Pot_panel : MonoBehaviour {

	public UIWidget Pot_Drag;
	public GameObject[] Pot_System_List = new GameObject[6];
	public GameObject[] Pot_System_List_Buy = new GameObject[6];

	void Start () {
		GameObject Object_Garden_MainBg_Sprite2 = GameObject.Find ("Garden_MainBg").transform.Find ("Sprite2").gameObject;

		if(msystem.SettingLoad("use_flower_count").ToInt() > 16)
		{
			Object_Garden_MainBg_Sprite2.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(1080, 184);
			for (int i = 1; i <= 6; i++) {
				// Each pot_pos_N setting must hold at least three comma-separated numbers (x, y,
				// z); the buy marker is placed 50 units above its pot.
				string[] checkSettingData = msystem.SettingLoad(string.Format("pot_pos_{0}", i)).Split(new char[]{','});
				checkSettingData[0] = checkSettingData[0].Trim ();
				checkSettingData[1] = checkSettingData[1].Trim ();
				checkSettingData[2] = checkSettingData[2].Trim ();
				
				int setpotid = i - 1;
				
				Pot_System_List[setpotid].transform.localPosition = new Vector3(checkSettingData[0].ToSingle(), checkSettingData[1].ToSingle(), checkSettingData[2].ToSingle());
				Pot_System_List_Buy[setpotid].transform.localPosition = new Vector3(checkSettingData[0].ToSingle(), checkSettingData[1].ToSingle() + 50, checkSettingData[2].ToSingle());
			}
			Pot_Drag.width = msystem.SettingLoad("pot_area_size").ToInt();
			this.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
		}
		else
		{
			// Narrow layout: only the second pot (index 1) is moved, and the other pots keep their
			// scene positions.
			Object_Garden_MainBg_Sprite2.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(360, 184);
			Pot_System_List[1].transform.localPosition = new Vector3(180, -100, 0);
			Pot_System_List_Buy[1].transform.localPosition = new Vector3(180, -50, 0);
			Pot_Drag.width = 720;
			this.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Unrestricted;
		}
	}


	/// <summary>
	/// Returns true as soon as an open pot with a stored cool time has any of its four harvest
	/// flags false; pot i maps to list index i-1 but to pot_id index i.
	/// </summary>
	public bool CheckPotAllFlowerGrowComplete() {

		for(int i = 1;i <= 6;i++)
		{
			string next_pot_state = msystem.SettingLoad(string.Format("pot{0}_system_open", i));
			if(next_pot_state == "1" && msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null)
			{
				bool[] check_harvest_info = Pot_System_List[i - 1].GetComponent<Garden_Harvest_All>().harvest_check;
				for(int cn = 0;cn<4;cn++)
				{
					if(check_harvest_info[cn] == false)
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}

}
