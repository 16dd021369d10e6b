/*
 * Shows a small alert by resetting fonts, setting the message and playing sound effect 9, then
 * sending "show_win" to the PlayMakerFSM; CloseWin sends "close_win".
 */
using UnityEngine;

public class System_MiniAlert : MonoBehaviour {
    public UILabel label_text;
    public void ShowWin(string a_msg) {
        msystem.Font_Reset(this.gameObject);
        this.label_text.text = a_msg;
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    public void CloseWin() {
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
}
