using System;

/// <summary>
/// Reply of ajax_BuyIllust.aspx (JSON).
/// </summary>
[Serializable]
public class BuyIllustResult
{
	public int result;
	public int illust_id;
	public int money;	// money spent
	public int star;	// stars spent
}
