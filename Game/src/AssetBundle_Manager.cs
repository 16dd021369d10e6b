/*
 * Loads named asset bundles from .unity3d files in the persistent data folder into a static table
 * keyed by name, and serves sprites, prefabs and audio clips from them. LoadAssetBundle_OfName
 * starts an AssetLoading coroutine for each bundle not yet loaded. The callback then gets one
 * success or failure result when the last coroutine finishes. The table is static, so loaded
 * bundles and Loaded_AssetBundleSize are shared by every instance of this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundle_Manager : MonoBehaviour
{
	public delegate void Delegate_UpdateState(string current_state);
	public delegate void Delegate_Return(bool IsSuccess);
	private Delegate_Return Del_return;
	private Delegate_UpdateState Del_UpdateState;

	public void LoadAssetBundle_OfName(Delegate_Return _delegate, params string[] names)
	{
		// Stays true only when every name is already loaded. The callback then runs at once with
		// true and no coroutine starts, and an empty names list also reports true.
		bool isComplete = true;
		asset_error = 0;
		asset_pending = 0;

		Del_return = _delegate;
		
		for(int i=0;i<names.Length;i++)
		{
			if(IsExistAssetBundle(names[i])) continue;

			isComplete = false;
			// Each started coroutine is counted as pending; the one that finishes last reports the
			// result.
			asset_pending++;
			StartCoroutine(AssetLoading(names[i], true));
		}

		if(isComplete)
		{
			Del_return( true );
		}

	}

	public void UnLoadAssetBundle_OfName(params string[] names)
	{
		foreach(var item in names)
		{
			if(IsExistAssetBundle(item))
			{
				// Unload(true) also destroys the assets already loaded from the bundle, not just
				// the bundle itself.
				dictionary_Asset[item].assetBundle.Unload(true);
				dictionary_Asset.Remove(item);
			}
		}
	}

	/// <summary>
	/// Does the same as UnLoadAssetBundle_OfName, also with Unload(true).
	/// </summary>
	public void UnLoadAssetBundle_OfName_Immediately(params string[] names)
	{
		foreach(var item in names)
		{
			if(IsExistAssetBundle(item))
			{
				dictionary_Asset[item].assetBundle.Unload(true);
				dictionary_Asset.Remove(item);
			}
		}
	}

	public void UnLoadAssetBundle_All()
	{
		// Bundles are unloaded and removed from the table.
		foreach(AssetBox item in dictionary_Asset.Values)
		{
			item.assetBundle.Unload(true);
		}
		dictionary_Asset.Clear();
	}

	public IEnumerator AssetLoading(string bundle_name, bool isLast)
	{
		var tmp_www_AssetBundle = new WWW("file://" + Application.persistentDataPath + "/" + bundle_name + ".unity3d");
			
		yield return tmp_www_AssetBundle;
		if(tmp_www_AssetBundle.error == null) 
		{
			// size is the byte count reported by WWW, and Loaded_AssetBundleSize sums these sizes.
			dictionary_Asset.Add( bundle_name , new AssetBox( tmp_www_AssetBundle.assetBundle, tmp_www_AssetBundle.size ) );
			Debug.Log("AssetLoading Coroutine, Loaded Size : " + tmp_www_AssetBundle.size);
		}
		else
		{
			Error_("AssetLoading Coroutine, " + tmp_www_AssetBundle.url + ",   " + tmp_www_AssetBundle.error);
			asset_error++;
		}

		// LoadAssetBundle_OfName passes true, so each finishing coroutine decrements the count,
		// and only the one that brings it to zero invokes the callback.
		if(isLast && --asset_pending <= 0)
		{
			// The error count is shared by all loads in the batch; the last load to finish reports
			// true only if none failed.
			if(asset_error > 0)
			{
				asset_error = 0;
				Del_return.Invoke( false );
			}
			else
			{
				Del_return.Invoke( true );
			}
		}


	}

	public Sprite LoadAsset_Sprite(string bundle_name, string asset_name)
	{
		if(!IsExistAssetBundle(bundle_name)) 
		{
			Error_("LoadAsset Failed, " + bundle_name + " bundle is null.");
			return null;
		}
		return dictionary_Asset[bundle_name].assetBundle.LoadAsset<Sprite>(asset_name);
	}

	public GameObject LoadAsset(string bundle_name, string asset_name)
	{
		if(!IsExistAssetBundle(bundle_name)) 
		{
			Error_("LoadAsset Failed, " + bundle_name + " bundle is null.");
			return null;
		}
		return dictionary_Asset[bundle_name].assetBundle.LoadAsset<GameObject>(asset_name);
	}
	public AudioClip LoadAudioClip(string bundle_name, string asset_name)
	{
		// Unlike the other two loaders, a missing bundle returns null here without logging.
		if(IsExistAssetBundle(bundle_name))
		{
			AudioClip ret = (AudioClip)dictionary_Asset[bundle_name].assetBundle.LoadAsset(asset_name, typeof(AudioClip));
			if(ret == null)
			{
				Error_("LoadAsset Failed : " + bundle_name + ", " + asset_name + " AudioClip is null.");
			}
			return ret;
		}
		return null;
	}


	private static Dictionary<string, AssetBox> dictionary_Asset = new Dictionary<string, AssetBox>();

	private struct AssetBox
	{
		public AssetBundle assetBundle;
		public int size;

		public AssetBox(AssetBundle _assetBundle, int _size)
		{
			assetBundle = _assetBundle;
			size = _size;
		}
	}
		
	private int asset_error;
	private int asset_pending;
	private WWW www_BundleAsset;

	/// <summary>
	/// Example: "maps.unity3d" and "maps" both look up the key "maps".
	/// </summary>
	public bool IsExistAssetBundle(string bundleName)
	{

		// The ".unity3d" suffix is removed from the lookup key.
		if(bundleName.Contains(".unity3d")) bundleName = bundleName.Replace(".unity3d", string.Empty);

		if(dictionary_Asset.ContainsKey(bundleName)) return true;
		return false;
	}

	private void Error_(string code)
	{
		Debug.LogError("AssetBundleManager Class : " + code );
	}

	int AssetsMemorySize = 0;

	public static int Loaded_AssetBundleSize()
	{
		int ret = 0;
		foreach(AssetBox item in dictionary_Asset.Values)
		{
			ret += item.size;
		}
		return ret;
	}

	public static AssetBundle_Manager _Instance;
	public static AssetBundle_Manager instance 
	{
		get 
		{
			if (!_Instance) 
			{
				var obj = new GameObject("_AssetBundle_Manager");
				_Instance = obj.AddComponent<AssetBundle_Manager>();
			}
			return _Instance;
		}
	}

}
