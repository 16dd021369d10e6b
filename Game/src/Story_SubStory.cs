/*
 * Shows a side story one line at a time as a scrolling list of cells. ShowSubStory loads the title
 * row and detail rows and slides the title in. The start button slides it out, and each completed
 * step adds one cell for NowLine. Lines marked auto advance after a short tween, other lines wait
 * for the play button, and after the last line an end cell is added and the end button is shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story_SubStory.cs
/// 觀看子故事的函式
/// </summary>
public class Story_SubStory : MonoBehaviour {

	public GameObject obj_Title;
	public UILabel lbl_Title;
	public GameObject btn_Start;
	public GameObject btn_ContentPlay;
	public GameObject btn_ContentEnd;
	public GameObject set_Content;

	public SpringPanel Content_Panel;
	public GameObject set_ContentEnd;

	tk2dSpriteCollectionData get_col;

	public UIGrid GridContent;
	int NowLine;
	/// <summary>
	/// Detail rows indexed from 0 by NowLine.
	/// </summary>
	Dictionary<int,Dictionary<string, string>> SubStoryDB = new Dictionary<int, Dictionary<string,string>>();

	public void ShowSubStory(string a_sub_story_id, tk2dSpriteCollectionData a_mand_col){
		msystem.Font_Reset(this.gameObject);

		btn_ContentPlay.SetActive (false);
		btn_ContentEnd.SetActive (false);
		btn_Start.SetActive (false);

		NowLine = 0;
		get_col = a_mand_col;

		Dictionary<string, string> StoryData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_sub_story_list", "id", a_sub_story_id)[0];
		SubStoryDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_sub_story_detail", "key", StoryData["key"]);

		lbl_Title.text = StoryData[msystem.toLocalizingExtension("name")];
		ShowTitle (true);
	}

	/// <summary>
	/// 開始閱讀子故事
	/// </summary>
	void OnClickStartStory(){
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		btn_Start.SetActive (false);

		ShowTitle (false);
	}

	void ShowTitle(bool a_show){
		if (a_show) {
			// The title slides to y 2100 and the start button appears only when the tween
			// completes; hiding sends it up to y 3000 and then adds the first line.
			iTween.MoveTo(obj_Title, iTween.Hash("y", 2100, "time", 0.3f, "easetype", "easeOutBounce", "oncompletetarget", this.gameObject, "oncomplete", "OnCompleteTitleIn"));
		} else {
			iTween.MoveTo(obj_Title, iTween.Hash("y", 3000, "time", 0.3f, "easetype", "easeInCirc", "oncompletetarget", this.gameObject, "oncomplete", "OnCompleteTitleOut"));
		}
	}

	void OnCompleteTitleIn(){
		btn_Start.SetActive (true);
	}

	void OnCompleteTitleOut(){
		btn_ContentPlay.SetActive(true);

		UpdataContent ();
	}

	void UpdataContent(){
		// Created 1000 units below the origin and then parented to the grid, which places it on
		// the next reposition.
		GameObject NewCell = Instantiate (set_Content, new Vector3 (0, -1000, 0), Quaternion.identity);
		NewCell.transform.parent = GridContent.transform;

		NewCell.GetComponent<Story_SubStoryContent> ().UpdateContent (get_col,SubStoryDB[NowLine]);
		GridContent.repositionNow = true;

		Content_Panel.target = new Vector3 (0, NowLine * 220 + 90, 0);
		Content_Panel.enabled = true;

		// An auto line waits for a 0.3 second tween and then advances as if clicked; any other
		// value shows the play button.
		if (SubStoryDB [NowLine] ["step"] == "auto") {
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3f, "onupdatetarget", this.gameObject, "onupdate", "OnUpdate_Wait", "oncompletetarget", this.gameObject, "oncomplete", "OnComplete_Wait"));
		} else {
			btn_ContentPlay.SetActive(true);
		}
	}

	void OnUpdate_Wait(float a_value){
	}

	void OnComplete_Wait(){
		iTween.Stop (this.gameObject);

		OnClick_NextLine ();
	}

	void OnClick_NextLine(){
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(20);

		NowLine++;
		// Past the final row the end cell is added in place of another line, so UpdataContent
		// never indexes past the table.
		if (NowLine >= SubStoryDB.Count) {
			UpdataContentEnd ();
		} else {
			btn_ContentPlay.SetActive(false);

			UpdataContent ();
		}
	}

	void OnClick_Skip(){
		GameObject.Find ("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		CloseWindow ();
	}

	void UpdataContentEnd(){
		GameObject NewCell = Instantiate (set_ContentEnd, new Vector3 (0, -1000, 0), Quaternion.identity);
		NewCell.transform.parent = GridContent.transform;

		GridContent.repositionNow = true;

		Content_Panel.target = new Vector3 (0, NowLine * 220 + 90, 0);
		Content_Panel.enabled = true;

		btn_ContentPlay.SetActive(false);
		btn_ContentEnd.SetActive(true);
	}

	///關閉被叫出來的視窗
	void CloseWindow(){
		Destroy(this.gameObject);
	}
}
