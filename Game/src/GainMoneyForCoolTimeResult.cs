using System;

/// <summary>
/// Reply of ajax_GainMoneyForCoolTime.aspx (JSON).
/// </summary>
[Serializable]
public class GainMoneyForCoolTimeResult
{
	public int result;
	public int gain_money;
	public int id;	// cool-time slot id
	public int item_id;
	public int endtime;	// seconds
}
