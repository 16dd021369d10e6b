using System;
using UnityEngine;

/// <summary>
/// The framed share image (Main_Control's sns_screenshot object): Do lays the mandrake, its
/// texts and the frame out for the screenshot, OnEndConfirm takes the image down once the share
/// sheet is closed. Posting itself belongs to the share composer, which only logs here.
/// </summary>
public class SNSImageCommitter : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public class SettingGroup
	{
		public string MandrakeID;
		public GlobalConsts.RewardRecordType MandrakeType;
		public string BackgroundImageName;
		public tk2dBaseSprite MandrakeImage;
		public string MandrakeImageName;
		public string GroupText;
		public string CategoryText;
		public string NameText;
	}

	public tk2dBaseSprite Image_Background;
	public tk2dBaseSprite Image_Mandrake;
	public UILabel Label_Group;
	public UILabel Label_Category;
	public UILabel Label_Name;

	Action on_end;

	//============================================================================
	// Functions
	//============================================================================
	public void Do(SettingGroup setting, Action end_callback = null, Action cancel_callback = null)
	{
		on_end = end_callback;

		Image_Background.SetSprite(setting.BackgroundImageName);
		Image_Mandrake.SetSprite(setting.MandrakeImageName);
		Label_Group.text = setting.GroupText;
		Label_Category.text = setting.CategoryText;
		Label_Name.text = setting.NameText;

		Debug.Log(string.Format("SNSImageCommitter : share image {0} {1} ({2})", setting.MandrakeType, setting.MandrakeID, setting.NameText));
	}

	public void OnEndConfirm()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowSnsScreenShot(false);
		if (on_end != null)
			on_end();
	}
}
