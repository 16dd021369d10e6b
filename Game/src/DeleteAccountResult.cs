using System;

/// <summary>
/// Reply of ajax_DeleteAccount.aspx (JSON).
/// </summary>
[Serializable]
public class DeleteAccountResult
{
	public int result;
}
