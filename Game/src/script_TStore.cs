using UnityEngine;

/// <summary>
/// Static bridge into the current Android activity; each call looks the activity up again.
/// </summary>
public class script_TStore : MonoBehaviour {
	/// 콘텐츠갱신사이트에서 받아서 설정.
	public static void Initialize(string arg_TargetName, string arg_fn_PurchaseComplete, string arg_fn_CommandComplete, string arg_fn_Error)
	{
		// Passes the Unity object name and the callback method names that the Java side will
		// message back to.
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		obj_Activity.Call("InitializeTStore", arg_TargetName, arg_fn_PurchaseComplete, arg_fn_CommandComplete, arg_fn_Error);
	}

	/// 구매정보연동
	/// - arg_AppID : 콘텐츠갱신사이트에서 받은 AppID 전달
	/// - arg_Product : 콘텐츠갱신사이트에 등록한 상품명 과 동일하게 전달
	/// - return : int
    /// -- (0)정상 처리
    /// -- (-11)입력 값 오류
    /// -- (-12)스토어가 설치되지 않았습니다.
	/// -- (-13)스토어에 로그인되지 않았습니다.
    /// -- (-14)Activity is null
	/// -- (-99)기타 에러 - 설정된 에러: DEVICE_INVALID_SIM, NETWORK_IS_NOT_AVAILABLE
	/// 결제 프로세스
	/// 1. Unity  -> TStore : URL 호출
	/// 2. TStore -> Unity : 앱 실행 (Invoke)
	/// 3. Unity  -> TStore : 앱 정보 요청 (String 파라미터)
	/// 4. TStore -> Unity : 앱 정보 반환(Json)
	/// 5. Unity  -> TStore : 상품 정보 요청 (String 파라미터)
	/// 6. TStore -> Unity : 상품 정보 반환(Json)
	/// 7. Unity  -> TStore : 결제 정보 전송
	/// 8. TStore -> Unity : 결제 완료 이벤트 (Callback)
    public static int CallPaymentRequest(string arg_AppID, string arg_Product)
	{
        Debug.Log("CallPaymentRequest " + arg_AppID);
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // Returns the Java side's status code unchanged, so callers must check it against the
        // codes listed above.
        int m_int = obj_Activity.Call<int>("PaymentRequest", arg_AppID, arg_Product);
        Debug.Log("CallPaymentRequest " + arg_AppID);

        return m_int;
    }

	/// 상품 정보 요청
	/// 결제 프로세스
	/// 1. Unity  -> TStore : URL 호출
	/// 2. TStore -> Unity : 앱 실행 (Invoke)
	/// 3. Unity  -> TStore : 앱 정보 요청 (String 파라미터)
	/// 4. TStore -> Unity : 앱 정보 반환(Json)
	/// 5. Unity  -> TStore : 상품 정보 요청 (String 파라미터)
	/// 6. TStore -> Unity : 상품 정보 반환(Json)
	/// 7. Unity  -> TStore : 결제 정보 전송
	/// 8. TStore -> Unity : 결제 완료 이벤트 (Callback)
    public static int CallCommandRequest(string arg_AppID, string arg_Product, string arg_Command, int arg_Option)
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// Uses the same activity lookup as a payment request and passes the result code through
		// unchanged.
		int m_int = obj_Activity.Call<int>("CommandRequest", arg_AppID, arg_Product, arg_Command, arg_Option);

		return m_int;
	}
}
