/*
 * Plays a gacha effect chosen by type, then notifies a caller: ShowFxGacha stores the target,
 * message and arguments and fires PlayMaker's show_win event, and EndPlayEffect later sends that
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class fx_gacha_wait : MonoBehaviour {

    public tk2dBaseSprite handle;
    
    GameObject set_target;
    string set_msg;
    List<string> set_arg;
    
     public void ShowFxGacha(string type ,GameObject a_target,  List<string> a_arg, string a_msg)
    {

        Debug.Log("type : " + type);
        handle.SetSprite(("Effect_combine_gacha_" + type));
        set_target = a_target;
        set_msg = a_msg;
        set_arg = a_arg;

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void PlayEffectSound()
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(15);
    }

    void EndPlayEffect()
    {
        // Does nothing if ShowFxGacha never set a target or the target was destroyed.
        if (set_target != null)
            set_target.SendMessage(set_msg, set_arg, SendMessageOptions.DontRequireReceiver);
    }

}
