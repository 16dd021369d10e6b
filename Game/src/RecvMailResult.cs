using System;

/// <summary>
/// Reply of ajax_RecvMail.aspx (JSON).
/// </summary>
[Serializable]
public class RecvMailResult
{
	public int result;
	public int reward_item_type;
	public int reward_item_id;
	public int reward_item_count;
}
