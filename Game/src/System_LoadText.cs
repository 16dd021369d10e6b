/*
 * Sets the UILabel on this object to the text msystem.TextLoad returns for text_id, once at Start.
 */
using UnityEngine;

public class System_LoadText : MonoBehaviour {
    public int text_id;
	// Use this for initialization
	void Start () {
        UILabel Ulabel = GetComponent<UILabel>();
        Ulabel.text = msystem.TextLoad(text_id);
    }


}
