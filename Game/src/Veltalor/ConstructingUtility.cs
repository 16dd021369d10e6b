using UnityEngine;

//***********************************************************************
// 컨스트럭팅을 위한 유틸리티
//
// 옵션, 변수, 모드 등 게임 구성을 하기 위한 도구입니다.
//***********************************************************************/
namespace Veltalor {
public class ConstructingUtility {

	/// <summary>
	/// 런타임 플랫폼을 가져옵니다.
	/// </summary>
	/// <returns>런타임 플랫폼(단순화)</returns>
	public static UnityEngine.RuntimePlatform GetPlatform ()	{ return RuntimePlatform.Android; }
}

} // namespace Veltalor
