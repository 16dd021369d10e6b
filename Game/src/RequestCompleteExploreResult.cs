using System;

/// <summary>
/// Reply of ajax_CompleteExplore.aspx (JSON).
/// </summary>
[Serializable]
public class RequestCompleteExploreResult
{
	public int result;
	public int explore_id;
	public int reward_item_type;
	public int reward_item_id;
	public int reward_item_count;
	public int use_star;
}
