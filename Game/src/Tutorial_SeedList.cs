/*
 * Fills a seed list window from the "db_seed_list" rows whose "show" field is "1". Each grid child
 * gets the row with the same index, which sets its grade star and its icon. The window then plays
 * a sound effect, shows the details of row 0 and fires the "show_win" event. ShowInfo reads the
 * same cached rows, so ShowWindow must fill them first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_SeedList : MonoBehaviour
{
    public GameObject Object_Grid;
    public GameObject Object_Detail_view;
    /// <summary>
    /// Row data keyed by row index, with each row mapping column names to text; ShowWindow replaces
    /// it and ShowInfo reads it.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> getDB=new Dictionary<int, Dictionary<string, string>>();
    public GameObject random_seeding_price_icon;
    public GameObject random_seeding_price_value;
    public void ShowWindow()
    {
        msystem.Font_Reset(gameObject);

        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_seed_list", "show", "1");
        // Rows are looked up by child index, so the data needs keys 0 up to the child count minus
        // one.
        for (int i = 0; i < Object_Grid.transform.childCount; i++)
        {
            GameObject getObject = Object_Grid.transform.GetChild(i).gameObject;
            // A grade of "-" or "0" hides the star; a grade of "3" selects the sprite
            // UI_grade_star_3.
            if (getDB[i]["seed_grade"] == "-" || getDB[i]["seed_grade"] == "0")
            {
                getObject.transform.Find("grade").gameObject.SetActive(false);
            }
            else
            {
                getObject.transform.Find("grade").gameObject.SetActive(true);
                getObject.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", getDB[i]["seed_grade"]));
            }
            tk2dBaseSprite getItemIconData = getObject.transform.Find("0_icon").GetComponent<tk2dBaseSprite>();
            getItemIconData.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB[i]["sprite"]);
        }
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
        // The detail view opens on the first row.
        ShowInfo(0);
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void ShowInfo(int potid)
    {
        Object_Detail_view.transform.Find("discript2").GetComponent<UILabel>().text = msystem.TextLoad(35);

        Object_Detail_view.transform.Find("name").GetComponent<UILabel>().text = getDB[potid][msystem.toLocalizingExtension("name")];
        // Turns each literal "/n" in the description text into a real line break.
        Object_Detail_view.transform.Find("discript1").GetComponent<UILabel>().text = getDB[potid][msystem.toLocalizingExtension("discript_1")].Replace("/n", System.Environment.NewLine);
        tk2dBaseSprite icon_sprite = random_seeding_price_icon.GetComponent<tk2dBaseSprite>();
        icon_sprite.SetSprite(msystem.GetIconFromPriceType(getDB[potid]["buy_type"]));
        random_seeding_price_value.GetComponent<tk2dTextMesh>().text = getDB[potid]["buy_price"];

        tk2dBaseSprite getItemIconData = Object_Detail_view.transform.Find("icon").GetComponent<tk2dBaseSprite>();
        getItemIconData.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB[potid]["sprite"]);
        Object_Detail_view.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
}
