/*
 * Runs the top status bar: mandrake, illustration, coin and star counts, plus a mail button. Start
 * fills the labels from msystem. The ShowUserInfoType methods then shift the displayed numbers by
 * a delta without reloading them. Mail counts come from a server request: unread items show the
 * button and a notification, while zero or a failure closes it. Whether the button is visible
 * follows Memory.Instance.SetMenu. Touch handlers play a sound and open shop, mail or collection
 * panels through sceneControl.
 */
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;

public class Menu_Top : MonoBehaviour
{
	public tk2dTextMesh label_mandrake;

	public tk2dTextMesh label_illust;

	public tk2dTextMesh label_coins;

	public tk2dTextMesh label_stars;

	public GameObject obj_mail_btn;

	public tk2dTextMesh label_mail_count;

	/// <summary>
	/// When true, Start skips the mail request.
	/// </summary>
	public bool Tutorial_Check;

	private void Start()
	{
		ShowUserInfo();
		if (!Tutorial_Check)
		{
			MainCheckMail();
		}
	}

	public void MailBtnShow()
	{
		// A scale of zero hides the button without deactivating it. It is shown only on "menu1".
		if (Memory.Instance.SetMenu == "menu1")
		{
			obj_mail_btn.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			obj_mail_btn.transform.localScale = new Vector3(0f, 0f, 0f);
		}
	}

	public void MainCheckMail()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetMailCount_v2.aspx";
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("uuid", Memory.Instance.uuid);
		// userkey can be null after the title or version-fail reset.
		post.Add("user_key", Memory.Instance.userkey);
		HttpRequester_ForStructure.Response_Success_Function<MailInfo> success = CheckMailCount;
		HttpRequester_ForStructure.Response_Error_Function failed = Fail_MainCheckMail;
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured(url, post, success, failed);
	}

	private void Fail_MainCheckMail(int result, string message)
	{
		obj_mail_btn.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void CheckMailCount(MailInfo mcount)
	{
		// The label is updated even when the count is zero.
		label_mail_count.text = $"{mcount.item_not_recv_count}";
		if (mcount.item_not_recv_count > 0)
		{
			obj_mail_btn.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
			GameObject.Find("mainControl").GetComponent<Main_Control>().Notifi(msystem.TextLoad(310), 50f);
		}
		else
		{
			obj_mail_btn.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		}
	}

	public void ShowUserInfo()
	{
		label_mandrake.text = $"{msystem.GetAllMandrakeCount()}";
		label_illust.text = $"{msystem.GetIllustHaveCount()}";
		// Index 1 of the loaded user data is shown as coins and index 2 as stars.
		label_coins.text = $"{msystem.LoadUserData()[1]}";
		label_stars.text = $"{msystem.LoadUserData()[2]}";
	}

	public void ShowUserInfoTypeMandrakeCount(int a_hueru_value)
	{
		// The delta is added to the displayed text, not to stored data. For example, "12" with -3
		// becomes "9". ShowUserInfo reloads the real values.
		label_mandrake.text = $"{label_mandrake.text.ToInt() + a_hueru_value}";
	}

	public void ShowUserInfoTypeIllustCount(int a_hueru_value)
	{
		label_illust.text = $"{label_illust.text.ToInt() + a_hueru_value}";
	}

	public void ShowUserInfoTypeCoinValue(int a_hueru_value)
	{
		label_coins.text = $"{label_coins.text.ToInt() + a_hueru_value}";
	}

	public void ShowUserInfoTypeStarValue(int a_hueru_value)
	{
		label_stars.text = $"{label_stars.text.ToInt() + a_hueru_value}";
	}

	private void TouchedMail()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// The bool cast uses Unity's existence check. A second Find then fetches the object again
		// to destroy it.
		if ((bool)GameObject.Find("Shop_PotList(Clone)"))
		{
			Object.Destroy(GameObject.Find("Shop_PotList(Clone)").gameObject);
		}
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Mail_List();
	}

	private void OpenStoreCoin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		// The coin button passes 1 and the star button passes 0.
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Shop_Store(1);
	}

	private void OpenStoreStar()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Shop_Store(0);
	}

	private void OpenCollectionBool(GameObject arg_Btn)
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		// Any other button name only plays the sound.
		switch (arg_Btn.name)
		{
		case "Label_1_MandrakeCount":
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Mand("1", null, null);
			break;
		case "Label_2_IllustCount":
			GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_CollectionBook_Illust(null, null);
			break;
		}
	}
}
