/*
 * A window where the player enters a nickname to recommend, or chooses to ignore. Show_Window
 * scales the panel up; OnClick_Confirm rejects empty input, then RecommendFriend posts the
 * request. Result_RecommendFriend turns the server's result code into an alert and closes the
 * window only on code 0, while a transport failure always closes it. CloseWin scales the panel to
 * zero, after which Close_After clears the back-button flag and destroys the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class System_RecommendFriendInput : MonoBehaviour
{
    public Transform Panel;
    public UIInput InputText;

    bool IsClose = false;

    public void Show_Window()
    {
        msystem.Font_Reset(this.gameObject);

        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);

        android_backkey.Set_Layer(this.gameObject);

        StartCoroutine(Window_ScaleChange(true));
    }

    public void OnClick_Confirm()
    {
        Debug.Log("System_RecommendFriendInput.OnClick_Confirm()");
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);

        // Null or empty input shows alert 595 and sends no request.
        if ((InputText.value == null) || (InputText.value== ""))
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(595), msystem.TextLoad(3), 0, string.Empty);

            return;
        }

        RecommendFriend(false, InputText.value);
    }

    public void RecommendFriend(bool IsIgnore , string target_nick)
    {
        string url = Memory.Instance.serverUrl + "/ajax_RecommandV2_Recommand.aspx";

        Dictionary<string , string> dicParam = new Dictionary<string , string>();
        dicParam.Add("user_key", Memory.Instance.userkey);    // 유저키
		dicParam.Add("uuid", Memory.Instance.uuid);
		
		// The iPhone player sends "0"; every other platform, the editor included, sends "1".
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			dicParam.Add("device_type", "0"); // 기기종류 0 = ios,  1 = android
		}
		else
		{
			dicParam.Add("device_type", "1"); // 기기종류 0 = ios,  1 = android
		}
		
		// The "adid" key is always present, and is an empty string when no ADID is stored.
		if(!string.IsNullOrEmpty(Memory.Instance.ADID))
		{
			dicParam.Add("adid", Memory.Instance.ADID);
		} 
		else
		{
			dicParam.Add("adid", string.Empty);
		}

		// The ignore path passes true and an empty nickname, so the request carries is_agree "0".
		if(IsIgnore)
		{
			dicParam.Add("is_agree", "0");
		}
		else
		{
			dicParam.Add("is_agree", "1");
		}

        dicParam.Add("target_nick", target_nick);

        // The response is parsed as RecommandV2_RecommandResponse and goes to exactly one of the
        // two callbacks.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured <RecommandV2_RecommandResponse>
        (url, dicParam, Result_RecommendFriend , Fail_RecommendFriend);
    }

    public void Result_RecommendFriend(RecommandV2_RecommandResponse result)
    {
        Debug.Log("System_RecommendFriendInput.Result_RecommendFriend()");

        switch (result.result)
        {
            case 0:
            {
                // The confirmation alert appears only when the response's is_agree is true; code 0
                // closes the window either way.
                if(result.is_agree)
                {
                    GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(607), msystem.TextLoad(3), 0, string.Empty);
                }
		        CloseWin();
            }
            break;

			// 서버 오류
			case 2:
			// Codes 2 and 502 share generic error text 38, as do the default case and the failure
			// callback.
			case 502:
			{
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
			}
			break;

			// 추천 코드가 잘못된경우
			case 614:
			{
                // This error and those below show an alert but leave the window open, so the
                // player can enter a new nickname.
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(605), msystem.TextLoad(3), 0, string.Empty);
			}
			break;

			// 자기 자신을 추천한 경우
			case 612:
			{
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(606), msystem.TextLoad(3), 0, string.Empty);
			}
			break;

			// 이미 친구등록이 되어 있는 경우
			case 613:
			{
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(608), msystem.TextLoad(3), 0, string.Empty);
			}
			break;

            default :
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
            }
            break;
        }
    }

    /// <summary>
    /// A failed request shows generic error 38 and, unlike result-code errors, also closes the
    /// window.
    /// </summary>
    public void Fail_RecommendFriend(int result , string message)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);

        CloseWin();
    }

    public void OnClick_Ignore()
    {
        Debug.Log("System_RecommendFriendInput.OnClick_Ignore()");

        RecommendFriend(true , string.Empty);

        IsClose = true;
    }

	IEnumerator Window_ScaleChange(bool IsUp)
	{
		Vector3 current = Panel.localScale;
		Vector3 target;

		if(IsUp)
		{
			target = Vector3.one;
		}
		else
		{
			target = Vector3.zero;
		}

		float timer = 0;

		while(timer < 0)
		{
			timer += Time.deltaTime * 1.2f;

			Panel.localScale = Vector3.Lerp(current , target , timer);

			yield return null;
		}

		// The panel ends at exactly Vector3.one when opening or Vector3.zero when closing; only
		// the closing call goes on to Close_After.
		Panel.localScale = target;

		if(!IsUp)
		{
			Close_After();
		}
	}

    public void CloseWin()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(1);

        StartCoroutine(Window_ScaleChange(false));
    }

    public void Close_After()
    {

        // Resets the shared Memory.Instance.BackButton flag before this window's object is
        // destroyed.
        Memory.Instance.BackButton = false;
        Destroy(this.gameObject);

    }

}
