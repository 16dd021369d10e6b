using System;

/// <summary>
/// Reply of ajax_BuyBadge.aspx (JSON).
/// </summary>
[Serializable]
public class BuyBadgeResponse
{
	public int result;
	public int badgeId;
	public int useMoney;
	public int useStar;
}
