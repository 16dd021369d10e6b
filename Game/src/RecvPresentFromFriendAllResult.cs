using System;

/// <summary>
/// Reply of ajax_RecvPresentFromFriendAll.aspx (JSON).
/// </summary>
[Serializable]
public class RecvPresentFromFriendAllResult
{
	public int result;
	public int item_id;
	public int item_count;
}
