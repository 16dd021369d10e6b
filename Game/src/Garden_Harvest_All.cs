/*
 * Tracks which of four flower slots can be harvested and drives a pot's harvest icon and a
 * slot-by-slot harvest run. SetCheck marks a slot and flags a refresh, which Update applies once.
 * While pot_cooltime_end is set, the icon shows the seeding sprite instead.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Harvest_All : MonoBehaviour
{
	public bool[] harvest_check = new bool[4];
	public bool pot_cooltime_end;
	public bool changed;

    private tk2dBaseSprite harvest_icon;
    // Use this for initialization
    private void Start()
	{
        harvest_icon = transform.Find("Harvest").GetComponent<tk2dBaseSprite>();
	}
	
	public void SetCheck(int index,bool ready)
	{
		harvest_check[index] = ready;
		changed = true;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (pot_cooltime_end)
		{
            harvest_icon.gameObject.SetActive(true);
            harvest_icon.SetSprite("UI_Pot_Seeding");
		}
		else
		{
			if (changed)
			{
                harvest_icon.SetSprite("UI_btn_flower_ok");
                harvest_icon.gameObject.SetActive(CheckHarvest());
				changed = false;
			}
		}
	}
	
	public bool CheckHarvest()
	{
		for (int i = 0; i < 4; i++)
		{
			if (harvest_check[i]) { return true; }
		}
		return false;
	}
	
	private void HarvestAllRun(int sel_index)
	{
		if (!msystem.IsGame_State_Normal())
		{
			return;
		}
		// sel_index is 1-based: slot 1 reads harvest_check[0] and child Flower1. The FSM gets
		// next_wait after a harvest starts, or next_pass for a slot that is not ready.
		if (harvest_check[sel_index - 1])
		{
			GameObject flower = transform.Find(string.Format("Flower{0}", sel_index)).gameObject;
			flower.GetComponent<Garden_Harvest>().GetMandrake(flower.GetComponent<Garden_Flower>().Flower_id);
			GetComponent<PlayMakerFSM>().Fsm.Event("next_wait");
		}
		else
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("next_pass");
		}
	}
}
