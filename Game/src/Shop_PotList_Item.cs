/*
 * One touchable slot in a pot's seed list. A touch plays a sound and closes the current detail
 * view. A seed whose group id is "0" shows its details at once. For any other seed, the previously
 * kept icon bundle is unloaded first, then the group's icon bundle is loaded, and the callback
 * shows the details. That bundle is stored in Memory so the next touch can unload it.
 */
using UnityEngine;

public class Shop_PotList_Item : MonoBehaviour
{
	public string item_id;

	public int pot_id;

	public bool m_Event;

	private string mand_group;

	public void TouchedItem()
	{
		GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
		GameObject.Find("Shop_PotList(Clone)").GetComponent<Shop_PotList_Main>().Object_Detail_view.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		// The seed row's item_id is used as the mandrake group number in the bundle and atlas
		// names.
		mand_group = msystem.LoadSeedDataTypeDictionaryFromID(item_id)["item_id"];
		if (mand_group != "0")
		{
			if (Memory.Instance.get_AssetBundle_IconPotInfo != null)
			{
				Memory.Instance.get_AssetBundle_IconPotInfo.Unload(unloadAllLoadedObjects: true);
			}
			GameObject.Find("Shop_PotList(Clone)").GetComponent<AssetBundleLoader>().GetSingleAssetBundle($"icon_mand_group{mand_group}.unity3d", GetAssetBundleMandrakeIcon);
		}
		else
		{
			GameObject.Find("Shop_PotList(Clone)").GetComponent<Shop_PotList_Main>().Object_Detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(pot_id, item_id, m_Event);
		}
	}

	private void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_icon_mand_group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{mand_group}");
		GameObject.Find("Shop_PotList(Clone)").GetComponent<Shop_PotList_Main>().Object_Detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(pot_id, item_id, m_Event);
		// The bundle is stored only after ShowInfo returns, so the atlas is already assigned when
		// the detail view draws.
		Memory.Instance.get_AssetBundle_IconPotInfo = tmp_AssetBundle;
	}
}
