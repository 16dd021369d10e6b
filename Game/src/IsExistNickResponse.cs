using System;

/// <summary>
/// Reply of ajax_IsExistNick.aspx (JSON).
/// </summary>
[Serializable]
public class IsExistNickResponse
{
	public int result;	// 0 free, 545 taken
}
