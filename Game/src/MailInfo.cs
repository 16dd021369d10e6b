using System;

/// <summary>
/// Reply of ajax_GetMailCount_v2.aspx (JSON).
/// </summary>
[Serializable]
public class MailInfo
{
	public int count;
	public int item_not_recv_count;
}
