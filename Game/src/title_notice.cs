/*
 * Shows server-hosted notice images one at a time. ViewStart resets to the first notice and starts
 * a coroutine that fetches notice.cfg with a 5-second limit and takes the first aos_list element
 * as the notice list. LoadTexture walks that list from notice_no_now, skipping entries that are
 * not png, and downloads the image. CompleteLoadTexture then shows it with its optional link
 * button. An empty list, a download failure or running past the end destroys the window. Closing
 * while "not today" is checked saves the current date under todaynotice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class title_notice : MonoBehaviour
{
    public GameObject notice_view_btn;
    public GameObject notoday_check;
    /// <summary>
    /// Index into NoticeList's children of the notice being loaded or shown.
    /// </summary>
    private int notice_no_now = 0;
    /// <summary>
    /// Changed only by notToday, and not reset by ViewStart.
    /// </summary>
    private bool check_notoday = false;
    private XmlNode NoticeList = null;
    /// <summary>
    /// Link of the shown notice. When it is empty, the link button is hidden and taps close the
    /// window.
    /// </summary>
    private string current_link = null;

    public void ViewStart(int check = 0)
    {
        msystem.Font_Reset(gameObject);
        notice_view_btn.SetActive(false);

        // A nonzero check hides the "not today" toggle entirely.
        if (check == 0) notoday_check.GetComponent<UIToggle>().startsActive = check_notoday;
        else notoday_check.SetActive(false);
        
        // 항상 첫 리스트 부터 시작함

        notice_no_now = 0;

        Debug.Log("ViewStart" + notice_no_now);

        Get_NoticeList();
    }

    public void LoadTexture()
    {
        // Reached when no entries remain to try, including when every entry is skipped.
        if (notice_no_now >= NoticeList.ChildNodes.Count)
        {
            Failed_Notice();
            return;
        }


        string file_name = NoticeList.ChildNodes.Item(notice_no_now).Attributes.GetNamedItem("file_name").Value;

        // The match is a substring test, so a name like "a.png.jpg" still passes.
        if (file_name.Contains(".png") == false)
        {
            // jpg나 다른거는 임시조치로 다음꺼 로딩하도록 하자
            NextLoadNotice();
            return;
        }


        string serverimagePath = Notice_Path(file_name);

        GetComponent<WebImageDownLoader>().Load(serverimagePath, CompleteLoadTexture, Failed_Notice);
    }

    public void NextLoadNotice()
    {
        // Consecutive skipped entries repeat this step until a png is found or the list ends.
        notice_no_now++;
        LoadTexture();
    }

    private void Failed_Notice(string message = "")
    {
        Destroy(gameObject);
    }

    private void CompleteLoadTexture(Texture2D arg_Texture)
    {
        // Each list child is expected to carry both file_name and link attributes.
        current_link = NoticeList.ChildNodes.Item(notice_no_now).Attributes.GetNamedItem("link").Value;

        if (string.IsNullOrEmpty(current_link))
        {
            notice_view_btn.SetActive(false);
        }
        else
        {
            notice_view_btn.SetActive(true);
        }

        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
        GameObject notice_image = GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("testMat").Value;
        // The sprite covers the whole texture with a centred pivot.
        notice_image.GetComponent<SpriteRenderer>().sprite = Sprite.Create(arg_Texture, new Rect(0, 0, arg_Texture.width, arg_Texture.height), new Vector2(0.5f, 0.5f));
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

        // The back key is registered only once an image is actually shown.
        android_backkey.Set_Layer(gameObject);
    }

    public void CloseWin()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
        
        if (check_notoday)
        {
            SaveNoToday();
        }

        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

        // Clears the flag so the back-key press that closed the window is not handled again.
        Memory.Instance.BackButton = false;
    }

    private void LinkNoticeBtn()
    {
        if (!string.IsNullOrEmpty(current_link))
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
            Application.OpenURL(current_link);
        }
        else
        {
            CloseWin();
        }
    }

    /// <summary>
    /// Behaves exactly like LinkNoticeBtn.
    /// </summary>
    private void LinkNoticeImage()
    {
        if (!string.IsNullOrEmpty(current_link))
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);
            Application.OpenURL(current_link);
        }
        else
        {
            CloseWin();
        }
    }

    public void notToday()
    {
        if (check_notoday)
        {
            check_notoday = false;
        }
        else
        {
            check_notoday = true;
        }

        notoday_check.GetComponent<UIToggle>().value = check_notoday;
    }

    private void SaveNoToday()
    {
        // Month and day are not zero-padded.
        string saveTime = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        Save.SaveString("todaynotice", saveTime);
    }


    private string Notice_Path(string file_name)
    {
        // Images are read from the same server folder as notice.cfg.
        return string.Format("{0}/{1}/{2}", Memory.Instance.serverUrl_Resource_Localizing, msystem.SettingDevLoad("NoticeResourceFolder"), file_name);
    }

    private void Get_NoticeList()
    {
        StartCoroutine(Get_NoticeList_Process());
    }

    private IEnumerator Get_NoticeList_Process()
    {
        string path = string.Format("{0}/{1}/notice.cfg", Memory.Instance.serverUrl_Resource_Localizing, msystem.SettingDevLoad("NoticeResourceFolder"));

        Debug.Log("path 1 : " + Memory.Instance.serverUrl_Resource_Localizing);
        Debug.Log("path 2 : " + msystem.SettingDevLoad("NoticeResourceFolder"));

        WWW www = new WWW(path);

        float sum = 0.0f;
        float timeout = 5;

        // Waits frame by frame until the download finishes, reports an error, or about 5 seconds
        // of frame time pass.
        while (www.isDone == false && string.IsNullOrEmpty(www.error) && sum < timeout)
        {
            sum += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (sum > timeout)
        {
            Debug.Log("Get_NoticeList_Process : TimeOut");
            
            // Shows an alert that passes this object and the name Failed_Notice to Main_Control.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(326), msystem.TextLoad(3), gameObject, 5, "Failed_Notice");

            yield break;
        }


        // Any download error gets its own alert text.
        if (www.error != null)
        {
            Debug.Log("Get_NoticeList_Process : TimeOut");
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(112), msystem.TextLoad(3), gameObject, 5, "Failed_Notice");

            yield break;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(www.text);
        string node_path = "//aos_list";
        NoticeList = doc.SelectNodes(node_path).Item(0);

        Debug.Log("Notice count : " + NoticeList.ChildNodes.Count);
        if (NoticeList.ChildNodes.Count > 0) Debug.Log("Notice Item 0 : " + NoticeList.ChildNodes.Item(0).Name);

        if (NoticeList.ChildNodes.Count <= 0) Failed_Notice();
        else LoadTexture();
    }

}
