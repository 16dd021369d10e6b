/*
 * Holds the share-link reward state: the last claim, the count acquired against the daily limit,
 * the time until the limit expires and the recommended count.
 */
using System;

/// <summary>
/// Reply of ajax_GetShareLinkRewardState.aspx (JSON).
/// </summary>
[Serializable]
public class GetShareLinkRewardStateReponse
{
	public int result;
	public long last_share_link_reward_tr_serial;	// 0 = none
	public int last_share_link_reward_acquire_count;
	public int share_link_reward_acquired_count;
	public int share_link_reward_daily_acquirable_limit_count;
	public long share_link_reward_limit_expire_left_second;
	public long share_link_reward_tr_serial;
	public int recommended_count;
}
