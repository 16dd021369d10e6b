/*
 * Opens the house edit panel when have_seed_count is at least 20, first closing any open house
 * info window. Otherwise it shows message 417 formatted with the owned count.
 */
using UnityEngine;


public class House_HouseEditButton : MonoBehaviour {
    public int have_seed_count;

    private void TouchedHouseEdit()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        if (have_seed_count >= 20)
        {            
            if(GameObject.Find("House_Info(Clone)")){
                GameObject.Find("House_Info(Clone)").GetComponent<House_Info>().CloseWin();
            }
            GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_HouseEditPanel();
        }        
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().ViewMsg(string.Format(msystem.TextLoad(417),have_seed_count),msystem.TextLoad(3), 0, string.Empty);
        }
    }
}
