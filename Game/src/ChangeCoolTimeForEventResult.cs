using System;

/// <summary>
/// Reply of ajax_ChangeCoolTimeForEvent.aspx (JSON).
/// </summary>
[Serializable]
public class ChangeCoolTimeForEventResult
{
	public int result;
	public int event_key;
	public int cooltime_id;
	public int cooltime_item_id;	// 2000 + seed id
	public int cooltime_interval;	// seconds
	public int use_money;
	public int use_star;
}
