using System;

/// <summary>
/// Reply of ajax_RecommandV2_CheckRecommand.aspx (JSON).
/// </summary>
[Serializable]
public class RecommandV2_CheckRecommandResponse
{
	public int result;
	public bool IsRecommendable;
}
