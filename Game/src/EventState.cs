using System;

/// <summary>
/// One entry of EventEnableListResult.event_state_list.
/// </summary>
[Serializable]
public class EventState
{
	public int event_type;	// 1 seed, 2 exploration
	public int excute_id;	// seed or exploration id
	public int event_key;
}
