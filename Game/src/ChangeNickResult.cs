using System;

/// <summary>
/// Reply of ajax_ChangeNick.aspx (JSON).
/// </summary>
[Serializable]
public class ChangeNickResult
{
	public int result;
	public string nick;
	public int use_star;
}
