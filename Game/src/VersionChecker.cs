/*
 * Fetches an XML version.cfg from a server base URL and reports what it finds, as strings, through
 * caller-supplied callbacks. Each public method only starts a coroutine, so its result arrives
 * later, on a later frame. A failed request reports "error". Otherwise the callback gets one of
 * three things: the first path value, a server token, or a semicolon-joined status such as
 * "client_fail;content_ok;7". The share-media routine reports nothing and instead stores a
 * comma-joined filter in Memory.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class VersionChecker : MonoBehaviour
{
	public delegate void delegate_Result(string arg_Result);
	public delegate void delegate_ConResult(string arg_Version);

	public void GetAssetsForderPath(string arg_IP, delegate_Result arg_del_Result)
	{
		StartCoroutine(cor_GetAssetsForderPath(arg_IP, arg_del_Result));
	}
	
	IEnumerator cor_GetAssetsForderPath(string arg_IP, delegate_Result arg_del_Result)
	{
		// The random key (0–9999, since the int overload excludes its maximum) makes the request
		// URL differ from call to call.
		WWW www_PatchList = new WWW(arg_IP + "version.cfg?key=" + Random.Range(0, 10000));
		
		// Yielding the WWW resumes the coroutine once the download ends, whether it succeeded or
		// failed.
		yield return www_PatchList;
		
		if(www_PatchList.error == null)
		{
			XmlDocument t_xml = new XmlDocument();
			// With no resolver, external resources that the document references are not fetched.
			t_xml.XmlResolver = null;
			t_xml.LoadXml(www_PatchList.text);
			XmlNodeList t_versionServer = t_xml.SelectNodes("//path");
			// Reads the "value" attribute of the first path element found anywhere in the
			// document.
			string t_path = t_versionServer.Item(0).Attributes.GetNamedItem("value").Value;
						
			arg_del_Result(t_path);
		}
		else
		{
			arg_del_Result("error");
		}		
	}
	public void IsAvailableVersion(string arg_IP, string arg_CurrentVersion, delegate_Result arg_del_Result)
	{
		StartCoroutine(cor_IsAvailableVersion(arg_IP, arg_CurrentVersion, arg_del_Result));
	}

	IEnumerator cor_IsAvailableVersion(string arg_IP, string arg_CurrentVersion, delegate_Result arg_del_Result)
	{
		WWW www_PatchList = new WWW(arg_IP + "version.cfg?key=" + Random.Range(0, 10000));

		yield return www_PatchList;

		if(www_PatchList.error == null)
		{
			XmlDocument t_xml = new XmlDocument();
			t_xml.XmlResolver = null;
			t_xml.LoadXml(www_PatchList.text);
			XmlNodeList t_version = t_xml.SelectNodes("//server");
			string t_result = t_version.Item(0).Attributes.GetNamedItem("value").Value;

			// Server values "0" and "1" both give "server_2", and only "0" logs first. "2" gives
			// "server_3". Any other value goes on to check the client and content versions.
			if(t_result.Equals("0"))
			{
				Debug.Log("cor_IsAvailableVersion emergency");
				arg_del_Result("server_2");
			}
			else if(t_result.Equals("1"))
			{
				arg_del_Result("server_2");
			}
			else if(t_result.Equals("2"))
			{
				arg_del_Result("server_3");
			}			
			else
			{
				string result = string.Empty;

				string l_Value = VersionInfo.BinaryVersion;
				
				t_xml.LoadXml( www_PatchList.text );	
				// The element name is built from the local binary version. For example, version
				// "105" selects client_105, and its value must also be "105" to pass.
				t_version = t_xml.SelectNodes(string.Format("//client_{0}", l_Value));
				
				if(t_version.Count > 0)
				{
					string checkServerBinVersion = t_version.Item(0).Attributes.GetNamedItem("value").Value;

					if(l_Value.Equals(checkServerBinVersion) == false)
					{
						result = "client_fail;";
					}
				}
				else
				{
					result = "client_fail;"; // 서버에 앱버젼 없으면 무조건 실패처리
				}

				t_xml.LoadXml( www_PatchList.text );
				t_version = t_xml.SelectNodes("//content");
				string t_serverContentVer = t_version.Item(0).Attributes.GetNamedItem("value").Value;

				if(arg_CurrentVersion.Equals(t_serverContentVer))
				{
					// The client prefix stays in front. A client mismatch with content "7"
					// matching gives "client_fail;content_ok;7", and both matching gives
					// "content_ok;7".
					result = string.Format("{0}content_ok;{1}", result, t_serverContentVer);
				}
				else
				{
					result = string.Format("{0}content_fail;{1}", result, t_serverContentVer);
				}

				arg_del_Result( result );
			}
		}
		else
		{
			arg_del_Result("error");
		}
	}
		
	public void IsAvailableConVersion(string arg_IP, string arg_CurrentVersion, delegate_ConResult arg_del_Result)
	{
		StartCoroutine(cor_IsAvailableConVersion(arg_IP, arg_CurrentVersion, arg_del_Result));
	}
	
	IEnumerator cor_IsAvailableConVersion(string arg_IP, string arg_CurrentVersion, delegate_ConResult arg_del_Result)
	{
		string set_url = string.Format("{0}version.cfg?key={1}", arg_IP, Random.Range(0, 10000));

		WWW www_PatchList = new WWW( set_url );
		
		yield return www_PatchList;
		
		if(www_PatchList.error == null)
		{
			XmlDocument t_xml = new XmlDocument();
			t_xml.XmlResolver = null;
			t_xml.LoadXml(www_PatchList.text);
			
			XmlNodeList t_version = t_xml.SelectNodes("//content");
			string t_serverContentVer = t_version.Item(0).Attributes.GetNamedItem("value").Value;

			Debug.Log("content version (server) : " + t_serverContentVer);
			Debug.Log("content version (local) : " + arg_CurrentVersion);

			// This is an exact, case-sensitive string comparison, so "1.0" and "1.00" count as
			// different.
			if( arg_CurrentVersion.Equals(t_serverContentVer) )
			{
				arg_del_Result( string.Format("content_ok;{0}", t_serverContentVer) );
			}
			else
			{
				arg_del_Result( string.Format("content_fail;{0}", t_serverContentVer) );
			}		
		}
		else
		{
			Debug.Log(www_PatchList.error);
			arg_del_Result("error");
		}
	}

	/**
	 * SNS 공유 이미지 관련 url filter 셋팅
	 */
	public void GetShareMedia_List(string server_url)
	{
        string url = string.Format("{0}/share_media_list.cfg?key={1}", server_url, Random.Range(0, 10000));

		StartCoroutine(Routine_GetShareMedia_List(url));
	}

	System.Collections.IEnumerator Routine_GetShareMedia_List(string url)
	{
		WWW www = new WWW(url);

		// Rather than yielding on the WWW, this routine polls each frame so it can stop after
		// about 10 seconds of accumulated frame time.
		float timeSum = 0f;
		float timeout = 10f;

		// The loop ends when the download is done, when an error appears, or when the time limit
		// is reached.
		while(www.isDone == false && string.IsNullOrEmpty(www.error) && timeSum < timeout)
		{
			timeSum += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (timeSum > timeout || string.IsNullOrEmpty(www.error) == false)
		{
			// On timeout or error the routine ends quietly and leaves the stored filter unchanged.
			yield break;
		}

		XmlDocument t_xml = new XmlDocument();
		t_xml.XmlResolver = null;
		t_xml.LoadXml(www.text);
		
		string filter = string.Empty;
        XmlNode node = t_xml.SelectNodes("//items").Item(0);

		// The filter joins the names of the items node's children. For example, children a and b
		// give "a,b". With no children, nothing is stored.
		if(node.ChildNodes.Count > 0)
		{
			filter = node.ChildNodes.Item(0).Name;

			for(int index = 1; index < node.ChildNodes.Count; index++)
			{
				filter = filter + "," + node.ChildNodes.Item(index).Name;
			}

			Memory.Instance.ShareMedia_Filter = filter;
		}
	}
}
