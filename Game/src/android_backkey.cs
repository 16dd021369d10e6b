using UnityEngine;
#if UNITY_ANDROID
#endif
using System;

public class android_backkey : MonoBehaviour {

	public bool now_title;
    public bool now_onExit;

    // Update is called once per frame
    void Update()
	{
        if (Memory.Instance.BackButton != true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (now_onExit == true)
                {
                    Debug.Log("android_backkey : now_onExit : Close");
                    Memory.Instance.BackButton = true;
                    Memory.Instance.UI_Layer_3.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                    Memory.Instance.UI_Layer_3 = null;
                }
                else if (Memory.Instance.UI_Layer_1 == null && Memory.Instance.UI_Layer_2 == null && Memory.Instance.UI_Layer_3 == null && now_onExit == false)
                {
                    OpenSysWin();
                    now_onExit = true;
                }
                else
                {
                    if (Memory.Instance.UI_Layer_3 != null)
                    {
                        Memory.Instance.BackButton = true;
                        Memory.Instance.UI_Layer_3.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                        Memory.Instance.UI_Layer_3 = null;
                    }
                    else if (Memory.Instance.UI_Layer_2 != null)
                    {
                        Memory.Instance.BackButton = true;
                        Memory.Instance.UI_Layer_2.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                        Memory.Instance.UI_Layer_2 = null;
                    }
                    else if (Memory.Instance.UI_Layer_1 != null)
                    {
                        Memory.Instance.BackButton = true;
                        Memory.Instance.UI_Layer_1.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
                        Memory.Instance.UI_Layer_1 = null;
                    }
                }
            }

        }

    }

    public void OpenSysWin()
    {



        if (now_title == true)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GameExit(msystem.TextLoad(261), msystem.TextLoad(4), msystem.TextLoad(262), gameObject, "ConfirmExit", "ConfirmReDownLoad", "CancelExit", 30);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GameExit(msystem.TextLoad(28), msystem.TextLoad(4), msystem.TextLoad(157), gameObject, "ConfirmExit", "ConfirmReDownLoad", "CancelExit", 30);
        }
    }

    public void ConfirmExit()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            Application.Quit();

        }
        else
        {
            Application.Unload();

        }

    }

    void ConfirmReDownLoad()
    {
        Memory.Instance.BackButton = false;

        Memory.Instance.userid = null;
        Memory.Instance.userkey = null;
        Memory.Instance.user_nick = null;
        Memory.Instance.Account = 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("1_update");

    }

    public void CancelExit()
    {
        Debug.Log("android_backKey : CancelExit");
        Memory.Instance.BackButton = false;
        now_onExit = false;
    }

    public static void Set_Layer(GameObject obj)
    {
        if (Memory.Instance.UI_Layer_1 == null)
        {
            Debug.Log("android_backkey.Set_Layer 1");
            Memory.Instance.UI_Layer_1 = obj;
        }
        else if (Memory.Instance.UI_Layer_2 == null)
        {
            Debug.Log("android_backkey.Set_Layer 2");
            Memory.Instance.UI_Layer_2 = obj;
        }
        else if (Memory.Instance.UI_Layer_3 == null)
        {
            Debug.Log("android_backkey.Set_Layer 3");
            Memory.Instance.UI_Layer_3 = obj;
        }   
        else
        {
            Debug.Log("android_backkey.Set_Layer Failed");
        }
    }
}
