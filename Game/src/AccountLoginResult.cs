using System;

/// <summary>
/// Reply of ajax_AccountLogin.aspx (JSON).
/// </summary>
[Serializable]
public class AccountLoginResult
{
	public int result;
	public string uuid;
	public long key;	// user key
	public long service_key;
}
