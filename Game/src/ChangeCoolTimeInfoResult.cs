using System;

/// <summary>
/// Reply of ajax_ChangeCoolTimeInfo_v2.aspx (JSON).
/// </summary>
[Serializable]
public class ChangeCoolTimeInfoResult
{
	public bool is_success;
	public int id;	// cool-time slot id
	public int item_id;
	public int endtime;	// seconds
	public int money;	// money spent
	public int star;	// stars spent
}
