using UnityEngine;

/// <summary>
/// Must sit on a root object with children named exactly "HttpRequesterManager" and "EventManager";
/// Find returns null otherwise and the .gameObject access throws.
/// </summary>
public class UnDisposableObjectsManager : MonoBehaviour
{
    //============================================================================
    // Declare
    //============================================================================
    public static GameObject m_obj_HttpRequester;
    public static GameObject m_obj_EventManager;

    /// <summary>
    /// These statics are only set in Awake, so any QueryToServer call before this object wakes sees
    /// a null requester.
    /// </summary>
    public static HttpRequester_ForStructure m_HttpRequester;
    public static EventManager m_EventManager;


    //============================================================================
    // Functions
    //============================================================================
    //----------------------------------------------------------------------------
    // Awake is called before Start
    // Awake는 항시 Start() 함수 보다 먼저 호출이 된다.
    //----------------------------------------------------------------------------
    void Awake()
    {
		// 씬이 바뀌어도 파괴되지 않는 오브젝트로 만들기
        DontDestroyOnLoad(this.transform.gameObject);	

		// 매니져들 찾기 및 셋팅
        m_obj_HttpRequester = this.transform.Find("HttpRequesterManager").gameObject;
		m_obj_EventManager = this.transform.Find("EventManager").gameObject;

		m_HttpRequester = m_obj_HttpRequester.GetComponent<HttpRequester_ForStructure>();
        m_EventManager = m_obj_EventManager.GetComponent<EventManager>();
    }
}
