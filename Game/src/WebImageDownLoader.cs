using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads an image and hands it back as a Texture2D; can keep a copy in a local file.
/// </summary>
public class WebImageDownLoader : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public delegate void delegate_RecProc(Texture2D arg_Texture);
	public delegate void delegate_Fail(string arg_Error);

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
	/// Downloads the image at arg_URL.
	/// </summary>
	public void Load(string arg_URL, delegate_RecProc arg_Complete, delegate_Fail arg_Fail)
	{
		StartCoroutine(Co_Load(arg_URL, null, arg_Complete, arg_Fail));
	}

	/// <summary>
	/// Downloads arg_URL and writes the bytes to the local file arg_CachePath
	/// ("file://&lt;path&gt;"), overwriting an older copy.
	/// </summary>
	public void LoadToSave(string arg_FileName, string arg_CachePath, string arg_URL, delegate_RecProc arg_Complete, delegate_Fail arg_Fail)
	{
		StartCoroutine(Co_Load(arg_URL, ToLocalPath(arg_CachePath), arg_Complete, arg_Fail));
	}

	/// <summary>
	/// Reads the local file arg_CachePath when it is there; otherwise works as LoadToSave.
	/// </summary>
	public void Load_Cache(string arg_FileName, string arg_CachePath, string arg_URL, delegate_RecProc arg_Complete, delegate_Fail arg_Fail)
	{
		string local_path = ToLocalPath(arg_CachePath);
		if (File.Exists(local_path))
			StartCoroutine(Co_Load(arg_CachePath, null, arg_Complete, arg_Fail));
		else
			StartCoroutine(Co_Load(arg_URL, local_path, arg_Complete, arg_Fail));
	}

	IEnumerator Co_Load(string arg_URL, string arg_SavePath, delegate_RecProc arg_Complete, delegate_Fail arg_Fail)
	{
		WWW www = new WWW(arg_URL);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("WebImageDownLoader error : " + arg_URL + " / " + www.error);
			if (arg_Fail != null) arg_Fail(www.error);
			yield break;
		}

		if (arg_SavePath != null)
			File.WriteAllBytes(arg_SavePath, www.bytes);

		if (arg_Complete != null) arg_Complete(www.texture);
	}

	// "file:///data/x.png" → "/data/x.png"
	static string ToLocalPath(string arg_Path)
	{
		if (arg_Path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			return arg_Path.Substring("file://".Length);
		return arg_Path;
	}
}
