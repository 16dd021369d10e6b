/*
 * Holds the material id that combine_inven gives a grid slot. On CombineMaterial or
 * SellingMaterial it plays sound 2 and asks sceneControl to open the combine or sell screen for
 * that id.
 */
using UnityEngine;

public class combine_inven_slot : MonoBehaviour {

	public string material_id;

	void CombineMaterial()
	{
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);

		GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_Material_Combine (material_id);
	}

	void SellingMaterial()
	{
		GameObject.Find ("soundControl").gameObject.GetComponent<System_Sound> ().PlaySE_ID (2);

		GameObject.Find ("sceneControl").GetComponent<sceneControl> ().Open_Material_Sell (material_id);
	}
}
