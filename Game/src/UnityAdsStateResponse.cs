using System;

/// <summary>
/// Reply of ajax_GetUnityAdsRewardSystemState.aspx (JSON).
/// </summary>
[Serializable]
public class UnityAdsStateResponse
{
	public int result;
	public int playCount;
	public int leftPlayCount;
	public int totalPlayCount;
	public int cooldownExpireLeftTime;	// seconds
	public int playCountResetLeftTime;	// seconds
}
