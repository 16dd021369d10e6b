/*
 * Fills a grid of slots with the equip items of one type that have "get" set to "1". Each slot is
 * animated from the animation library passed in by the caller. ShowSimpleList maps 0 to item type
 * "1" and 1 to type "2". ShowBadgeList then fills slots in row order, hides the unused ones and
 * opens the window through the PlayMakerFSM "show_win" event.
 */
using System;
using system;
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using Google2u;
using OwlDataAssetComponent;
using UnityEngine.UI;

public class Friend_SimpleList : MonoBehaviour
{
	public UIGrid ItemListGrid;
	
	private UnityEngine.Object m_set_asset;
	
	
	public void ShowSimpleList(int a_type, UnityEngine.Object asset_clip)
	{
		m_set_asset = asset_clip;
		// Any other a_type stores the asset but shows no list.
		if(a_type == 0)
		{
			ShowBadgeList("1");
		}
		else if(a_type == 1)
		{
			ShowBadgeList("2");
		}
	}
	private void ShowBadgeList(string a_type)
	{
		Dictionary<int, Dictionary<string, string>> db_equip_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", a_type);
		List<Dictionary<string, string>> showlist = new List<Dictionary<string, string>>();
		// Rows are read by keys 0 through Count-1 of the dictionary FindData returns.
		for(int i = 0; i < db_equip_item.Count; i++)
		{
			if(db_equip_item[i]["get"] == "1")
			{
				showlist.Add(db_equip_item[i]);
			}
		}
		int count = showlist.Count;
		// Only the slot whose item_id equals "10" has its toggle switched on; other toggles are
		// left as they were.
		string set_badgeid = "10";
		for(int i = 0; i < ItemListGrid.transform.childCount; i++)
		{
			GameObject Slot = ItemListGrid.transform.GetChild(i).gameObject;
			if(i < count)
			{
				Slot.SetActive(true);
				// Each slot is renamed to its item_id, which is the name TouchedItem logs.
				Slot.name = string.Format("{0}", showlist[i]["item_id"]);
				var anim = Slot.transform.Find("item_clip").GetComponent<tk2dSpriteAnimator>();
                // The as cast yields null when the asset passed in is not a tk2dSpriteAnimation.
                anim.Library = m_set_asset as tk2dSpriteAnimation;
				anim.Play(showlist[i]["clip_name"]);
				if(showlist[i]["item_id"] == set_badgeid)
				{
					Slot.transform.Find("ngui_slot").gameObject.GetComponent<UIToggle>().value = true;
				}
			}
			else
			{
				Slot.SetActive(false);
			}
				
		}
		ItemListGrid.repositionNow = true;
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
	
	void TouchedItem(GameObject a_btn)
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		Debug.Log(a_btn.name);
	}
}
