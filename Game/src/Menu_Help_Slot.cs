/*
 * Handles a tap on one help entry: shows its localized text with "/n" turned into line breaks,
 * marks the entry as read and refreshes the help list and menu panel.
 */
using System;
using UnityEngine;
using Syderex.CodeExtensions;

public class Menu_Help_Slot : MonoBehaviour
{
    public string item_id;

    void ShowDetail()
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().TextBox(OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_help", msystem.toLocalizingExtension("text"), item_id).Replace("/n", Environment.NewLine), msystem.TextLoad(3), 0);
        var data = Load.LoadBoolArray("HELPCHECKED");
        // item_id is 1-based: id 3 marks index 2 of HELPCHECKED.
        data[item_id.ToInt() - 1] = true;
        Save.SaveBoolArray("HELPCHECKED", data);
        GameObject.Find("Menu_Help(Clone)").GetComponent<Menu_Help>().ShowHelp();
        GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().ShowMenu();
    }
}
