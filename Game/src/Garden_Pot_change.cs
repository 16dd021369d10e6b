/*
 * Shows the pot image change button according to a setting and, when pressed, closes the info
 * window and opens the skin picker for the same pot.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Pot_change : MonoBehaviour {

    public GameObject m_btn_PotChange;

    void Start () {

        // A setting of "0" hides the button, and any other value shows it.
        if (msystem.SettingLoad("PotImageChange_System") == "0")
        {
            m_btn_PotChange.SetActive(false);
        }
        else {
            m_btn_PotChange.SetActive(true);
        }
	}

    public void ChangePotImage(){

        Garden_Pot_info _potInfo = this.GetComponent<Garden_Pot_info>();
        _potInfo.CloseWin();

        string get_SpriteName = GameObject.Find(string.Format("Pot{0}",_potInfo.Pot_id.ToString())).GetComponent<tk2dSprite>().CurrentSprite.name;
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Garden_PotChange(_potInfo.Pot_id.ToString(), get_SpriteName); 
    }
	
}
