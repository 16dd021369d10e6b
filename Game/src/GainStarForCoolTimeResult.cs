using System;

/// <summary>
/// Reply of ajax_GainStarForCoolTime.aspx (JSON).
/// </summary>
[Serializable]
public class GainStarForCoolTimeResult
{
	public int result;
	public int gain_money;
	public int gain_star;
	public int id;	// cool-time slot id
	public int item_id;
	public int endtime;	// seconds
}
