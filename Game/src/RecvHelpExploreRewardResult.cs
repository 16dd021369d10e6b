using System;

/// <summary>
/// Reply of ajax_RecvHelpExploreReward.aspx (JSON).
/// </summary>
[Serializable]
public class RecvHelpExploreRewardResult
{
	public int result;
	public int recv_reward_count;
	public int reward_money;
}
