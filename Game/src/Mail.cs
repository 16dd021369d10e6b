using System;

/// <summary>
/// One entry of MailList.mails.
/// </summary>
[Serializable]
public class Mail
{
	public int idx;	// mail key
	public string mail_title;
	public string message;
	public int item_type;	// 0 = notice
	public int item_id;
	public int item_count;
	public bool is_item_recv;
	public int delta_time;	// minutes since sent
}
