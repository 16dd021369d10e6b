using System;

/// <summary>
/// Reply of ajax_ResetTreasureHunt.aspx (JSON).
/// </summary>
[Serializable]
public class ResetTreasureHuntResponse
{
	public int result;
}
