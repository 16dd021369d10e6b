using System;

/// <summary>
/// Reply of ajax_UpdateAdid.aspx (JSON).
/// </summary>
[Serializable]
public class UpdateAdidResponse
{
	public int result;
}
