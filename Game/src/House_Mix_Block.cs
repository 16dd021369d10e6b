/*
 * When tapped, clears focus across the mix house panel, shows this block's focus marker, and opens
 * the info window for block_id with that marker as its toggle.
 */
using UnityEngine;

public class House_Mix_Block : MonoBehaviour {

    public string block_id;
    public GameObject obj_Focus;

    void TouchedBlock()
    {
        GameObject.Find("House_Panel_Mix(Clone)").gameObject.GetComponent<House_Panel_Mix>().ResetFocus();
        obj_Focus.SetActive(true);
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_HouseInfoMix(obj_Focus, block_id);

    }
}
