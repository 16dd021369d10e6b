using System;

/// <summary>
/// Reply of ajax_UpdateReviewState_V2.aspx (JSON).
/// </summary>
[Serializable]
public class UpdateReviewStateV2Response
{
	public int result;
}
