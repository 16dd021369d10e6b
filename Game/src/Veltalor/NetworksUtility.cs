using System;
using System.Collections.Generic;
using UnityEngine;

//***********************************************************************
// 통신을 위한 유틸리티
//
// GET / POST 방식의 통신을 매개합니다.
//***********************************************************************/
namespace Veltalor {
public class NetworksUtility : MonoBehaviour{
	
	//============================================================================
	// Functions
	//============================================================================
    /// <summary>
    /// 서버에 쿼리를 수행합니다.
    /// </summary>
    /// <typeparam name="Result">요청의 결과</typeparam>
    /// <param name="arg_URL">URL</param>
    /// <param name="arg_Complete">(HTTP 완료) 콜백</param>
    /// <param name="arg_Failed">(HTTP 실패) 콜백</param>
    /// <param name="arg_Params">인수</param>
    public static void QueryToServer<Result>(string arg_URL, HttpRequester_ForStructure.Response_Success_Function<Result> arg_Complete, HttpRequester_ForStructure.Response_Error_Function arg_Failed, params string[] arg_Params) {

		// 출처 설정
        arg_URL = Memory.Instance.serverUrl + "/" + arg_URL;

		// 매개변수 정리하기
        Dictionary<string, string> tmpDictionaryData = new Dictionary<string, string>();
        // Parameters are read as name/value pairs; an odd trailing name is dropped, e.g. 5 strings
        // give 2 pairs.
        int nCount = arg_Params.Length / 2;
        for(int i = 0; i < nCount; ++i){
            int arrayidx = i * 2;
            // Dictionary.Add throws on a repeated parameter name.
            tmpDictionaryData.Add(arg_Params[arrayidx], arg_Params[arrayidx + 1]);
        }

		// 요청!
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<Result>(arg_URL, tmpDictionaryData, arg_Complete, arg_Failed);
    }
}

} // namespace Veltalor
