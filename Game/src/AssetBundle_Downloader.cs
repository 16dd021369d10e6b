/*
 * Downloads asset bundles from a server into a local folder. It uses an XML update list of file
 * nodes with name and version attributes to decide which files are new or changed. Start_Update
 * runs Initialize_UpdateList, which fetches the server list, compares it with the local copy and
 * queues the differing files. Process_UpdateList then downloads each queued file, writes it to
 * disk and appends its node to the local list. Timeout_Checker runs beside each download and
 * shares Timeout_check and Timeout_elapsed with the download loop to detect stalled progress.
 * Every state change is reported to the observer through StateChanger.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AssetBundle_Downloader : MonoBehaviour
{
	public enum UPDATE_STATE
	{
		Idle,													
		Init_UpdateList,
		Updating, 
		Updating_Complete,
		Server_Connect_Fail, 	
		Network_unstable,	
		File_Exception,
		XmlException,
	}

	public static AssetBundle_Downloader _Instance;
	public static AssetBundle_Downloader instance 
	{
		get 
		{
			if (!_Instance) 
			{
				var obj = new GameObject("_AssetBundle_Downloader");
				_Instance = obj.AddComponent<AssetBundle_Downloader>();
				// A newly created instance starts with a 10 second stall limit, which
				// Set_TimeOut_Value can change.
				_Instance.Timeout_value = 10;
			}
			return _Instance;
		}
	}
	private AssetBundle_Downloader(){}

	/// <summary>
	/// Pairs a server file node with its name and version attributes, which are read once while the
	/// queue is built.
	/// </summary>
	private struct UpdateItem
	{
		public XmlNode node;
		public string server_name;
		public string server_version;
	}
	public string Local_path { get; private set; }
	public string Server_path { get; private set; }
	public string UpdateList_FileName { get; private set; }
	public float Timeout_value { get; private set; }

	private Action<float> Progress_CurrentAssetBundle;
	private Action<int, int> Progress_AllCounts;
	private Action<string> Progress_CurrentFile;
	private Action<UPDATE_STATE, string> State_Observer;

	/// <summary>
	/// Starts as Idle, the enum's default, and changes only through StateChanger. Refresh_Update
	/// and Stop_Update decide whether to act by reading it.
	/// </summary>
	private UPDATE_STATE current_State;

	/// <summary>
	/// The download loops set this when progress did not rise in the last frame, and
	/// Timeout_Checker counts time only while it is true.
	/// </summary>
	private bool Timeout_check;
	private float Timeout_elapsed;

	/// <summary>
	/// Queue of files still to download. The front item is removed only after its bundle has been
	/// saved and its node recorded.
	/// </summary>
	private List<UpdateItem> Update_List;
	/// <summary>
	/// In-memory copy of the local update list. Entries for changed files are removed before
	/// downloading and appended again after each successful save.
	/// </summary>
	private XmlDocument XmlDoc_local;

	#region Public(External) Methods used.
	public void Set_Paths(string local, string server, string filename)
	{
		Local_path = local;
		Server_path = server;
		UpdateList_FileName = filename;
	}
	public bool Set_TimeOut_Value(float limit_time)
	{
		// A zero or negative limit is rejected and the previous limit stays in place.
		if(limit_time <= 0) return false;
		Timeout_value = limit_time;
		return true;
	}
	public void Set_ProgressReceiver(Action<float> progress_CurrentAssetBundle, Action<int, int> progress_allCounts, Action<string> progress_currentFile)
	{
		Progress_CurrentAssetBundle = progress_CurrentAssetBundle;
		Progress_AllCounts = progress_allCounts;
		Progress_CurrentFile = progress_currentFile;
	}
	/// <summary>
	/// The observer must be set before Start_Update because StateChanger invokes it without a null
	/// check. The progress receivers are likewise invoked unchecked while downloading.
	/// </summary>
	public void Set_StateObserver(Action<UPDATE_STATE, string> state_observer)
	{
		State_Observer = state_observer;
	}
	public string Local_Path(string asset_name)
	{
		return System.IO.Path.Combine(Local_path, asset_name); 
	}
	public string Server_PathForBundle(string asset_name)
	{
		// Random.Range with int arguments excludes the upper bound, so key runs from 0 to 999 and
		// successive URLs for the same bundle usually differ.
		return string.Format("{0}/{1}?key={2}", Server_path, asset_name, UnityEngine.Random.Range(0, 1000)); 
	}

	public string Server_Update_Path()
	{
		return string.Format("{0}/{1}?key={2}", Server_path, UpdateList_FileName, UnityEngine.Random.Range(0, 1000)); 
	}
	public string Local_Update_Path()
	{
		return string.Format("{0}/{1}", Local_path, UpdateList_FileName); 
	}

	public bool Delete_Local_UpdateList()
	{
		// Returns false both when no local list exists and when deletion throws
		// FileNotFoundException, in which case the exception's Data entries are logged.
		try
		{
			if(File.Exists(Local_Update_Path()))
			{
				File.Delete(Local_Update_Path());
				return true;
			}
			return false;
		}
		catch(FileNotFoundException e)
		{
			string msg = "Delete_Local_UpdateList()";

			foreach(System.Collections.DictionaryEntry entry in e.Data)
			{
				msg += "\n";
				msg += entry.Key.ToString() + entry.Value;
			}
			Debug.Log(msg);

			return false;
		}
	}

	public void Start_Update()
	{
		// Each run starts with a new list and a new document, so a restart keeps no items queued
		// by an earlier attempt.
		XmlDoc_local = new XmlDocument();
		XmlDoc_local.XmlResolver = null;
		Update_List = new List<UpdateItem>();
		Timeout_check = false;
		Timeout_elapsed = 0;

		// The coroutines are started and stopped by string name, so Refresh_Update and Stop_Update
		// can stop them without holding references.
		StartCoroutine("Initialize_UpdateList");
	}
	public bool Refresh_Update()
	{
		// A restart is allowed only from the failure states: Server_Connect_Fail,
		// Network_unstable, File_Exception and XmlException.
		if(current_State == UPDATE_STATE.Idle) 										return false;
		if(current_State == UPDATE_STATE.Init_UpdateList) 							return false;
		if(current_State == UPDATE_STATE.Updating) 									return false;
		if(current_State == UPDATE_STATE.Updating_Complete) 						return false;
		StopCoroutine("Timeout_Checker");
		StopCoroutine("Initialize_UpdateList");
		StopCoroutine("Process_UpdateList");
		Start_Update();
		return true;
	}
	public bool Stop_Update()
	{
		// Stopping leaves current_State unchanged, and no state is reported to the observer.
		if(current_State == UPDATE_STATE.Idle) 										return false;
		if(current_State == UPDATE_STATE.Updating_Complete) 						return false;
		StopCoroutine("Timeout_Checker");
		StopCoroutine("Initialize_UpdateList");
		StopCoroutine("Process_UpdateList");
		return true;
	}
	#endregion

	#region Change State and Observe
	private void StateChanger(UPDATE_STATE state, string msg = "")
	{
		Debug.Log("AssetBundle_Downloader : Current State : " + state.ToString());
		current_State = state;
		State_Observer.Invoke(current_State, msg);
	}

	/// <summary>
	/// Time is counted only while Timeout_check is true, and the download loop resets
	/// Timeout_elapsed whenever progress rises, so only an unbroken stall reaches the limit.
	/// Example: with the default limit of 10, ten seconds of frames without progress end the loop
	/// and raise Network_unstable. A stall that ends at nine seconds resets the count to zero.
	/// </summary>
	private IEnumerator Timeout_Checker()
	{
		Timeout_elapsed = 0;

		while(Timeout_elapsed < Timeout_value)
		{
			yield return null;
			if(Timeout_check)
			{
				Timeout_elapsed += Time.deltaTime;
			}
		}

		if(Timeout_check)
		{
			StateChanger(UPDATE_STATE.Network_unstable);
		}
	}
	#endregion
	
	#region Init : Init_UpdateList() -> Process_UpdateList() -> Is there any update need?(Yes : Updating(Processing) / No : Updating_Complete)
	/// <summary>
	/// Step 1 : Initialize_UpdateList(), Goto Process_UpdateList()
	/// </summary>
	/// <returns>The update list.</returns> 
	private IEnumerator Initialize_UpdateList()
	{
		StateChanger(UPDATE_STATE.Init_UpdateList);

		Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : Server_Update_Path() : " + Server_Update_Path());

		var www_UpdateList = new WWW(Server_Update_Path());

		// If Timeout_checker raises Network_unstable, the loop condition below sees it and this
		// coroutine exits. Otherwise the checker is stopped by name once the request is done.
		StartCoroutine("Timeout_Checker");

		float prev_progress = 0;
		while(!www_UpdateList.isDone && current_State != UPDATE_STATE.Network_unstable)
		{
			// Progress that is not higher than the last value seen counts as a stall. Any rise
			// clears the stall flag, resets the elapsed time and reports the new fraction.
			if( prev_progress >= www_UpdateList.progress )
			{
				Timeout_check = true;
				yield return null;
			}
			else
			{
				Timeout_check = false;
				Timeout_elapsed = 0;
				prev_progress = www_UpdateList.progress;
				Progress_CurrentAssetBundle( prev_progress );
				yield return null;
			}
		}

		// Timeout_Checker has already reported Network_unstable and finished, so this coroutine
		// only stops.
		if(current_State == UPDATE_STATE.Network_unstable) yield break;
		StopCoroutine("Timeout_Checker");

		Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : 2");
		
		#region Fail Case : 
		//Fail @ 1) Server Not Connected
		if( !string.IsNullOrEmpty( www_UpdateList.error))
		{
			StateChanger(UPDATE_STATE.Server_Connect_Fail, www_UpdateList.error);
			yield break;
		}
		#endregion

		#region Fail Case :
		//Fail @ 2) - When Server updateList is not allowable xml
		XmlDocument XmlDoc_server = new XmlDocument();
		// With no resolver, external DTDs and entities are not fetched while the downloaded text
		// is parsed.
		XmlDoc_server.XmlResolver = null;
		try
		{
			XmlDoc_server.LoadXml(www_UpdateList.text);
		}
		catch(XmlException)
		{
			StateChanger(UPDATE_STATE.XmlException, "Not allow server update list : " + Server_Update_Path());
			yield break;
		}
		#endregion

		#region Fail Case :
		//Fail @ 3) - When Server updateList has no files node.
		XmlNodeList Node_Server_files = null;
		try
		{
			// An XPath that matches nothing returns an empty list rather than throwing. A list
			// with no file nodes therefore queues nothing and ends in Updating_Complete.
			Node_Server_files = XmlDoc_server.SelectNodes("//file");
		}
		catch(System.Xml.XPath.XPathException)
		{
			StateChanger(UPDATE_STATE.XmlException, "Not found 'file' node" );
			yield break;
		}
		#endregion

		// When a local list exists, only new or changed files are queued. When none exists, every
		// server file is queued.
		if(File.Exists(Local_Update_Path()))
		{
			Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : 3");

			#region Fail Case :
			//Fail @ 4) - When Local updateList is not allowable xml
			try
			{
				XmlDoc_local.Load(Local_Update_Path());
			}
			catch(XmlException)
			{
				StateChanger(UPDATE_STATE.XmlException, "Not allow local update list : " + Local_Update_Path());
				yield break;
			}
			#endregion

			for(int i=0;i<Node_Server_files.Count;i++)
			{
				UpdateItem ui = new UpdateItem();
				ui.node = Node_Server_files.Item(i);
				// Every server file node needs both a name and a version attribute. If one is
				// absent, GetNamedItem returns null and reading Value throws.
				ui.server_name = ui.node.Attributes.GetNamedItem("name").Value;
				ui.server_version = ui.node.Attributes.GetNamedItem("version").Value; 	

				// The lookup uses the trimmed name, while the queued item keeps the untrimmed name
				// for the download and save paths.
				var node = XmlDoc_local.SelectSingleNode( string.Format("//file[@name='{0}']", ui.server_name.Trim()));

				// Add in List Case (1) : When not exist in local UpdateList(new items in server) or version is different
				if(node == null)
				{
					Update_List.Add(ui);
					continue;
				}
				else if(!ui.server_version.Equals(node.Attributes.GetNamedItem("version").Value))
				{
					Update_List.Add(ui);
					#region Fail Case :
					//Fail @ 5) - 
					try
					{						
						node.ParentNode.RemoveChild(node);
					}
					catch(ArgumentException)
					{
						StateChanger(UPDATE_STATE.XmlException, "Not Found item in Local. " + ui.server_name);
						yield break;
					}
					#endregion
					continue;
				}
			}

			#region Fail Case :
			//Fail @ 6)
			if(!SaveUpdateListToLocal()) yield break;
			#endregion
		}
		else
		{
			Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : 4");

			// Builds an empty list with an updatelist root. It is saved before downloading, and
			// entries are appended as files arrive.
			XmlDoc_local = new XmlDocument();
			#region Fail Case :
			//Fail @ 7) - When Setting local UpdateList failed.
			try
			{
				string basic_form = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<updatelist>\n</updatelist>";
				XmlDoc_local.LoadXml(basic_form);
			}
			catch(XmlException)
			{
				StateChanger(UPDATE_STATE.XmlException, "Setting local UpdateList failed." );
				yield break;
			}
			#endregion
			
			for(int i=0;i<Node_Server_files.Count;i++)
			{
				UpdateItem ui = new UpdateItem();
				ui.node = Node_Server_files.Item(i);
				ui.server_name = ui.node.Attributes.GetNamedItem("name").Value;
				ui.server_version = ui.node.Attributes.GetNamedItem("version").Value; 	
				Update_List.Add(ui);
			}

			#region Fail Case :
			//Fail @ 8)
			if(!SaveUpdateListToLocal()) yield break;
			#endregion
		}


		// Files whose local version matches are never queued, so a list in which every file
		// matches ends in Updating_Complete without any download.
		if (Update_List.Count > 0)
		{
			Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : 6");
			StartCoroutine("Process_UpdateList");
		}
		else
		{
			Debug.Log("AssetBundle_Downloader : Initialize_UpdateList : 5");
			StateChanger(UPDATE_STATE.Updating_Complete, "Data is aleady recently updated.");
		}
	}

	/// <summary>
	/// Step 2 : Process_UpdateList() - Here is, Current Update List was setted, 
	/// Result of this progress ---  Updating state or Exit(in error case)
	/// </summary>
	/// <returns>The update list.</returns>
	private IEnumerator Process_UpdateList()
	{
		StateChanger(UPDATE_STATE.Updating);

		// count is the 1-based position of the file being fetched, and it is reported together
		// with the total through Progress_AllCounts.
		int count = 1;
		int all_count = Update_List.Count;

		Debug.Log("AssetBundle_Downloader : Process_UpdateList : 1");

		while(Update_List.Count > 0)
		{
			UpdateItem item = Update_List[0];

			Progress_AllCounts(all_count , count);
			Progress_CurrentFile(item.server_name);

			var www_BundleAsset = new WWW(Server_PathForBundle(item.server_name));

			StartCoroutine("Timeout_Checker");

			float prev_progress = 0;
			while(!www_BundleAsset.isDone && current_State != UPDATE_STATE.Network_unstable)
			{
				if( prev_progress >= www_BundleAsset.progress )
				{
					Timeout_check = true;
					yield return null;
				}
				else
				{
					Timeout_check = false;
					Timeout_elapsed = 0;
					prev_progress = www_BundleAsset.progress;
					Progress_CurrentAssetBundle( prev_progress );
					yield return null;
				}
			}
			if(current_State == UPDATE_STATE.Network_unstable) yield break;
			StopCoroutine("Timeout_Checker");

			Debug.Log("AssetBundle_Downloader : Process_UpdateList : 2");

			#region Fail Case :
			//Fail @ 1) - When Server Not Connected
			if( !string.IsNullOrEmpty( www_BundleAsset.error))
			{
				StateChanger(UPDATE_STATE.Server_Connect_Fail, www_BundleAsset.error + " / " + item.server_name);
				yield break;
			}
			#endregion
			#region Fail Case :
			//Fail @ 2) - When Save Error
			if(!SaveAssetBundleHere(item.server_name, www_BundleAsset.bytes)) yield break;
			#endregion

			Debug.Log("AssetBundle_Downloader : Process_UpdateList : 3");

			//Update UpdateList
			XmlDoc_local.DocumentElement.AppendChild(XmlDoc_local.ImportNode(item.node, true));
			// The local list is saved after every third stored file and once more after the loop.
			// Example: with 7 files, saves happen after files 3 and 6. File 7 reaches disk only in
			// the final save, so stopping before that leaves it out of the list and it is fetched
			// again next run.
			if(count % 3 == 0)
			{
				#region Fail Case :
				//Fail @ 3) - When Save Error
				if(!SaveUpdateListToLocal()) yield break;
				#endregion
			}
			count++;

			// The item is removed only after its bundle and node are stored, so a failed item
			// stays at the front of the queue. Refresh_Update rebuilds the queue from the lists
			// instead of resuming it.
			Update_List.RemoveAt(0);
			yield return null;
		}

		#region Fail Case :
		//Fail @ 3) - When Save Error
		if(!SaveUpdateListToLocal()) yield break;
		#endregion
		Update_Complete();
	}

	/// <summary>
	/// Step 3, All update progress is complete.
	/// Result is only Updating_Complete.
	/// </summary>
	private void Update_Complete()
	{
		StateChanger(UPDATE_STATE.Updating_Complete);
	}
	#endregion
	
	#region File-manage
	/// <summary>
	/// Local_path is created if missing before writing, so the first save on a fresh device also
	/// creates the download folder. XmlException failures report XmlException with any Data
	/// entries, and other exceptions report File_Exception.
	/// </summary>
	private bool SaveUpdateListToLocal()
	{
		try
		{
			if(!Directory.Exists(Local_path))
			{
				Directory.CreateDirectory(Local_path);
			}

			XmlDoc_local.Save(Local_Update_Path());
			return true;
		}
		catch(XmlException e)
		{
			string msg = "Save failed the 'Update_List' to local.";

			if(e.Data.Count > 0)
			{
				foreach(System.Collections.DictionaryEntry entry in e.Data)
				{
					msg += "\n";
					msg += entry.Key.ToString() + entry.Value;
				}
			}

			StateChanger(UPDATE_STATE.XmlException, msg);
			return false;
		}
		catch(Exception e)
		{
			StateChanger(UPDATE_STATE.File_Exception, "Save failed the 'Update_List' to local. " + e.Message);
			return false;
		}
	}

	/// <summary>
	/// Writes the bytes under Local_path, and FileMode.Create replaces any existing file. Each
	/// failure reports File_Exception with a short reason and returns false, which stops
	/// Process_UpdateList.
	/// </summary>
	private bool SaveAssetBundleHere(string file_name, byte[] data)
	{
		string target = Local_Path(file_name);

		try
		{
			// Names that resolve outside Local_path, such as ones with .. segments, are rejected
			// before any file is opened.
			if(!IsInsideLocalPath(target))
			{
				StateChanger(UPDATE_STATE.File_Exception, "Invalid file name : " + file_name);
				return false;
			}

			using(var fs = new FileStream(target, FileMode.Create))
			{
				try
				{					
					fs.Seek(0, SeekOrigin.Begin);
					fs.Write(data, 0, data.Length);
				}
				catch(IOException)
				{
					StateChanger(UPDATE_STATE.File_Exception, "IOException");
					return false;
				}
				catch(Exception)
				{
					StateChanger(UPDATE_STATE.File_Exception, "Unkown Exception");
					return false;
				}
				finally
				{
					if (fs != null)       
					{
						fs.Flush();
						fs.Close();
					}
				}
			}
		}
		catch(ArgumentException)
		{
			StateChanger(UPDATE_STATE.File_Exception, "ArgumentException");
			return false;
		}
		catch(Exception)
		{
			StateChanger(UPDATE_STATE.File_Exception, "Unkown Exception");
			return false;
		}

		Debug.Log("SaveAssetBundleHere : " + file_name + " : Save complete.");
		return true;
	}

	private bool IsInsideLocalPath(string target)
	{
		// An empty Local_path resolves against the current directory. The trailing separator is
		// added so that a base of /data/app does not accept /data/app2/file, which shares the
		// prefix but not the separator.
		string basePath = Path.GetFullPath(string.IsNullOrEmpty(Local_path) ? "." : Local_path);
		if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			basePath += Path.DirectorySeparatorChar;
		}
		string fullTarget = Path.GetFullPath(target);
		// The ordinal comparison is case-sensitive, so a path that differs from the base only in
		// letter case counts as outside.
		return fullTarget.StartsWith(basePath, StringComparison.Ordinal);
	}
	#endregion
}
