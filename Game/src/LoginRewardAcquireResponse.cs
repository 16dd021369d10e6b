using System;

/// <summary>
/// Reply of ajax_AcquireLoginReward.aspx (JSON).
/// </summary>
[Serializable]
public class LoginRewardAcquireResponse
{
	public int result;
	public int rewardLoginDay;
	public int rewardItemType;
	public int rewardItemID;
	public int rewardItemCount;
}
