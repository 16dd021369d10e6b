using System;

/// <summary>
/// Reply of ajax_AcquireCouponReward.aspx (JSON).
/// </summary>
[Serializable]
public class AcquireCouponReward
{
	public int result;
}
