using System;

/// <summary>
/// Reply of ajax_CancelExplore.aspx (JSON).
/// </summary>
[Serializable]
public class RequestCancelExploreResult
{
	public int result;
}
