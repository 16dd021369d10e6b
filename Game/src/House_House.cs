/*
 * Shows one house group's name and the names of its members, and when tapped, focuses itself and
 * opens that group's info window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class House_House : MonoBehaviour
{
    public string group_id;
    public GameObject obj_Focus;

    public UILabel label_group;
    public UILabel label_chr_name;

    /// <summary>
    /// Caches the two labels from this object's second child. ViewInfo writes to them, so this must
    /// run before it.
    /// </summary>
    private void WakeUp(){
        msystem.Font_Reset(gameObject);
        label_group = transform.GetChild(1).Find("Label_group").GetComponent<UILabel>();
        label_chr_name = transform.GetChild(1).Find("Label_names").GetComponent<UILabel>();
    }

    public void ViewInfo(string group,Color name_color){
        group_id = group;
        label_group.text = msystem.LoadSeedDataString(group,msystem.toLocalizingExtension("group_name"));

        // Reads entries by keys 0 to Count-1. Owned members add their localized name, unowned ones
        // add text 226 formatted with their "no", and each is followed by a newline.
        Dictionary<int, Dictionary<string, string>> getMandList = msystem.GetMandGroupList(group,"normal");
        string chr_name = string.Empty;

        for (int i = 0; i < getMandList.Count; i++)
        {
            if (msystem.GetMandCount(getMandList[i]["m_type"].ToInt(), getMandList[i]["id"].ToInt()) > 0)
            {
                chr_name += getMandList[i][msystem.toLocalizingExtension("character_name")] + System.Environment.NewLine;       
            }else{
                chr_name += string.Format(msystem.TextLoad(226), getMandList[i]["no"]) + System.Environment.NewLine;       
            }
        }

    label_chr_name.color = name_color;
        label_chr_name.text = chr_name;
  }

  /// <summary>
  /// Clears focus on every house through House_Panel before showing its own focus marker, so only
  /// one marker stays visible.
  /// </summary>
  private void TouchedHouse(){
        GameObject.Find("House_Panel(Clone)").gameObject.GetComponent<House_Panel>().ResetFocus();
        obj_Focus.SetActive(true);

        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_HouseInfo(obj_Focus,group_id);
    }
}
