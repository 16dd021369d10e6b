using System;

/// <summary>
/// Reply of ajax_GetReviewState_V2.aspx (JSON).
/// </summary>
[Serializable]
public class GetReviewStateV2Response
{
	public int result;
	public bool IsUpdated;
}
