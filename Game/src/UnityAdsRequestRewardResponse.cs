using System;

/// <summary>
/// Reply of ajax_AcquireUnityAdsReward.aspx (JSON).
/// </summary>
[Serializable]
public class UnityAdsRequestRewardResponse
{
	public int result;
	public int rewardItemID;
	public int rewardItemCount;
	public int playCount;
	public int leftPlayCount;
	public int totalPlayCount;
	public int cooldownExpireLeftTime;	// seconds
	public int playCountResetLeftTime;	// seconds
}
