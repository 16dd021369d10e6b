using System;
using System.Collections.Generic;
using UnityEngine;
using Veltalor;

//===============================================================================
// 게임 전체적으로 관여하는 이벤트들을 관리하기 위한 클래스
//
// 주로 세드 채취 이벤트와 탐사작업 이벤트를 관리한다.
//===============================================================================

public class EventManager : MonoBehaviour {
    //============================================================================
    // Type
    //============================================================================
    public enum TYPE {
		Seed,
        Explore
    }

    //============================================================================
    // Declare
    //============================================================================
	// 이벤트 리스트
    public List<EventState> m_list_evtstate_Seed = new List<EventState>();
    public List<EventState> m_list_evtstate_Explore = new List<EventState>();


    //============================================================================
    // Functions
    //============================================================================
	/// <summary>
    /// 이벤트 목록의 덱을 가져온다.
    /// </summary>
    /// <param name="arg_EventStateList">state리스트</param>
    private void Deploy(List<EventState> arg_EventStateList)
    {
        // Both lists are cleared before refilling, so each server reply fully replaces the
        // previous state; entries with an event_type other than 1 or 2 are dropped silently.
        m_list_evtstate_Seed.Clear();
        m_list_evtstate_Explore.Clear();
        for (int i = 0; i < arg_EventStateList.Count; ++i)
        {
            switch (arg_EventStateList[i].event_type)
            {
                // 채취
                case 1:
                    m_list_evtstate_Seed.Add(arg_EventStateList[i]);
                    break;

                // 탐험
                case 2:
                    m_list_evtstate_Explore.Add(arg_EventStateList[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// 서버로부터 이벤트 그룹 및 세부 상태 조회 결과 받아온다.
    /// </summary>
    public void GetEventListFromServer()
    {
		var url = "ajax_GetEventEnableList.aspx";
		
		// Parameters are passed as flat name/value pairs, which QueryToServer pairs up in order.
		NetworksUtility.QueryToServer<EventEnableListResult>(url,
            (arg_Result) =>
            {
                // Only the success path touches the lists; on failure the previous lists stay as
                // they were, which may be empty if no reply has ever arrived.
                this.Deploy(arg_Result.event_state_list);
            },
            (errorCode, msg) =>
            {
	            // Nothing to do. 
            },
            "user_key", Memory.Instance.userkey, "uuid", Memory.Instance.uuid
        );
    }

    /// <summary>
    /// ID로 이벤트가 진행 중인지 검사
    /// </summary>
    /// <param name="arg_ID">ID</param>
    /// <returns>해당 이벤트가 진행중인지 확인</returns>
    public bool IsItEventSeed(int arg_ID)
    {
        for(int i = 0; i < m_list_evtstate_Seed.Count; ++i)
        {
            // The first match wins; a duplicate excute_id does not change the result.
            if(m_list_evtstate_Seed[i].excute_id == arg_ID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// ID로 탐사 이벤트가 진행 중인지 검사
    /// </summary>
    /// <param name="arg_ID">ID(excute_id)</param>
    /// <returns>해당 탐사 이벤트가 진행중인지 확인</returns>
    public bool IsItEnabledExploration(int arg_ID)
    {
        for(int i = 0; i < m_list_evtstate_Explore.Count; ++i)
        {
            if(m_list_evtstate_Explore[i].excute_id == arg_ID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// ID로 진행 중인 이벤트 Key 검색
    /// </summary>
    /// <param name="arg_ID">ID(excute_id)</param>
    /// <returns>이벤트 키(event_key)</returns>
    public int GetEventKey_Seed(int arg_ID)
    {
        for(int i = 0; i < m_list_evtstate_Seed.Count; ++i)
        {
            // Returns 0 when no seed event matches, so 0 doubles as "no event"; callers must not
            // treat 0 as a real key.
            if(m_list_evtstate_Seed[i].excute_id == arg_ID)
                return m_list_evtstate_Seed[i].event_key;
        }
        return 0;
    }

    /// <summary>
    /// 탐사 이벤트 Key 검색
    /// </summary>
    /// <param name="arg_ID">ID(excute_id)</param>
    /// <returns>이벤트 키(event_key)</returns>
    public int GetEventKey_Explore(int arg_ID)
    {
        for(int i = 0; i < m_list_evtstate_Explore.Count; ++i)
        {
            // Same rule as the seed lookup: 0 means no running exploration event with this id.
            if(m_list_evtstate_Explore[i].excute_id == arg_ID)
                return m_list_evtstate_Explore[i].event_key;
        }
        return 0;
    }

    /// <summary>
    /// 이벤트 제거(채취, 탐험 공통)
    /// </summary>
    /// <param name="arg_Type">이벤트 타입(세드채취/탐사)</param>
    /// <param name="arg_EventKey">이벤트 Key</param>
    public void RemoveEvent(TYPE arg_Type, int arg_EventKey)
    {
		// 타입에 맞는 리스트 찾기
        List<EventState> list_evtstate = null;
        switch(arg_Type)
        {
		    case TYPE.Seed:
		        list_evtstate = m_list_evtstate_Seed;
			    break;

		    // Any type other than Seed falls through to the exploration list.
		    default:
		        list_evtstate = m_list_evtstate_Explore;
			    break;
        }

		// 리스트에 이벤트 삭제하기
	    for(int i = 0; i < list_evtstate.Count; ++i)
	    {
	        // Only the first entry with this key is removed; an unknown key leaves both lists
	        // unchanged.
	        if(list_evtstate[i].event_key == arg_EventKey)
	        {
	            list_evtstate.RemoveAt(i);
	            break;
	        }
	    }
    }
}
