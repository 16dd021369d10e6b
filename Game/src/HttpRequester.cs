using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Posts a form to the server and hands the XML reply to the caller.
/// </summary>
public class HttpRequester : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public delegate void delegate_RecProc(XmlDocument arg_Xml);
	public delegate void delegate_ErrorHandler();

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
	/// POSTs the fields (a null value is sent empty). A transport error or a reply that is not
	/// XML calls arg_Error; otherwise arg_Complete gets the parsed reply.
	/// </summary>
	public void Request_Form(string arg_URL, Dictionary<string, string> arg_Form, delegate_RecProc arg_Complete, delegate_ErrorHandler arg_Error)
	{
		StartCoroutine(Co_Request_Form(arg_URL, arg_Form, arg_Complete, arg_Error));
	}

	IEnumerator Co_Request_Form(string arg_URL, Dictionary<string, string> arg_Form, delegate_RecProc arg_Complete, delegate_ErrorHandler arg_Error)
	{
		WWW www = HttpRequester_ForStructure.CreateRequest(arg_URL, arg_Form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Request_Form error : " + arg_URL + " / " + www.error);
			if (arg_Error != null) arg_Error();
			yield break;
		}

		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		try
		{
			xml.LoadXml(www.text);
		}
		catch (XmlException e)
		{
			Debug.Log("Request_Form bad XML : " + arg_URL + " / " + e.Message);
			if (arg_Error != null) arg_Error();
			yield break;
		}

		if (arg_Complete != null) arg_Complete(xml);
	}
}
