using System;

/// <summary>
/// Reply of ajax_RecvPresentFromFriend.aspx (JSON).
/// </summary>
[Serializable]
public class RecvPresentFromFriendResult
{
	public int result;
	public int item_id;
}
