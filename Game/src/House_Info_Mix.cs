/*
 * Fills and opens a window for one house block from the db_house_block table, showing its
 * localized name, up to four mix mandrakes, and how many of them are owned. The toggle passed in
 * is kept so that CloseWin can hide it when the window closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class House_Info_Mix : MonoBehaviour {

    public UILabel Object_titleTxt;
    public UILabel Object_CountTxt;
    public UIGrid Object_Mand_Grid;    

    private GameObject get_Toggle;

    public void ShowHouseInfoMix(GameObject a_toggle, string a_id){
        msystem.Font_Reset(gameObject);

        get_Toggle = a_toggle;

        Dictionary<int, Dictionary<string, string>> house_info = OwlDataAssetManager.Instance.FindData("db_house_block", "id", a_id);

        Object_titleTxt.text = house_info[0][msystem.toLocalizingExtension("name")];

        int mix_id_count = 0;
        int get_id_count = 0;

        // Reads columns mix_id_1 to mix_id_4. A value of "-" marks an unused slot, which is
        // hidden.
        for (int i = 0; i < 4; i++)
        {
            GameObject node = Object_Mand_Grid.transform.GetChild(i).gameObject;
            string mix_id = house_info[0]["mix_id_" + (i + 1)];

            if (mix_id != "-")
            {                
                node.SetActive(true);
                tk2dBaseSprite spr_img = node.GetComponent<tk2dBaseSprite>();
                // Starts from sprite 0 of the mix collection before choosing the owned or empty
                // image.
                spr_img.SetSprite(Memory.Instance.Asset_icon_mix_asset_col, 0);

                int have = msystem.GetMandCount(2, mix_id.ToInt());
                // An owned type-2 mandrake gets its real sprite and a touchable icon carrying its
                // ids. An unowned one shows the empty sprite and cannot be touched.
                if (have > 0)  {
                    spr_img.SetSprite(msystem.LoadMandrakeSpriteName(2, mix_id.ToInt()));
                    node.GetComponent<CollectionBook_Icon>().item_id = mix_id.ToInt();
                    node.GetComponent<CollectionBook_Icon>().mandrake_id = mix_id.ToInt();
                    node.GetComponent<CollectionBook_Icon>().mandrake_type = 2;
                    node.GetComponent<CollectionBook_Icon>().item_type = "mand";
                    node.GetComponent<CollectionBook_Icon>().touched = true;
                    get_id_count++;
                }
                else
                {
                    node.GetComponent<CollectionBook_Icon>().touched = false;
                    spr_img.SetSprite("mandrake_n_empty");
                }
                mix_id_count++;
            }
            else
            {
                node.SetActive(false);
            }
        }

        Object_Mand_Grid.GetComponent<UIGrid>().repositionNow = true;
        // Shifts the grid left by 50 for each shown icon after the first. For example, 3 icons
        // give x = -100 and 1 icon gives 0.
        Object_Mand_Grid.transform.localPosition = new Vector3((mix_id_count - 1) * -50, 0, 0);
    
        // Text 376 is formatted with the owned count and the shown count, for example 2 and 3.
        Object_CountTxt.text = string.Format(msystem.TextLoad(376), get_id_count, mix_id_count);

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");


    }
    void CloseWin()
    {
      get_Toggle.SetActive(false);
      GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
}
