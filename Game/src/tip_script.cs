/*
 * Shows tips from the db_tip rows of Tip_Type on a label and sets the PlayMaker FSM's "wait" from
 * each row's time. Start shows the first tip, and ShowTip shows the next one, each time firing the
 * FSM's "next" event.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
public class tip_script : MonoBehaviour
{
    public string Tip_Type;

    /// <summary>
    /// Row index for the wait value and, outside type "2", for the tip text.
    /// </summary>
    int tip_count;
    Dictionary<int, Dictionary<string, string>> getTip = new Dictionary<int, Dictionary<string, string>>();

    void Start()
    {
        msystem.Font_Reset(gameObject);

        getTip = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tip", "type", Tip_Type);
        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("wait").Value = getTip[tip_count]["time"].ToSingle(); ;
        string tip_text = string.Empty;

        if (Tip_Type == "2")
        {
            // Type "2" picks a random row; Random.Range with ints excludes the upper bound, giving
            // 0..Count-1.
            tip_text = "[TIP] " + getTip[(UnityEngine.Random.Range(0, getTip.Count))][msystem.toLocalizingExtension("tip")];
        }
        else
        {
            tip_text = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tip", msystem.toLocalizingExtension("tip"), "0");
        }

        // The literal text "/n" in the data is turned into real line breaks.
        GetComponent<UILabel>().text = tip_text.Replace("/n", System.Environment.NewLine);
        GetComponent<PlayMakerFSM>().Fsm.Event("next");
    }

    public void ShowTip()
    {
        // Wraps to row 0 after the last row, so the other types cycle through the rows in order.
        if (tip_count >= getTip.Count)
        {
            tip_count = 0;
        }

        // The wait value always comes from row tip_count, even when type "2" shows a random tip.
        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("wait").Value = getTip[tip_count]["time"].ToSingle();
        string tip_text = string.Empty;

        if (Tip_Type == "2")
        {
            tip_text = "[TIP] " + getTip[(UnityEngine.Random.Range(0, getTip.Count))][msystem.toLocalizingExtension("tip")];
        }
        else
        {
            tip_text = getTip[tip_count][msystem.toLocalizingExtension("tip")];
            tip_count++;
        }

        GetComponent<UILabel>().text = tip_text.Replace("/n", System.Environment.NewLine);
        GetComponent<PlayMakerFSM>().Fsm.Event("next");
    }
	void ShowNext()
    {
        GetComponent<PlayMakerFSM>().Fsm.Event("start_voice");

    }
}
