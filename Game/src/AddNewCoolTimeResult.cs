using System;

/// <summary>
/// Reply of ajax_AddNewCoolTime.aspx (JSON).
/// </summary>
[Serializable]
public class AddNewCoolTimeResult
{
	public bool is_success;
	public int id;	// cool-time slot id
	public int item_id;
	public int endtime;	// seconds
	public int money;	// money spent
	public int star;	// stars spent
}
