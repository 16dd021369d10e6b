/*
 * Sends presents to friends and collects presents from them through server endpoints. Each public
 * method shows the loading overlay, builds form fields from Memory.Instance and posts them.
 * Sending goes through this object's HttpRequester with an XML reply. Collecting goes through the
 * shared UnDisposableObjectsManager.m_HttpRequester with a typed result. Successes show a message
 * box and refresh the friend list, and collected items are added locally through
 * msystem.ChangeItemCount. Every failure, including a non-zero result code, ends in
 * Fail_ConnectionOld, which closes the overlay and shows the connection alert.
 */
using Syderex.CodeExtensions;
using System;
using system;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Friend_Present : MonoBehaviour 
{
	public Friend_Present()
	{
	}
	
	public void PresentSend(string friend_key)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_SendAPresent.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("UUID_Player", Memory.Instance.uuid);
		param.Add("UUID_Friend", friend_key);
		// Here the nickname is URL-escaped as UTF-8 before posting, while PresentSendAll posts
		// nick_name as it is.
		param.Add("nick", WWW.EscapeURL(Memory.Instance.user_nick, System.Text.Encoding.UTF8));
		GetComponent<HttpRequester>().Request_Form(Url, param, new HttpRequester.delegate_RecProc(PresentSendConfirm), new HttpRequester.delegate_ErrorHandler(Fail_ConnectionOld));
	}
	
	private void PresentSendConfirm(XmlDocument xml)
	{
		// The reply XML is not inspected, so any response that reaches this handler counts as a
		// sent present.
		GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(140), msystem.TextLoad(3), 0, string.Empty);
		GetComponent<Friend_GetList>().ShowFriendList();
	}
	
	public void PresentTake(string friend_key)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_RecvPresentFromFriend.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("uuid", Memory.Instance.uuid);
		param.Add("uuid_friend", friend_key);
		// The table key and item id both come from WateringPotSlotID. The item actually added
		// locally is the item_id the server returns.
		param.Add("item_table_key", Memory.Instance.LoadShopItem.GetTableKey(Memory.Instance.WateringPotSlotID).ToString());
		param.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());
		
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RecvPresentFromFriendResult>(Url, param, PresentTakeConfirm, Fail_Connection);
	}
	void PresentTakeConfirm(RecvPresentFromFriendResult result)
	{
		// Result 0 is success. Any other code is sent to Fail_Connection with 999, so the user
		// sees the same alert as for a network error.
		if(result.result == 0)
        {
			msystem.ChangeItemCount(result.item_id, true, 1);
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(139), msystem.TextLoad(3), 0, string.Empty);
			GetComponent<Friend_GetList>().ShowFriendList();
		}
		else
		{
			Fail_Connection(999, "fail");
		}
	}
	
	public void PresentSendAll()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_SendPresentsToAll.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("UUID_Player", Memory.Instance.uuid);
		param.Add("nick_name", Memory.Instance.user_nick);
		GetComponent<HttpRequester>().Request_Form(Url, param, new HttpRequester.delegate_RecProc(PresentSendAllResult), new HttpRequester.delegate_ErrorHandler(Fail_ConnectionOld));
	}
	
	private void PresentSendAllResult(XmlDocument xml)
	{
		XmlNodeList nodelist = xml.SelectNodes("//totalsent");
		// Expects a <totalsent> element whose count attribute parses as an int. For example,
		// count="3" formats text 142 with 3.
		int send_count = Convert.ToInt32(nodelist.Item(0).Attributes.GetNamedItem("count").Value);
		if(0 < send_count)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox( string.Format(msystem.TextLoad(142), send_count), msystem.TextLoad(3), 0, string.Empty);
			// The list is refreshed through the object named "Friend_List(Clone)" rather than a
			// component on this object.
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
		else
		{
			// When nothing was sent, loading is closed here because no list refresh follows.
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(141), msystem.TextLoad(3), 0, string.Empty);
		}
	}
	
	public void PresentTakeAll()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		string Url = Memory.Instance.serverUrl + "/ajax_RecvPresentFromFriendAll.aspx";
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("user_key", Memory.Instance.userkey);
		param.Add("uuid", Memory.Instance.uuid);
		param.Add("item_table_key", Memory.Instance.LoadShopItem.GetTableKey(Memory.Instance.WateringPotSlotID).ToString());
		param.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<RecvPresentFromFriendAllResult>(Url, param, PresentTakeAllResult, Fail_Connection);
	}
	void PresentTakeAllResult(RecvPresentFromFriendAllResult result)
	{
		if(result.result == 0)
		{
			// The returned count is added in one call. For example, item_count 4 becomes
			// ChangeItemCount(item_id, true, 4). Zero only shows alert 144.
			if(0 < result.item_count)
			{
				msystem.ChangeItemCount(result.item_id, true, result.item_count);
				GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox( string.Format(msystem.TextLoad(143), result.item_count), msystem.TextLoad(3), 0, string.Empty);
			}
			else
			{
				GameObject.Find("mainControl").GetComponent<Main_Control>().Alert( msystem.TextLoad(144), msystem.TextLoad(3), 0, string.Empty);
			}
			// The friend list is refreshed in both count branches whenever the result is 0.
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
		else
		{
			Fail_Connection(999, "fail take all");
		}
	}
	
	private void Fail_ConnectionOld()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}
	
	/// <summary>
	/// The code and message are ignored. This only adapts the typed request's error signature to
	/// the shared alert.
	/// </summary>
	private void Fail_Connection(int result, string msg)
	{
		Fail_ConnectionOld();
	}
}
