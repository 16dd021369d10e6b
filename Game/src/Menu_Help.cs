/*
 * Fills and opens the help window. ShowHelp resets fonts, plays a sound, calls LoadList to fill
 * the list from the rows FindData returns for show = 1, then fires the PlayMaker "show_win" event.
 * The other handlers close the window, clear the back-button flag, open the staff credits, or
 * reload the tutorial scene after a confirm dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;

public class Menu_Help : MonoBehaviour
{
    public UILabel Obj_Title_Text;
    public UIGrid Obj_List_Grid;

    public void ShowHelp()
    {
        msystem.Font_Reset(this.gameObject);

        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        LoadList();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    /// <summary>
    /// Fills the existing grid children in order. Children beyond the number of shown entries are
    /// hidden, and entries beyond the number of children are not shown.
    /// </summary>
    public void LoadList()
    {
        Dictionary<int, Dictionary<string, string>> helpList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_help", "show", "1");

        for (int i = 0; i < Obj_List_Grid.transform.childCount; i++)
        {
            GameObject slot = Obj_List_Grid.transform.GetChild(i).gameObject;
            if (i < helpList.Count)
            {
                // Help ids are 1-based and index HELPCHECKED at id-1. An id larger than the saved
                // array would throw.
                slot.transform.Find("new").gameObject.SetActive(!Load.LoadBoolArray("HELPCHECKED")[helpList[i]["id"].ToInt() - 1]);
                // The title column is chosen by the localized name that toLocalizingExtension
                // builds from "title".
                slot.transform.Find("title").GetComponent<UILabel>().text = helpList[i][msystem.toLocalizingExtension("title")];
                slot.GetComponent<Menu_Help_Slot>().item_id = helpList[i]["id"];
            }
            else
            {
                // LoadList never reactivates a slot, so a slot hidden here stays hidden on later
                // calls, even if the list grows.
                slot.SetActive(false);
            }
        }
        // The header count comes from msystem.GetHelpCount, not from helpList.Count.
        Obj_Title_Text.text = string.Format(msystem.TextLoad(162), msystem.GetHelpCount());
    }
    void CloseWin()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
    void RevivalTutorial()
    {
        // Main_Control calls these two methods by name, so renaming them breaks the dialog. Cancel
        // does nothing, so the window stays open.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(312), msystem.TextLoad(3), this.gameObject, "RevivalTutorialConfirm", "RevivalTutorialCancel");
    }
    void ShowStaff()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_WhoMakedGame();
    }
    void RevivalTutorialCancel()
    {
    }
    void RevivalTutorialConfirm()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
        Application.LoadLevelAsync("3_tutorial");
    }
}
