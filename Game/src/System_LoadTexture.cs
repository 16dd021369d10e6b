/*
 * Downloads an image through the WebImageDownLoader on the same object and shows it in its
 * UITexture. The texture is resized to the width and height passed to SetTexture.
 */
using UnityEngine;

public class System_LoadTexture : MonoBehaviour {

    /// <summary>
    /// Stored by SetTexture and read by dlg_Complete; zero leaves that dimension as the UITexture
    /// already has it.
    /// </summary>
    int set_image_w = 0, set_image_h = 0;

    public void SetTexture(string url ,int wight ,int height ) {
        set_image_w = wight;
        set_image_h = height;
        GetComponent<WebImageDownLoader>().Load(url, dlg_Complete, dlg_Fail);
    }

    private void dlg_Complete(Texture2D loadTexture)
    {
        this.GetComponent<UITexture>().mainTexture = loadTexture;
        if (set_image_w != 0)
        {
            this.GetComponent<UITexture>().width = set_image_w;
        }
        if (set_image_h != 0)
        {
            this.GetComponent<UITexture>().height = set_image_h;
        }
    }

    private void dlg_Fail(string str)
    {
        Debug.Log(str);
    }
}
