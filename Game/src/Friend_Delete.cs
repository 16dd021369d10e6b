/*
 * Asks the server to remove a friend and reports the result. RemoveFriend shows loading and posts
 * the user key, the player uuid and the friend uuid. DelFriendData reads the numeric "value"
 * attribute of the first return element. Every result code closes loading, shows an alert and
 * reloads the list on the "Friend_List(Clone)" object. A request failure only closes loading and
 * alerts, without refreshing the list.
 */
using UnityEngine;
using Syderex.CodeExtensions;
using System.Collections.Generic;
using System.Xml;

public class Friend_Delete : MonoBehaviour
{
	public void RemoveFriend(string fuuid)
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
		
		string url = Memory.Instance.serverUrl + "/ajax_RemoveFriend.aspx";
		
		var get = new Dictionary<string, string>
		{
			{"user_key", Memory.Instance.userkey}, 
			{"UUID_Player", Memory.Instance.uuid},
			{"UUID_Friend", fuuid}
		};
		
		// Uses the HttpRequester on this same GameObject; the XML reply goes to DelFriendData.
		GetComponent<HttpRequester>().Request_Form(url, get, DelFriendData, Fail_RemoveFriend);
	}
	
	void Fail_RemoveFriend()
	{
		GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}
	
	void DelFriendData(XmlDocument xml)
	{
		XmlNodeList returnNodes = xml.SelectNodes("//return");
		int resultCode = System.Convert.ToInt32(returnNodes.Item(0).Attributes.GetNamedItem("value").Value);
		
		if (resultCode == 0 ) // success
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(124), msystem.TextLoad(3), 0);
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
		else if (resultCode == 2)
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(124), msystem.TextLoad(3), 0);
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
		else
		{
			GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(125), msystem.TextLoad(3), 0);
			GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
		}
	}
}
