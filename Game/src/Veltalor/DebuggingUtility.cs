using UnityEngine;

//***********************************************************************
// 디버깅을 위한 유틸리티
//
// 로그 등 디버깅을 하기 위한 도구입니다.
//***********************************************************************/
namespace Veltalor {
/// <summary>
/// The log text is built but never passed anywhere, so nothing is written out.
/// </summary>
public class DebuggingUtility : MonoBehaviour {

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
    /// 디버깅을 위한 로그 문자열을 일괄처리 방식으로 조합합니다.
    /// </summary>
    /// <param name="arg_Title">메시지 그룹 이름</param>
    /// <param name="arg_Message">메시지(컬럼 상태, 다른 옵션)</param>
    public static void Log(string arg_Title, params string[] arg_Message) {
		// 패턴에 맞춰서 문자열을 변경한다.
        string strResult = "[Veltalor] " + arg_Title;
        int nCount = arg_Message.Length;
        for(int i = 0; i < nCount; ++i) {
            // Each message goes on its own line after the title, e.g. ("A", "x", "y") builds
            // "[Veltalor] A\nx\ny".
            strResult += "\n" + arg_Message[i];
        }
    }
}

} // namespace Veltalor
