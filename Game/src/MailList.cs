using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetMailList_v2.aspx (JSON).
/// </summary>
[Serializable]
public class MailList
{
	public List<Mail> mails;
}
