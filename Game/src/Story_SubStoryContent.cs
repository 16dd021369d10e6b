/*
 * Fills one list cell of a side story from a detail row. A "msg" row shows narration text only;
 * any other type shows a talk cell with the character icon, localized name and text, and a talk
 * box variant. An optional emoticon pops in.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story_SubStoryContent.cs
/// 故事內容
/// </summary>
public class Story_SubStoryContent : MonoBehaviour {

	public GameObject TypeTalk;
	public GameObject TypeMsg;
	public tk2dSprite MandIcon;
	public tk2dSprite Emoticon;
	public tk2dSlicedSprite TalkBox;
	public UILabel MandName;
	public UILabel MandTalk;

	public UILabel MsgText;

	public void UpdateContent(tk2dSpriteCollectionData a_mand_col, Dictionary<string, string> a_dic){
		msystem.Font_Reset(this.gameObject);

		TypeTalk.SetActive (false);
		TypeMsg.SetActive (false);
		//判斷是對話還是旁白
		if (a_dic ["type"] == "msg") {
			TypeMsg.SetActive (true);

			// The two characters "/n" in the data become a real newline.
			MsgText.text = a_dic ["text"].Replace (@"/n", System.Environment.NewLine);
		} else {
			TypeTalk.SetActive (true);

			MandIcon.SetSprite (a_mand_col, a_dic ["mand_icon"]);
			MandName.text = a_dic[msystem.toLocalizingExtension("name")];
			MandTalk.text = a_dic[msystem.toLocalizingExtension("text")].Replace (@"/n", System.Environment.NewLine);

			TalkBox.SetSprite (string.Format("UI_SubStory_TalkBox{0}",a_dic ["talk_box"]));

			// Resets the emoticon to hidden and stops any running tween on it, so a cell filled
			// again starts from scale 0.
			Emoticon.transform.localScale = new Vector2 (0, 0);
			iTween.Stop (Emoticon.gameObject);
			//導入動畫表情
			if (a_dic ["emoti"] != "-") {
				Emoticon.SetSprite (string.Format ("Emoti_{0}", a_dic ["emoti"]));
				// The emoticon grows to full size over 0.5 seconds after a 0.5 second delay.
				iTween.ScaleTo(Emoticon.gameObject, iTween.Hash("x", 1, "y", 1,"delay",0.5f, "time", 0.5f, "easetype", "easeOutBack"));
			}
		}
	}
}
