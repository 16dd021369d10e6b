using System;

/// <summary>
/// Reply of ajax_ReduceCoolTime.aspx (JSON).
/// </summary>
[Serializable]
public class ReduceCoolTimeResult
{
	public bool is_success;
	public int id;	// cool-time slot id
	public int item_id;
	public int money;	// money spent
	public int star;	// stars spent
}
