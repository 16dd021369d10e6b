using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Tells whether a downloaded file (e.g. an asset bundle "voice_x.unity3d") is already stored in
/// Application.persistentDataPath.
/// </summary>
public class CheckLocalFile : MonoBehaviour
{
	public void CheckFile(string arg_FileName, Action<bool> arg_Result)
	{
		bool exists = File.Exists(Path.Combine(Application.persistentDataPath, arg_FileName));
		if (arg_Result != null) arg_Result(exists);
	}
}
