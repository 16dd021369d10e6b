using System;

/// <summary>
/// Reply of ajax_GetIllust.aspx (JSON).
/// </summary>
[Serializable]
public class GetIllustResult
{
	public string illust;	// the same text as the uillust node of ajax_GetUserData_v3
}
