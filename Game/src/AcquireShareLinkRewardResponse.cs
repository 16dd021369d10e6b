/*
 * Holds the share-link reward claim reply; JsonUtility fills each public field from the JSON key
 * of the same name.
 */
using System;

/// <summary>
/// Reply of ajax_AcquireShareLinkReward.aspx (JSON).
/// </summary>
[Serializable]
public class AcquireShareLinkRewardResponse
{
	public int result;
	public int success_share_link_reward_acquire_count;
	public long success_share_link_reward_tr_serial;
	public int share_link_reward_acquired_count;
	public int share_link_reward_daily_acquirable_limit_count;
	public int recommended_count;
}
