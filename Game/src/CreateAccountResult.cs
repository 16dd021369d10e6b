using System;

/// <summary>
/// Reply of ajax_CreateAccount.aspx (JSON).
/// </summary>
[Serializable]
public class CreateAccountResult
{
	public int result;
	public string uuid;
	public long key;	// user key
	public long service_serial;
	public string user_data;	// XML fragment: the nodes of ajax_GetUserData_v3 (udata, ubookn, ...)
}
