using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts a form to the server and reads the JSON reply into a reply class with JsonUtility.
/// </summary>
public class HttpRequester_ForStructure : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public delegate void Response_Success_Function<T>(T arg_Result);
	public delegate void Response_Error_Function(int arg_Result, string arg_Message);

	// The reply read by Request_None_Data.
	[Serializable]
	public class None_Data
	{
		public int result;
		public string message;
	}

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
	/// POSTs the fields and hands the reply, read into T, to arg_Success. A transport error calls
	/// arg_Failed with the HTTP status (or -1) and the error text; a reply that is not JSON calls
	/// it with -1. Result codes inside the reply are the caller's to check.
	/// </summary>
	public void Request_For_Structured<T>(string arg_URL, Dictionary<string, string> arg_Form, Response_Success_Function<T> arg_Success, Response_Error_Function arg_Failed)
	{
		StartCoroutine(Co_Request_For_Structured<T>(arg_URL, arg_Form, arg_Success, arg_Failed));
	}

	/// <summary>
	/// POSTs the fields and calls arg_Result with the reply's result and message; a transport
	/// error or a reply that is not JSON gives (HTTP status or -1, error text).
	/// </summary>
	public void Request_None_Data(string arg_URL, Dictionary<string, string> arg_Form, Response_Error_Function arg_Result)
	{
		StartCoroutine(Co_Request_For_Structured<None_Data>(arg_URL, arg_Form,
			(None_Data data) => { if (arg_Result != null) arg_Result(data.result, data.message); },
			arg_Result));
	}

	IEnumerator Co_Request_For_Structured<T>(string arg_URL, Dictionary<string, string> arg_Form, Response_Success_Function<T> arg_Success, Response_Error_Function arg_Failed)
	{
		WWW www = CreateRequest(arg_URL, arg_Form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Request_For_Structured error : " + arg_URL + " / " + www.error);
			if (arg_Failed != null) arg_Failed(StatusOf(www.error), www.error);
			yield break;
		}

		T data = default(T);
		string parse_error = "empty reply";
		try
		{
			data = JsonUtility.FromJson<T>(www.text);
		}
		catch (Exception e)
		{
			parse_error = e.Message;
		}

		if (data == null)
		{
			Debug.Log("Request_For_Structured bad JSON : " + arg_URL + " / " + parse_error);
			if (arg_Failed != null) arg_Failed(-1, parse_error);
			yield break;
		}

		if (arg_Success != null) arg_Success(data);
	}

	/// <summary>
	/// The request both requesters send: a form POST, or a plain GET when there are no fields.
	/// </summary>
	public static WWW CreateRequest(string arg_URL, Dictionary<string, string> arg_Form)
	{
		if (arg_Form == null || arg_Form.Count == 0)
			return new WWW(arg_URL);

		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> field in arg_Form)
			form.AddField(field.Key, field.Value ?? string.Empty);
		return new WWW(arg_URL, form);
	}

	// "404 Not Found" → 404; anything without a leading number → -1.
	static int StatusOf(string arg_Error)
	{
		int end = 0;
		while (end < arg_Error.Length && char.IsDigit(arg_Error[end]))
			end++;

		int status;
		if (end > 0 && int.TryParse(arg_Error.Substring(0, end), out status))
			return status;
		return -1;
	}
}
