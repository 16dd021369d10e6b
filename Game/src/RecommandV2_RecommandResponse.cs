using System;

/// <summary>
/// Reply of ajax_RecommandV2_Recommand.aspx (JSON).
/// </summary>
[Serializable]
public class RecommandV2_RecommandResponse
{
	public int result;
	public bool is_agree;
}
