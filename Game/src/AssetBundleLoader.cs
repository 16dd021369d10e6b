using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Hands asset bundles from persistentDataPath to callers (GetSingleAssetBundle), and downloads
/// the bundles of an extra list file (voices) from the server with progress queries
/// (SetUpdateListFile, LoadAssetBundles).
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public delegate void dlg_LoadAB(AssetBundle arg_AssetBundle);

	// Bundles stay loaded until a caller unloads them; an unloaded one is read again.
	static Dictionary<string, AssetBundle> loaded_bundles = new Dictionary<string, AssetBundle>();

	string server_url;
	string list_file;
	GameObject retry_target;
	string retry_msg;

	Coroutine load_routine;
	string current_file;
	float current_progress;
	int loaded_count;
	int total_count = -1;

	//============================================================================
	// Single bundle
	//============================================================================
	/// <summary>
	/// Loads "&lt;persistentDataPath&gt;/file_name" (e.g. "icon_mix.unity3d"); complete gets the
	/// bundle, or null when it can't be read.
	/// </summary>
	public void GetSingleAssetBundle(string file_name, dlg_LoadAB complete)
	{
		StartCoroutine(Co_GetSingleAssetBundle(file_name, complete));
	}

	IEnumerator Co_GetSingleAssetBundle(string file_name, dlg_LoadAB complete)
	{
		AssetBundle bundle;
		if (loaded_bundles.TryGetValue(file_name, out bundle) && bundle != null)
		{
			complete(bundle);
			yield break;
		}

		WWW www = new WWW("file://" + Application.persistentDataPath + "/" + file_name);
		yield return www;

		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null)
		{
			Debug.Log("AssetBundleLoader : can't load " + file_name + " / " + www.error);
			complete(null);
			yield break;
		}

		bundle = www.assetBundle;
		loaded_bundles[file_name] = bundle;
		complete(bundle);
	}

	//============================================================================
	// Download of a list file
	//============================================================================
	/// <summary>
	/// The list "url/file" (XML, //file with name and version) names the bundles to fetch from
	/// "url/name" into persistentDataPath.
	/// </summary>
	public void SetUpdateListFile(string url, string file)
	{
		server_url = url;
		list_file = file;
	}

	/// <summary>
	/// Downloads the listed bundles that are new or changed. On a failure an alert offers to try
	/// again, which sends msg to target.
	/// </summary>
	public void LoadAssetBundles(GameObject target, string msg)
	{
		retry_target = target;
		retry_msg = msg;
		StartLoad(false);
	}

	// Downloads every listed bundle again.
	public void ForceLoadAssetBundles()
	{
		StartLoad(true);
	}

	public string GetCurrentLoadingFile_Name()
	{
		return current_file;
	}

	public float GetCurrentLoadingFile_Progress()
	{
		return current_progress;
	}

	public int GetLoadedFileNumber()
	{
		return loaded_count;
	}

	// -1 until the list is read.
	public int GetTotalFileNumberToLoad()
	{
		return total_count;
	}

	// iOS marks downloaded files "do not back up"; there is no such attribute on this platform.
	public void MarkingBackupSkipAttr()
	{
	}

	void StartLoad(bool force)
	{
		if (load_routine != null)
			StopCoroutine(load_routine);
		load_routine = StartCoroutine(Co_LoadAssetBundles(force));
	}

	IEnumerator Co_LoadAssetBundles(bool force)
	{
		current_file = null;
		current_progress = 0f;
		loaded_count = 0;
		total_count = -1;

		WWW www_list = new WWW(string.Format("{0}/{1}?key={2}", server_url, list_file, Random.Range(0, 1000)));
		yield return www_list;

		XmlDocument server_list = new XmlDocument();
		server_list.XmlResolver = null;
		if (!string.IsNullOrEmpty(www_list.error) || !TryLoadXml(server_list, www_list.text))
		{
			Fail("list " + list_file + " / " + www_list.error);
			yield break;
		}

		string local_list_path = Application.persistentDataPath + "/" + list_file;
		XmlDocument local_list = new XmlDocument();
		local_list.XmlResolver = null;
		if (force || !File.Exists(local_list_path) || !TryLoadXml(local_list, File.ReadAllText(local_list_path)))
			local_list = null;

		List<XmlNode> to_load = new List<XmlNode>();
		foreach (XmlNode node in server_list.SelectNodes("//file"))
		{
			string name = node.Attributes.GetNamedItem("name").Value;
			string version = node.Attributes.GetNamedItem("version").Value;
			XmlNode local = local_list == null ? null : local_list.SelectSingleNode(string.Format("//file[@name='{0}']", name));
			if (local == null || local.Attributes.GetNamedItem("version").Value != version || !File.Exists(Application.persistentDataPath + "/" + name))
				to_load.Add(node);
		}
		total_count = to_load.Count;

		foreach (XmlNode node in to_load)
		{
			current_file = node.Attributes.GetNamedItem("name").Value;
			current_progress = 0f;

			WWW www_bundle = new WWW(string.Format("{0}/{1}?key={2}", server_url, current_file, Random.Range(0, 1000)));
			yield return www_bundle;

			if (!string.IsNullOrEmpty(www_bundle.error))
			{
				Fail(current_file + " / " + www_bundle.error);
				yield break;
			}
			File.WriteAllBytes(Application.persistentDataPath + "/" + current_file, www_bundle.bytes);
			loaded_bundles.Remove(current_file);
			current_progress = 1f;
			loaded_count++;
		}

		// The server list becomes the local one once every file is in.
		File.WriteAllText(local_list_path, www_list.text);
		current_file = null;
	}

	bool TryLoadXml(XmlDocument doc, string text)
	{
		try
		{
			doc.LoadXml(text);
			return true;
		}
		catch (XmlException)
		{
			return false;
		}
	}

	void Fail(string reason)
	{
		Debug.Log("AssetBundleLoader : download failed, " + reason);
		current_file = null;
		GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(38), msystem.TextLoad(3), retry_target, 5, retry_msg);
	}
}
