/*
 * Holds the state of the running exploration: its time left, its reward, the count explored and
 * the friends helping, read by JsonUtility.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetRunningExploreState.aspx (JSON).
/// </summary>
[Serializable]
public class GetRunningExploreResult
{
	public int result;
	public int explore_id;
	public int left_complete_in_second;
	public int reward_item_type;
	public int reward_item_id;
	public int reward_item_count;
	public int explred_count;
	public bool is_unlimited_type;
	public List<ExploreHelperFriend> helper_friend_list;
}
