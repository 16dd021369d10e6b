/*
 * Shows a friend's illustration as a centered sprite on this GameObject's SpriteRenderer. A repeat
 * request for the id already shown reuses the held texture. Otherwise the image name and version
 * are resolved, and WebImageDownLoader either reads the stored file or downloads and saves it. The
 * download callback reads set_illust_id and illust_ver as the last request left them.
 */
using System;
using system;
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Friend_Illust : MonoBehaviour
{
	/// <summary>
	/// Version of the requested illustration. dlg_ReloadTexture_NewDownload persists it once the
	/// download delivers a texture.
	/// </summary>
	private string illust_ver;
	private string set_illust_id;
	private Texture2D set_Texture;
	
    public Friend_Illust() 
	{
	}
	
	public void LoadTextureIllustFriend(string illust_id)
	{
		// When the same id already has a texture, the sprite is rebuilt without any request.
		if(set_Texture != null && set_illust_id == illust_id)
		{
			dlg_ReloadTexture(set_Texture);
		}
		else
		{
			set_illust_id = illust_id;
			string avata_id = string.Empty;
			
			// Id "0" and ids of 1000 and up take their version from the setting "illust_0_ver".
			// For example, "1005" gives the file name illust_avata_1005. Other ids read the first
			// matching row of db_illust_list_v2.
			if(illust_id == "0")
			{
				avata_id = "illust_avata_0";
				illust_ver = msystem.SettingLoad("illust_0_ver");		
			}
			else if(illust_id.ToInt() >= 1000)
			{
				avata_id = string.Format("illust_avata_{0}", illust_id);
				illust_ver = msystem.SettingLoad("illust_0_ver");//0은 1000번부터의 더미파일에서 가져옴
			}
			else
			{
				Dictionary<int, Dictionary<string, string>> db_itemlist = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", illust_id);
				avata_id = db_itemlist[0]["illust_avata"];
				illust_ver = db_itemlist[0]["ver"];
			}
			
			string path = string.Format("file://{0}/{1}.png", Application.persistentDataPath, avata_id);		
			// The random RKey from 0 to 99999 makes each server URL differ, for example
			// ...png?RKey=4821.
			string server_path = string.Format("{0}/Illust_Friend/{1}.png?RKey={2}", Memory.Instance.serverUrl_Resource_Global, avata_id, UnityEngine.Random.Range(0, 100000));	
			
			// The stored version is kept per id, for example DOWNLOADILLUSTFRIENDVER42. A match
			// means the saved file is current, so Load_Cache is used; otherwise LoadToSave fetches
			// and saves.
			if(illust_ver == Load.LoadString(string.Format("DOWNLOADILLUSTFRIENDVER{0}", illust_id)))
			{
				Debug.Log("dlg_ReloadTexture:" + avata_id + ", " + path + ", " + server_path);
				GetComponent<WebImageDownLoader>().Load_Cache(avata_id, path, server_path, new WebImageDownLoader.delegate_RecProc(dlg_ReloadTexture), new WebImageDownLoader.delegate_Fail(dlg_Fail));
			}
			else
			{
				Debug.Log("dlg_ReloadTexture_NewDownload:" + avata_id + ", " + path + ", " + server_path);
				GetComponent<WebImageDownLoader>().LoadToSave(avata_id, path, server_path, new WebImageDownLoader.delegate_RecProc(dlg_ReloadTexture_NewDownload), new WebImageDownLoader.delegate_Fail(dlg_Fail));
			}
		}
	}
	
	private void dlg_Fail(string arg_error)
	{
		// Any load failure destroys the whole GameObject hosting this component.
		Destroy(gameObject);
	}
	
	private void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		set_Texture = arg_Texture;
		GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(arg_Texture, new Rect(0, 0, arg_Texture.width, arg_Texture.height), new Vector2(0.5f, 0.5f));
	}
	private void dlg_ReloadTexture_NewDownload(Texture2D arg_Texture)
	{
		set_Texture = arg_Texture;
		// The version is recorded only after a texture arrives, so a failed download leaves the
		// old value and the next call downloads again.
		Save.SaveString(string.Format("DOWNLOADILLUSTFRIENDVER{0}", set_illust_id), illust_ver);
		GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(arg_Texture, new Rect(0, 0, arg_Texture.width, arg_Texture.height), new Vector2(0.5f, 0.5f));
	}
}
