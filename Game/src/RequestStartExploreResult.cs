using System;

/// <summary>
/// Reply of ajax_StartExplore.aspx (JSON).
/// </summary>
[Serializable]
public class RequestStartExploreResult
{
	public int result;
	public int event_key;
	public int use_money;
	public int use_star;
}
