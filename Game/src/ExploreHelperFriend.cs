using System;

/// <summary>
/// One entry of GetRunningExploreResult.helper_friend_list.
/// </summary>
[Serializable]
public class ExploreHelperFriend
{
	public long user_key;
	public string nick;
	public int avata;
	public int cnt_mandrake;
	public int cnt_illust;
	public string comment;
	public bool is_my_friend;
}
